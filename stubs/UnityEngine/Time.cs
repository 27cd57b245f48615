// Stand-in for the Unity engine: Time, advanced by Engine.Frame (game time, not the wall clock).
namespace UnityEngine
{
    public static class Time
    {
        private static float sTimeScale = 1f;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        internal static int frameCount { get; private set; }

        /// <summary>Scales deltaTime and time (not unscaledDeltaTime).</summary>
        public static float timeScale
        {
            get { return sTimeScale; }
            set { sTimeScale = value; }
        }

        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            deltaTime = seconds * sTimeScale;
            time += deltaTime;
        }

        internal static void Clear()
        {
            sTimeScale = 1f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            time = 0f;
            frameCount = 0;
        }
    }
}
