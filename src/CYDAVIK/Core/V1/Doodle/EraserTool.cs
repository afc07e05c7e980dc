/*
 * Erases along the pointer path directly in the cloned active layer texture, which is why that
 * texture is requested. The edited clone is returned when drawing ends.
 */
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    public class EraserTool : BrushTool
    {
        public EraserTool()
        {
        }

        public EraserTool(int id, int size, float hardness = 0.5f) : base(id, size)
        {
            this.hardness = hardness;
        }

        /// <summary>
        /// erase the layer, we need the layer texture
        /// </summary>
        /// <returns></returns>
        public override bool DoesNeedActiveLayerForDraw()
        {
            return true;
        }

        /// <summary>
        /// Stores the press point so the first erase segment starts there.
        /// </summary>
        public override void OnDrawingBegin(Vector2 pixel)
        {
            m_lastPixel = pixel;
        }

        /// <summary>
        /// Each move erases the segment from the last pixel to the new one, uploads the change and
        /// advances the start point.
        /// </summary>
        public override void OnDraw(Vector2 pixel)
        {
            Drawing.NumSamples = AntiAlias;
            Drawing.EraseLine(pixel, m_lastPixel, size,
                                m_primaryColor, hardness, m_clonedAcvtiveLayerTexture);
            m_clonedAcvtiveLayerTexture.Apply();
            m_lastPixel = pixel;
        }

        public override Texture2D OnDrawingEnd(Vector2 pixel)
        {
            return m_clonedAcvtiveLayerTexture;
        }
    }
}
