// Part of the stand-in for the Unity engine (UnityEngine.Time). Engine.Step sets the values.
namespace UnityEngine
{
    public sealed class Time
    {
        public static float deltaTime { get; private set; }
        internal static float time { get; private set; }
        internal static int frameCount { get; private set; }

        internal static void Reset()
        {
            deltaTime = 0f;
            time = 0f;
            frameCount = 0;
        }

        internal static void Advance(float seconds)
        {
            deltaTime = seconds;
            time += seconds;
            frameCount++;
        }
    }
}
