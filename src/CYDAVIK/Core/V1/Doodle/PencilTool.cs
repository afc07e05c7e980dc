using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// A one-pixel line in the primary colour: the stroke's state (pressed, line begun), drawn by
    /// the subclasses' OnDraw.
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

        public bool IsValidPixelCoordinates(Vector2 pixel, Texture2D texture)
        {
            return pixel.x >= 0 && pixel.y >= 0 && pixel.x < texture.width && pixel.y < texture.height;
        }
    }
}
