/*
 * Compares floats within a fixed tolerance of 0.01 and exclusive bounds, so 1.005 equals 1 while
 * 1.01 does not.
 */
using UnityEngine;

namespace CYDAVIK.Core.V1.Utils
{
    public class FloatOp
    {
        //-------------------
        public const float EPSILON = 0.01f;
        public const float EPSILON2 = 0.0099f;

        //------------------
        public static bool IsEqual(float value, float evaluate)
		{
			return value > evaluate - EPSILON && value < evaluate + EPSILON;
		}

		public static bool IsDifferent(float value, float evaluate)
		{
			return !IsEqual(value, evaluate);
		}

	} // ::: class FloatOp :::
} // ::: Namespace :::
