/*
 * Flood-fills a region of the active layer copy with the primary colour when the pointer is
 * released. The begin and move events do nothing.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    public class BucketTool : Tool
    {
        public BucketTool()
        {
        }

        /// <summary>
        /// The size is fixed at 1, because a fill has no brush width.
        /// </summary>
        public BucketTool(int id, bool congruous,int tolerance) :  base(id,1)
        {
            this.congruous = congruous;
            this.tolerance = tolerance;
        }
        
        public bool congruous { get; set; }

        public int tolerance { get; set; }

        public override bool DoesNeedActiveLayerForDraw()
        {
            return true;
        }

        public override void OnDrawingBegin(Vector2 pixel)
        {
        }

        public override void OnDraw(Vector2 pixel)
        {
            
        }

        /// <summary>
        /// The start pixel's current colour is the colour to replace. TextureUtilities.FloodFill
        /// edits the pixs array in place. The array is then written back and uploaded, and the
        /// edited copy is returned as the tool's result.
        /// </summary>
        public override Texture2D OnDrawingEnd(Vector2 pixel)
        {
            var pixs = m_clonedAcvtiveLayerTexture.GetPixels32();
            var oldC = (Color32)m_clonedAcvtiveLayerTexture.GetPixel((int)pixel.x, (int)pixel.y);
            TextureUtilities.FloodFill((int)pixel.x,
                                        (int)pixel.y,
                                        m_clonedAcvtiveLayerTexture.width,
                                        m_clonedAcvtiveLayerTexture.height,
                                        oldC,
                                        (Color32)m_primaryColor,
                                        ref pixs);
            m_clonedAcvtiveLayerTexture.SetPixels32(pixs);
            m_clonedAcvtiveLayerTexture.Apply();
            return m_clonedAcvtiveLayerTexture;
        }
        
    }
}
