/*
 * Draws hard 1-pixel crayon lines onto the drawing texture and skips pixels outside the opaque
 * part of the mask layer. OnDraw only draws while m_mouseIsPressed is true. Moving outside the
 * image clears that flag, so the rest of the drag is ignored. DrawMaskedLineTo draws a single dot
 * on the first call of a stroke, because m_line is still false. After that it sets m_line, and
 * each later call draws a line from m_lastPixel. DrawMaskedLine walks the line one pixel per step
 * along the longer axis and tests each pixel against m_maskPixels.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    public class CrayonWithMasking : PencilTool
    {
        public CrayonWithMasking()
        {
        }

        public CrayonWithMasking(int id, int size) : base(id, size)
        {
        }

        public override void OnDraw(Vector2 pixel)
        {
            // IsValidPixelCoordinates runs before the press check, so leaving the image also ends
            // the press state.
            if (!IsValidPixelCoordinates(pixel, m_drawingTexture))
            {
                Debug.Log("pixel is out of image");
                m_mouseIsPressed = false;
                return;
            }

            if (!m_mouseIsPressed) return;

            DrawMaskedLineTo(pixel, m_drawingTexture);
            m_drawingTexture.Apply();
        }

        public void DrawMaskedLineTo(Vector2 pixel, Texture2D texture)
        {
            if (m_line)
            {
                DrawMaskedLine((int)m_lastPixel.x, (int)m_lastPixel.y,
                               (int)pixel.x, (int)pixel.y, texture);
            }
            else
            {
                // First point of a stroke: no previous pixel exists yet, so only this one is set.
                // It is set without the mask test.
                texture.SetPixel((int)pixel.x, (int)pixel.y, m_primaryColor);
            }
            m_lastPixel = pixel;
            texture.SetPixels32(texture.GetPixels32());

            if (!m_line)
            {
                m_line = true;
            }
        }

        /// <summary>
        /// Same stepping as the masked line in BrushWithMasking. Here the mask width and height
        /// come from the mask texture, not its rect. With the mask, a pixel is drawn only if it
        /// lies inside the mask bounds and its m_maskPixels alpha exceeds 3.
        /// </summary>
        public void DrawMaskedLine(int x0, int y0, int x1, int y1, Texture2D texture)
        {
            bool drawMasked = false;
            int mXmin = 0;
            int mYmin = 0;
            int mWitdh = 1;
            int mHeight = 1;
            if (m_maskLayer != null)
            {
                drawMasked = true;
                mXmin = (int)m_maskLayer.rect.x;
                mYmin = (int)m_maskLayer.rect.y;
                mWitdh = m_maskLayer.texture.width;
                mHeight = m_maskLayer.texture.height;
            }
            bool steep = false;
            if (Mathf.Abs(x0 - x1) < Mathf.Abs(y0 - y1))
            {
                SwapInt(ref x0, ref y0);
                SwapInt(ref x1, ref y1);
                steep = true;
            }
            if (x0 > x1)
            {
                SwapInt(ref x0, ref x1);
                SwapInt(ref y0, ref y1);
            }
            int dx = x1 - x0;
            int dy = y1 - y0;
            // If both endpoints are equal, dx is 0 and the gradient is NaN. The loop then sets
            // only the one pixel.
            float gradient = Mathf.Abs((float)dy / (float)dx);
            float error = 0.0f;
            int y = y0;
            for (int x = x0; x <= x1; x++)
            {
                bool areInsideMask = true;
                if (steep)
                {
                    // For steep lines the axes were swapped, so (y, x) is the real position both
                    // for the mask lookup and for SetPixel.
                    if (drawMasked) areInsideMask = IsInMaskRect(y - mXmin, x - mYmin, mWitdh, mHeight) &&
                                                    m_maskPixels[(x - mYmin) * mWitdh + (y - mXmin)].a > 3;
                    if (areInsideMask) texture.SetPixel(y, x, m_primaryColor);
                }
                else
                {
                    if (drawMasked) areInsideMask = IsInMaskRect(x - mXmin, y - mYmin, mWitdh, mHeight) &&
                                                    m_maskPixels[(y - mYmin) * mWitdh + (x - mXmin)].a > 3;
                    if (areInsideMask) texture.SetPixel(x, y, m_primaryColor);
                }
                error += gradient;

                if (error > 0.5f)
                {
                    y += (y1 > y0) ? 1 : -1;
                    error--;
                }
            }
        }
    }
}
