/*
 * Picks a colour from the combined look of all layers under the pointer. The colour is refreshed
 * on press, on move and on release. Only the release sends it on as a colour selection, and no
 * texture is returned.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    public class DropperTool : Tool
    {
        public DropperTool()
        {
        }

        public DropperTool(int id, int size) : base(id, size)
        {
        }

        Color resultColor { get; set; }

        /// <summary>
        /// self -  drawing; dont need the active layer texture
        /// </summary>
        /// <returns></returns>
        public override bool DoesNeedActiveLayerForDraw()
        {
            return false;
        }

        public override void OnDrawingBegin(Vector2 pixel)
        {
            ChangeColor(pixel);
        }

        public override void OnDraw(Vector2 pixel)
        {
            ChangeColor(pixel);
        }

        public override Texture2D OnDrawingEnd(Vector2 pixel)
        {
            ChangeColor(pixel);
            // Sends the picked colour on through Facade.SelectColorIC with index 0. Returning null
            // means the tool produces no texture to merge.
            Facade.instance.Run(new SelectColorIC(0, resultColor));
            return null;
        }

        /// <summary>
        /// Starts from fully transparent. It then averages each layer's colours around the pixel
        /// within size. Each average is composited over the result so far in the order GetAllLayers
        /// yields them, so later layers end up on top.
        /// </summary>
        void ChangeColor(Vector2 pixel)
        {
            Color clr = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            foreach (var layer in LayerViewSet.instance.GetAllLayers())
            {
                var c = Drawing.GetAvgColor(pixel, size, layer.texture);
                clr = Layer.MixPixel(c, clr);
            }
            resultColor = clr;
        }
    }
}
