using System;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// The brushes' pixel maths. A line is a capsule of radius rad from one point to the next;
    /// each pixel inside takes the brush's falloff, measured from its centre to the segment.
    /// </summary>
    public static class Drawing
    {
        public enum Samples
        {
            None,
            Samples2,
            Samples4,
            Samples8,
            Samples16,
            Samples32,
            RotatedDisc
        }

        /// <summary>
        /// The anti-aliasing the brushes ask for; the falloff already smooths the edges.
        /// </summary>
        public static Samples NumSamples = Samples.Samples4;

        /// <summary>
        /// Paints the line in the colour, opaque at the centre and fading out; a pixel only ever
        /// gains alpha, so overlapping dabs of one stroke do not lighten it.
        /// </summary>
        public static Texture2D PaintLine(Vector2 from, Vector2 to, float rad, Color col, float hardness, Texture2D tex)
        {
            return PaintLineTexuredCircle(from, to, rad, col, hardness, tex, null);
        }

        /// <summary>
        /// PaintLine with the falloff also shaped by the alpha of opacityMask, laid over the
        /// brush's circle.
        /// </summary>
        public static Texture2D PaintLineTexuredCircle(Vector2 from, Vector2 to, float rad, Color col, float hardness, Texture2D tex, Texture2D opacityMask)
        {
            Color clear = col;
            clear.a = 0f;
            col.a = 1f;
            return Stroke(from, to, rad, hardness, tex, (old, falloff, offset) =>
            {
                if (opacityMask != null)
                {
                    falloff *= opacityMask.GetPixelBilinear(0.5f + offset.x / (2f * rad), 0.5f + offset.y / (2f * rad)).a;
                }
                Color painted = Color.Lerp(clear, col, falloff);
                return old.a > painted.a ? old : painted;
            });
        }

        /// <summary>
        /// Lowers the alpha along the line by the falloff.
        /// </summary>
        public static Texture2D EraseLine(Vector2 from, Vector2 to, float rad, Color col, float hardness, Texture2D tex)
        {
            return Stroke(from, to, rad, hardness, tex, (old, falloff, offset) =>
            {
                old.a *= 1f - Mathf.Clamp01(falloff);
                return old;
            });
        }

        public static void FillTextureOneColor(Texture2D texture, Color color)
        {
            var pixels = new Color32[texture.width * texture.height];
            Color32 color32 = color;
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = color32;
            }
            texture.SetPixels32(pixels);
            texture.Apply();
        }

        /// <summary>
        /// The mean colour of the size by size square around the point, within the texture.
        /// </summary>
        public static Color GetAvgColor(Vector2 point, int size, Texture2D texture)
        {
            int half = Mathf.Max(size, 1) / 2;
            int left = Mathf.Clamp((int)point.x - half, 0, texture.width);
            int bottom = Mathf.Clamp((int)point.y - half, 0, texture.height);
            int right = Mathf.Clamp((int)point.x - half + Mathf.Max(size, 1), 0, texture.width);
            int top = Mathf.Clamp((int)point.y - half + Mathf.Max(size, 1), 0, texture.height);
            if (right <= left || top <= bottom)
            {
                return Color.clear;
            }
            Color sum = Color.clear;
            Color[] pixels = texture.GetPixels(left, bottom, right - left, top - bottom, 0);
            foreach (Color pixel in pixels)
            {
                sum += pixel;
            }
            return sum / pixels.Length;
        }

        private static Texture2D Stroke(Vector2 from, Vector2 to, float rad, float hardness, Texture2D tex, Func<Color, float, Vector2, Color> paint)
        {
            int left = (int)Mathf.Clamp(Mathf.Min(from.x, to.x) - rad, 0f, tex.width);
            int bottom = (int)Mathf.Clamp(Mathf.Min(from.y, to.y) - rad, 0f, tex.height);
            int right = (int)Mathf.Clamp(Mathf.Max(from.x, to.x) + rad, 0f, tex.width);
            int top = (int)Mathf.Clamp(Mathf.Max(from.y, to.y) + rad, 0f, tex.height);
            int width = right - left;
            int height = top - bottom;
            if (width <= 0 || height <= 0)
            {
                return tex;
            }
            // One pixel more than the radius, so the edge pixels still get the falloff.
            float sqrRad = (rad + 1f) * (rad + 1f);
            Color[] pixels = tex.GetPixels(left, bottom, width, height, 0);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Vector2 centre = new Vector2(left + x + 0.5f, bottom + y + 0.5f);
                    Vector2 nearest = Mathfx.NearestPointStrict(from, to, centre);
                    float sqrDist = (centre - nearest).sqrMagnitude;
                    if (sqrDist > sqrRad)
                    {
                        continue;
                    }
                    // At full hardness the disc stays nearly solid up to its edge.
                    float distance = hardness < 0.99f ? Mathf.Sqrt(sqrDist) : Mathf.Sqrt(sqrDist / 10f);
                    float falloff = Mathfx.GaussFalloff(distance, rad) * hardness;
                    if (falloff > 0f)
                    {
                        pixels[y * width + x] = paint(pixels[y * width + x], falloff, centre - nearest);
                    }
                }
            }
            tex.SetPixels(left, bottom, width, height, pixels, 0);
            return tex;
        }
    }
}
