using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    public static class Mathfx
    {
        /// <summary>
        /// The point of the segment from a to b nearest to point.
        /// </summary>
        public static Vector2 NearestPointStrict(Vector2 a, Vector2 b, Vector2 point)
        {
            Vector2 segment = b - a;
            float lengthSquared = segment.sqrMagnitude;
            if (lengthSquared == 0f)
            {
                return a;
            }
            float t = Mathf.Clamp01(Vector2.Dot(point - a, segment) / lengthSquared);
            return a + segment * t;
        }

        /// <summary>
        /// A bell from 1 at the centre down to 0 at the radius and beyond.
        /// </summary>
        public static float GaussFalloff(float distance, float radius)
        {
            if (radius <= 0f || distance >= radius)
            {
                return 0f;
            }
            float d = distance / radius;
            return Mathf.Exp(-4.6f * d * d);
        }
    }
}
