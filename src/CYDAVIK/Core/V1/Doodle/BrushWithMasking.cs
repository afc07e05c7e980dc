/*
 * Paints soft round strokes onto the tool's own drawing texture, optionally limited to the opaque
 * pixels of a mask layer. OnDraw paints the segment from the previous pointer pixel to the new one
 * through PaintMaskedLine, then stores the new pixel as the start of the next segment.
 * PaintMaskedLine and DrawMaskedLine read m_maskLayer for the mask's placement and m_maskPixels
 * for its colours. m_maskPixels is indexed row by row, so it must hold the mask texture's pixels
 * in that order.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    public class BrushWithMasking : CircleBrushTool
    {
        public BrushWithMasking()
        { 
        }

        public BrushWithMasking(int id, int size, float hardness, bool forceWhite) 
            : base(id, size,hardness,forceWhite)
        {
        }

        /// <summary>
        /// Drawing.NumSamples is set on every call because it is shared by all tools that use
        /// Drawing. Once forceWhite is true, m_primaryColor stays white after the stroke. Apply
        /// uploads the changed pixels so the stroke becomes visible.
        /// </summary>
        public override void OnDraw(Vector2 pixel)
        {
            Drawing.NumSamples = AntiAlias;
            if (forceWhite)
            {
                m_primaryColor = Color.white;
            }
            PaintMaskedLine(pixel, m_lastPixel, size, m_primaryColor,
                                 hardness, m_drawingTexture);
            m_lastPixel = pixel;
            m_drawingTexture.Apply();
  
        }

        /// <summary>
        /// Reads only the block of pixels that the segment widened by the radius can touch, edits
        /// it in memory, and writes it back in one SetPixels call. For each pixel inside the mask,
        /// the alpha comes from a Gaussian falloff of its distance to the segment.
        /// </summary>
        public Texture2D PaintMaskedLine(Vector2 @from,
                                        Vector2 to,
                                        float rad,
                                        Color col,
                                        float hardness,
                                        Texture2D tex)
        {
            // With no mask layer these defaults are never read, because drawMasked stays false.
            bool drawMasked = false;
            int mXmin = 0;
            int mYmin = 0;
            int maskHeight = 1;
            int mskWidth = 1;
            if (m_maskLayer != null)
            {
                drawMasked = true;
                mXmin = (int)m_maskLayer.rect.x;
                mYmin = (int)m_maskLayer.rect.y;
                maskHeight = m_maskLayer.texture.height;
                mskWidth = m_maskLayer.texture.width;
            }

            // tmpColor and col share RGB and differ only in alpha, 0 and 1. Lerping between them
            // keeps the colour and sets alpha to the falloff.
            Color tmpColor = col;
            tmpColor.a = 0.0f;
            col.a = 1.0f;
           
            // The bounding box of both endpoints is widened by rad and clamped to the texture.
            // From (10,20) to (30,25) with rad 5 gives t=15, l=5, b=30, r=35, so the block is 30
            // by 15 pixels.
            var t = Mathf.Clamp(Mathf.Min(@from.y, to.y) - rad, 0.0f, tex.height);
            var l = Mathf.Clamp(Mathf.Min(@from.x, to.x) - rad, 0.0f, tex.width);
            var b = Mathf.Clamp(Mathf.Max(@from.y, to.y) + rad, 0.0f, tex.height); 
            var r = Mathf.Clamp(Mathf.Max(@from.x, to.x) + rad, 0.0f, tex.width);
            var maxX = r - l;
            var maxY = b - t;
            // Uses rad+1 so edge pixels just past the radius still get the faint tail of the
            // falloff. With rad 5 the limit is 36, a distance of 6.
            var sqrRad = (rad + 1f) * (rad + 1f);

            // GetPixels returns the block row by row, so block pixel (xpos, ypos) sits at
            // ypos*maxX+xpos. That is the index used below.
            var pixels = tex.GetPixels((int)l, (int)t, (int)maxX, (int)maxY, 0);
            var modStart = new Vector2(l, t);

            int modStartInt_x = (int)modStart.x;
            int modStartInt_y = (int)modStart.y;
            for (int ypos = 0; ypos < (int)maxY; ypos++)
            {
                for (int xpos = 0; xpos < (int)maxX; xpos++)
                {
                    bool areInsideMask = true;   //We only send pixel to draw
                    if (drawMasked)   // if mask == null, then we dont have a mask layer
                    {
                        // Block-local coordinates are shifted to texture space by the block
                        // origin, then to mask space by the mask rect origin. Pixels that fall
                        // outside the mask texture are not drawn.
                        var x2 = xpos + modStartInt_x - mXmin;
                        var y2 = ypos + modStartInt_y - mYmin;
                        var areIn =  (x2 >= 0) &&
                                     (x2 < mskWidth) &&
                                     (y2 >= 0) &&
                                     (y2 < maskHeight);// are inside m_MaskLayerPixel?
                        if (areIn)
                        {
                            int mid = (ypos + modStartInt_y - mYmin) * mskWidth + (xpos + modStartInt_x - mXmin);
                            // A pixel counts as inside the mask only when the mask pixel's alpha
                            // exceeds 3.
                            areInsideMask = m_maskPixels[mid].a > 3; // do that pixel belong to maskPixel layer? 
                        }// if it doesn't belong to layer, then don't draw it
                        else
                        {
                            areInsideMask = false;  //if (x,y) is outside the maskPixel array we dont draw it
                        }
                    }

                    if (areInsideMask) //ok to draw
                    {
                        var pixelPosition = new Vector2(xpos, ypos) + modStart;
                        // Measures from the pixel centre, half a pixel in, so the stroke is
                        // symmetric about the segment.
                        Vector2 tp = pixelPosition + new Vector2(0.5F, 0.5F);
                        Vector2 np = Mathfx.NearestPointStrict(from, to, tp);
                        float sqrDist = (tp - np).sqrMagnitude;
                        if (sqrDist > sqrRad)
                            continue;

                        float falloff;
                        // At full hardness the squared distance is divided by 10 before the square
                        // root. This shrinks the distance by about 3.16 times, so the falloff
                        // stays near its peak across most of the radius. A pixel 3 away is treated
                        // as about 0.95 away.
                        if (hardness < 0.99f)
                        {
                            falloff = Mathfx.GaussFalloff(Mathf.Sqrt(sqrDist), rad) * hardness;
                        }
                        else
                        {
                            const float hardnessNormalizer = 10f;

                            falloff = Mathfx.GaussFalloff(Mathf.Sqrt(sqrDist / hardnessNormalizer), rad) * hardness;
                        }

                        Color pCol;
                        if (falloff > 0.0f)
                        {
                            Color oldColor = pixels[ypos * (int)maxX + xpos];

                            // Keeps whichever of the old and new pixels is more opaque.
                            // Overlapping segments of one drag therefore never lower alpha that is
                            // already painted.
                            pCol = Color.Lerp(tmpColor, col, falloff);

                            if (oldColor.a > pCol.a)
                            {
                                pCol = oldColor;    //Darken if old color has greater alpha
                            }
                        }
                        else
                        {
                            pCol = pixels[ypos * (int)maxX + xpos];
                        }

                        pixels[ypos * (int)maxX + xpos] = pCol;
                    }
                }
            }

            // The block goes back at the same origin and size it was read from. When the clamped
            // box has zero width or height, nothing is read or written.
            tex.SetPixels((int)modStart.x, (int)modStart.y, 
                               (int)maxX, (int)maxY, pixels, 0);
            return tex;
        }
        /// <summary>
        /// Draws a 1-pixel line in m_primaryColor by stepping one pixel along the longer axis and
        /// adding the slope to an error term. The line skips pixels outside the mask rect or with
        /// mask alpha of 3 or less. Unlike PaintMaskedLine, the mask size here is taken from the
        /// layer rect.
        /// </summary>
        public void DrawMaskedLine(int x0, int y0, int x1, int y1, Texture2D texture)
        {
            bool drawMasked = false;
            int mXmin = 0;
            int mYmin = 0;
            int mskWitdh = 1;
            int mskHeight = 1;
            if (m_maskLayer != null)
            {
                drawMasked = true;
                mXmin = (int)m_maskLayer.rect.x;
                mYmin = (int)m_maskLayer.rect.y;
                mskWitdh = (int)m_maskLayer.rect.width;
                mskHeight = (int)m_maskLayer.rect.height;
            }
            bool steep = false;
            // For steep lines x and y are swapped so the loop always advances on the longer axis.
            // The swap is undone when plotting.
            if (Mathf.Abs(x0 - x1) < Mathf.Abs(y0 - y1))
            {
                SwapInt(ref x0, ref y0);
                SwapInt(ref x1, ref y1);
                steep = true;
            }
            // Orders the endpoints so x increases through the loop.
            if (x0 > x1)
            {
                SwapInt(ref x0, ref x1);
                SwapInt(ref y0, ref y1);
            }
            int dx = x1 - x0;
            int dy = y1 - y0;
            // For (0,0) to (4,2) the gradient is 0.5. Error reaches 1.0 at x=1 and x=3, which
            // moves y up there, so the pixels are (0,0),(1,0),(2,1),(3,1),(4,2). If both endpoints
            // are equal, dx is 0 and the gradient is NaN. The loop then plots one pixel, because
            // NaN > 0.5 is false.
            float gradient = Mathf.Abs((float)dy / (float)dx);
            float error = 0.0f;
            int y = y0;
            for (int x = x0; x <= x1; x++)
            {
                bool areInsideMask = true;
                if (steep)
                {
                    // In steep mode y holds the real x and x holds the real y. So the mask test
                    // and SetPixel use (y, x).
                    if (drawMasked) areInsideMask = IsInMaskRect(y - mXmin, x - mYmin, mskWitdh, mskHeight) &&
                                                    m_maskPixels[(x - mYmin) * mskWitdh + (y - mXmin)].a > 3;
                    if (areInsideMask) texture.SetPixel(y, x, m_primaryColor);
                }
                else
                {
                    if (drawMasked) areInsideMask = IsInMaskRect(x - mXmin, y - mYmin, mskWitdh, mskHeight) &&
                                                    m_maskPixels[(y - mYmin) * mskWitdh + (x - mXmin)].a > 3;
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
