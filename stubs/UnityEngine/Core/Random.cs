// Part of the stand-in for the Unity engine (UnityEngine.Random).
namespace UnityEngine
{
    public sealed class Random
    {
        static System.Random s_random = new System.Random(System.Environment.TickCount);

        // Inclusive of both ends, as Unity's float Range.
        public static float Range(float min, float max)
        {
            return min + (float)s_random.NextDouble() * (max - min);
        }

        // Exclusive of max, as Unity's int Range; returns min when max <= min.
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return s_random.Next(min, max);
        }
    }
}
