using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// A drawing tool. A stroke starts with InitDrawingTool and OnDrawingBegin, goes on with
    /// OnDraw and ends with OnDrawingEnd, which gives the layer's new texture or null. Unless a tool
    /// says otherwise it paints on the drawing texture, which the end lays over the active layer.
    /// </summary>
    public class Tool : SerializableObject
    {
        protected Texture2D m_drawingTexture;
        protected Texture2D m_clonedAcvtiveLayerTexture;
        protected LayerView m_activeLayer;
        protected LayerView m_maskLayer;
        protected Color32[] m_maskPixels;
        protected Color m_primaryColor;
        protected Color m_secondaryColor;
        protected Rect m_layerRect;
        protected Vector2 m_lastPixel;

        public Tool()
        {
        }

        /// <summary>
        /// Whether the point, relative to the mask's corner, lies on the mask, so its pixel can be read.
        /// </summary>
        protected static bool IsInMaskRect(int mx, int my, int width, int height)
        {
            return mx >= 0 && mx < width && my >= 0 && my < height;
        }

        public Tool(int id, int size)
        {
            this.id = id;
            this.size = size;
        }

        public int size { get; set; }

        /// <summary>
        /// The layer the stroke started on.
        /// </summary>
        public int origLayerId { get; set; }

        public virtual bool DoesNeedActiveLayerForDraw()
        {
            return false;
        }

        public virtual void InitDrawingTool(Vector2 pixel, Texture2D drawingTexture, Texture2D clonedActiveLayerTexture, LayerView activeLayer, LayerView maskLayer, int activeLayerId, Color primaryColor, Color secondaryColor, Rect layerRect)
        {
            m_drawingTexture = drawingTexture;
            m_clonedAcvtiveLayerTexture = clonedActiveLayerTexture;
            m_activeLayer = activeLayer;
            m_maskLayer = maskLayer;
            m_maskPixels = maskLayer == null ? null : maskLayer.texture.GetPixels32();
            origLayerId = activeLayerId;
            m_primaryColor = primaryColor;
            m_secondaryColor = secondaryColor;
            m_layerRect = layerRect;
            m_lastPixel = pixel;
        }

        public virtual void OnDrawingBegin(Vector2 pixel)
        {
        }

        public virtual void OnDraw(Vector2 pixel)
        {
        }

        /// <summary>
        /// The drawing texture laid over the active layer.
        /// </summary>
        public virtual Texture2D OnDrawingEnd(Vector2 pixel)
        {
            Rect canvasRect = new Rect(0, 0, m_drawingTexture.width, m_drawingTexture.height);
            return Layer.MergeDrawingTextureToLayer(m_drawingTexture, canvasRect, default(Rect), m_activeLayer.texture, m_layerRect, default(Rect));
        }

        protected static void SwapInt(ref int a, ref int b)
        {
            int swap = a;
            a = b;
            b = swap;
        }
    }
}
