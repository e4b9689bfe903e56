// Part of the stand-in for the Unity engine (UnityEngine.Time). Engine.Step sets the values.
namespace UnityEngine
{
    public sealed class Time
    {
        static float s_timeScale = 1f;

        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        internal static float unscaledTime { get; set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        internal static int frameCount { get; set; }

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value < 0f ? 0f : value; }
        }

        internal static void Reset()
        {
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            time = 0f;
            unscaledTime = 0f;
            realtimeSinceStartup = 0f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
            s_timeScale = 1f;
        }

        internal static void Advance(float seconds)
        {
            unscaledDeltaTime = seconds;
            deltaTime = seconds * s_timeScale;
            fixedDeltaTime = deltaTime;
            time += deltaTime;
            unscaledTime += seconds;
            realtimeSinceStartup += seconds;
            frameCount++;
        }
    }
}
