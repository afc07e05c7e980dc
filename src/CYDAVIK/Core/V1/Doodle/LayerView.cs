using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// Shows one layer of the drawing on its Image, at the layer's rect in canvas pixels.
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class LayerView : MonoBehaviour
    {
        private Texture2D m_texture;

        public Layer layer { get; set; }

        public Rect rect { get; set; }

        public Texture2D texture
        {
            get { return m_texture; }
            set
            {
                m_texture = value;
                GetComponent<Image>().sprite = Sprite.Create(value, new Rect(0, 0, value.width, value.height), new Vector2(0.5f, 0.5f));
            }
        }

        /// <summary>
        /// The mask layer whose opaque pixels hold the point, or null.
        /// </summary>
        public LayerView GetMaskingLayer(Vector2 point)
        {
            foreach (LayerView view in LayerViewSet.instance.GetAllLayers())
            {
                if (!view.layer.isMask || !view.rect.Contains(point))
                {
                    continue;
                }
                Color32 pixel = view.texture.GetPixel((int)(point.x - view.rect.x), (int)(point.y - view.rect.y));
                if (pixel.a > 3)
                {
                    return view;
                }
            }
            return null;
        }

        public void SetColor(Color color)
        {
            GetComponent<Image>().color = color;
        }
    }
}
