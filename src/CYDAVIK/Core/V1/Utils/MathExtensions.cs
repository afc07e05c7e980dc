/*
 * Small vector and float helpers: rescaling a float into a range, component-wise scaling, rotation
 * about a pivot, and projecting a screen rectangle's corners into world space.
 */
using UnityEngine;


namespace CYDAVIK.Core.V1.Utils
{
	public static class MathExtensions
	{
		/// <summary>
		/// The float is passed by reference, so the caller's variable takes the result. For
		/// example e=5, min=0, max=10 sets e to 0.5.
		/// </summary>
		public static void Normalize(this ref float e, float minValue, float maxValue)
		{
			e = (e - minValue) / (maxValue - minValue);
		}

		public static Vector2 ScaleBy(this Vector2 a, Vector2 b)
		{
			Vector2 result = Vector2.zero;

			result.x = a.x * b.x;
			result.y = a.y * b.y;

			// a is a local copy, so this only shapes the returned value; the caller's vector is
			// unchanged.
			a = result;

			return a;
		}


		public static Vector3 RotateAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles)
		{
			// Shifts the point so the pivot is the origin, rotates by the Euler angles, then
			// shifts back. Point (1,0,0) rotated about the origin by (0,90,0) becomes (0,0,-1).
			Vector3 dir = point - pivot;
			dir = Quaternion.Euler(angles) * dir;
			point = dir + pivot;

			return point;
		}

		public static Vector3[] GetWorldCorners(Rect screenRect, Camera camera, float fDistance = 1024)
		{
			Vector3[] worldCorners = new Vector3[4];

			worldCorners[0] = camera.ScreenToWorldPoint(new Vector3(screenRect.x, screenRect.y, fDistance));
			worldCorners[1] = camera.ScreenToWorldPoint(new Vector3(screenRect.x + screenRect.width, screenRect.y, fDistance));
			worldCorners[2] = camera.ScreenToWorldPoint(new Vector3(screenRect.x + screenRect.width, screenRect.y + screenRect.height, fDistance));
			worldCorners[3] = camera.ScreenToWorldPoint(new Vector3(screenRect.x, screenRect.y + screenRect.height, fDistance));

			return worldCorners;
		}

	}
}
