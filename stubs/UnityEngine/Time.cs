// Stand-in for the Unity engine: Time, the frame clock (scaled and unscaled).
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_UnscaledTime;
        static float s_DeltaTime, s_UnscaledDeltaTime, s_TimeScale = 1f;

        public static float time => (float)s_Time;
        public static float deltaTime => s_DeltaTime;
        public static float unscaledTime => (float)s_UnscaledTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        public static float timeScale { get => s_TimeScale; set => s_TimeScale = value < 0f ? 0f : value; }

        internal static void Advance(float dt)
        {
            s_UnscaledDeltaTime = dt;
            // The frame step is used uncapped here, unlike Unity, which limits deltaTime to
            // Time.maximumDeltaTime.
            s_DeltaTime = dt * s_TimeScale;
            s_UnscaledTime += dt;
            s_Time += s_DeltaTime;
        }

        internal static void Reset()
        {
            s_Time = s_UnscaledTime = 0;
            s_DeltaTime = s_UnscaledDeltaTime = 0f;
            s_TimeScale = 1f;
        }
    }
}
