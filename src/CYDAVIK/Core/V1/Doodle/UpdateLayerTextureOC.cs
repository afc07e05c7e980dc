/*
 * Carries a layer's new texture and its rect in canvas pixels to listeners; LayerViewSet looks up
 * the view by layerId, assigns both and re-places it centred on the canvas.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// A layer's texture was replaced, and placed at rect.
    /// </summary>
    public class UpdateLayerTextureOC : OutputCommand
    {
        public UpdateLayerTextureOC()
        {
        }

        public UpdateLayerTextureOC(int layerId, Texture2D texture, Rect rect)
        {
            this.layerId = layerId;
            this.texture = texture;
            this.rect = rect;
        }

        public int layerId { get; set; }

        public Texture2D texture { get; set; }

        public Rect rect { get; set; }
    }
}
