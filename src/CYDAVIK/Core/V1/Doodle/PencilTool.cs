using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// A one-pixel line in the primary colour, from the press to each point the pointer reaches.
    /// </summary>
    public class PencilTool : Tool
    {
        protected bool m_mouseIsPressed;
        protected bool m_line;

        public PencilTool()
        {
        }

        public PencilTool(int id, int size) : base(id, size)
        {
        }

        public override void OnDrawingBegin(Vector2 pixel)
        {
            m_mouseIsPressed = true;
            m_line = false;
            OnDraw(pixel);
        }

        public override void OnDraw(Vector2 pixel)
        {
            if (!m_mouseIsPressed || !IsValidPixelCoordinates(pixel, m_drawingTexture))
            {
                return;
            }
            // One pixel per step along the longer axis, from the last point to this one.
            Vector2 from = m_line ? m_lastPixel : pixel;
            int steps = (int)Mathf.Max(Mathf.Abs(pixel.x - from.x), Mathf.Abs(pixel.y - from.y));
            for (int i = 0; i <= steps; i++)
            {
                Vector2 point = steps == 0 ? pixel : Vector2.Lerp(from, pixel, (float)i / steps);
                m_drawingTexture.SetPixel((int)point.x, (int)point.y, m_primaryColor);
            }
            m_line = true;
            m_lastPixel = pixel;
            m_drawingTexture.Apply();
        }

        public bool IsValidPixelCoordinates(Vector2 pixel, Texture2D texture)
        {
            return pixel.x >= 0 && pixel.y >= 0 && pixel.x < texture.width && pixel.y < texture.height;
        }
    }
}
