// Part of the stand-in for the Unity engine (UnityEngine.Random), seedable through Random.seed as in Unity 4.
namespace UnityEngine
{
    public sealed class Random
    {
        static int s_seed = System.Environment.TickCount;
        static System.Random s_random = new System.Random(s_seed);

        public static int seed
        {
            get { return s_seed; }
            set { s_seed = value; s_random = new System.Random(value); }
        }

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
