/*
 * Rect helpers for combining regions: one extension gives the bounding rect of two rects.
 */
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    public static class RectExtensions
    {
        /// <summary>
        /// The smallest rect that holds both.
        /// </summary>
        public static Rect GetEmbracingRect(this Rect rect, Rect other)
        {
            float xMin = Mathf.Min(rect.xMin, other.xMin);
            float yMin = Mathf.Min(rect.yMin, other.yMin);
            // Example: (0,0,10,10) with (5,5,10,10) gives min (0,0) and max (15,15), so
            // (0,0,15,15).
            return new Rect(xMin, yMin, Mathf.Max(rect.xMax, other.xMax) - xMin, Mathf.Max(rect.yMax, other.yMax) - yMin);
        }
    }
}
