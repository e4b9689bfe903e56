// Part of the stand-in for the Unity engine (UnityEngine.Mathf).
using System;

namespace UnityEngine
{
    public struct Mathf
    {
        public const float PI = 3.14159274f;
        public const float Rad2Deg = 57.29578f;
        /// <summary>
        /// Deg2Rad and Epsilon are internal in this stub, unlike Unity, where both are public.
        /// </summary>
        internal const float Deg2Rad = 0.0174532924f;
        internal const float Epsilon = float.Epsilon;

        public static float Abs(float f) { return Math.Abs(f); }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }

        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }

        // + 0f turns -0 into 0: the engine's runtime prints a negative zero as "0".
        public static float Ceil(float f) { return (float)Math.Ceiling(f) + 0f; }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        // Math.Round rounds halves to even, as Unity's does.
        public static int RoundToInt(float f) { return (int)Math.Round(f); }

        public static float Clamp(float value, float min, float max)
        {
            if (value < min) value = min;
            else if (value > max) value = max;
            return value;
        }

        /// <summary>
        /// Internal in this stub, unlike Unity, where Clamp01 is public.
        /// </summary>
        internal static float Clamp01(float value) { return Clamp(value, 0f, 1f); }

        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

        public static float DeltaAngle(float current, float target)
        {
            float d = target - current;
            d = Clamp(d - (float)Math.Floor(d / 360f) * 360f, 0f, 360f);
            if (d > 180f) d -= 360f;
            return d;
        }
    }
}
