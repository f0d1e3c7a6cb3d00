// Stand-in for Unity's Time: the frame clock, advanced by EngineLoop.Tick (scaled and unscaled
// time, fixed steps, frame count). Inside FixedUpdate deltaTime and time give the fixed step's.
namespace UnityEngine
{
    public static partial class Time
    {
        static float s_TimeScale = 1f;
        internal static float s_DeltaTime;
        internal static float s_UnscaledDeltaTime;
        internal static float s_Time;
        internal static float s_UnscaledTime;
        internal static float s_FixedTime;
        internal static float s_SmoothDeltaTime;
        internal static int s_FrameCount;
        internal static bool s_InFixedStep;

        public static float deltaTime { get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        public static float time { get { return s_InFixedStep ? s_FixedTime : s_Time; } }
        public static float realtimeSinceStartup { get { return s_UnscaledTime; } }
        public static float smoothDeltaTime { get { return s_SmoothDeltaTime; } }
        public static int frameCount { get { return s_FrameCount; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }
    }
}
