/*
 * Paints round strokes with Drawing.PaintLine onto the tool's own drawing texture, one segment per
 * pointer move. The segment runs from the previously stored pixel to the new one. forceWhite can
 * force the colour to white.
 */
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    public class CircleBrushTool : BrushTool
    {
        public CircleBrushTool()
        {
        }

        public CircleBrushTool(int id, int size, float hardness, bool forceWhite) : base(id,size)
        {
            this.hardness = hardness;
            this.forceWhite = forceWhite;
        }

        public bool forceWhite { get; set; }

        public override bool DoesNeedActiveLayerForDraw()
        {
            return false;
        }

        /// <summary>
        /// Seeds m_lastPixel so the first segment starts at the press point and not at a point left
        /// from an earlier stroke.
        /// </summary>
        public override void OnDrawingBegin(Vector2 pixel)
        {
            m_lastPixel = pixel;               
        }

        public override void OnDraw(Vector2 pixel)
        {
            Drawing.NumSamples = AntiAlias;
            // Overwrites m_primaryColor itself, so the white colour stays in effect after this
            // call.
            if (forceWhite)
            {
                m_primaryColor = Color.white;
            }
            Drawing.PaintLine(pixel, m_lastPixel, size, m_primaryColor,
                                 hardness, m_drawingTexture);
            m_lastPixel = pixel;
            m_drawingTexture.Apply();
        }

    }
}
