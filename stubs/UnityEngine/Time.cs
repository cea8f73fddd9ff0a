// Stand-in for the Unity engine: Time on simulated frames of 1/30 s (the engine loop advances it).
namespace UnityEngine
{
    public static class Time
    {
        const float Frame = 1f / EngineLoop.FramesPerSecond;
        static float s_scale = 1f;

        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// This stub counts simulated frames, not wall-clock time as in Unity, so the value stands
        /// still between Advance calls.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time; } }
        public static int frameCount { get; private set; }
        public static float fixedTime { get { return time; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float smoothDeltaTime { get { return deltaTime; } }

        public static float deltaTime
        {
            get { return Frame * s_scale; }
        }

        public static float unscaledDeltaTime
        {
            get { return Frame; }
        }

        public static float timeScale
        {
            get { return s_scale; }
            set { s_scale = value < 0f ? 0f : value; }
        }

        internal static void Advance()
        {
            frameCount++;
            time += Frame * s_scale;
            unscaledTime += Frame;
        }

        internal static void Restart()
        {
            frameCount = 0;
            time = 0f;
            unscaledTime = 0f;
            s_scale = 1f;
        }
    }
}
