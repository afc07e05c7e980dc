/*
 * Paints strokes through Drawing.PaintLineTexuredCircle onto the tool's own drawing texture,
 * shaped by an opacity mask texture. Each segment runs from the last pointer pixel to the current
 * one.
 */
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    public class CircleBrushTexturedTool : BrushTool
    {
        public CircleBrushTexturedTool()
        {
        }

        public CircleBrushTexturedTool(int id, int size, float hardness, Texture2D opacityMask) : base(id, size)
        {
            this.hardness = hardness;
            this.opacityMask = opacityMask;
        }

        public bool forceWhite { get; set; }

        Texture2D opacityMask { get; set; }

        public override bool DoesNeedActiveLayerForDraw()
        {
            return false;
        }

        /// <summary>
        /// Remembers the press point so the first OnDraw segment starts where the stroke began.
        /// </summary>
        public override void OnDrawingBegin(Vector2 pixel)
        {
            m_lastPixel = pixel;
        }

        /// <summary>
        /// Sets the shared sample count first, draws the segment, then advances the start point and
        /// uploads the texture.
        /// </summary>
        public override void OnDraw(Vector2 pixel)
        {
            Drawing.NumSamples = AntiAlias;
            Drawing.PaintLineTexuredCircle(pixel, m_lastPixel, size, m_primaryColor,
                                 hardness, m_drawingTexture, opacityMask);
            m_lastPixel = pixel;
            m_drawingTexture.Apply();
        }

    }
}
