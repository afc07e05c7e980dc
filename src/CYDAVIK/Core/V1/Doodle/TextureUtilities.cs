using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    public static class TextureUtilities
    {
        /// <summary>
        /// Gives the replacement colour to the area of the target colour that holds (x, y), through
        /// its four neighbours; pixels are indexed y * width + x.
        /// </summary>
        public static void FloodFill(int x, int y, int width, int height, Color32 target, Color32 replacement, ref Color32[] pixels)
        {
            if (x < 0 || y < 0 || x >= width || y >= height || Same(target, replacement) || !Same(pixels[y * width + x], target))
            {
                return;
            }
            var open = new Stack<int>();
            open.Push(y * width + x);
            while (open.Count > 0)
            {
                int index = open.Pop();
                if (!Same(pixels[index], target))
                {
                    continue;
                }
                pixels[index] = replacement;
                int px = index % width;
                int py = index / width;
                if (px > 0) open.Push(index - 1);
                if (px < width - 1) open.Push(index + 1);
                if (py > 0) open.Push(index - width);
                if (py < height - 1) open.Push(index + width);
            }
        }

        private static bool Same(Color32 a, Color32 b)
        {
            return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a;
        }
    }
}
