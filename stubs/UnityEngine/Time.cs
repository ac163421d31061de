// Stand-in for Unity's Time, advanced by Host's frame loop. Inside a fixed step deltaTime is the
// fixed step, as in Unity.
namespace UnityEngine
{
    public static class Time
    {
        static float s_deltaTime, s_unscaledDeltaTime;
        static bool s_inFixedStep;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float deltaTime { get { return s_inFixedStep ? fixedDeltaTime : s_deltaTime; } }
        public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
        /// <summary>
        /// Inside a fixed step this stub still gives the frame's time, unlike Unity, which gives
        /// fixedTime while FixedUpdate runs.
        /// </summary>
        public static float time { get; private set; }
        public static float fixedTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float dt)
        {
            s_unscaledDeltaTime = dt;
            s_deltaTime = System.Math.Min(dt, maximumDeltaTime) * timeScale;
            time += s_deltaTime;
            unscaledTime += dt;
            frameCount++;
        }
        internal static void BeginFixedStep() { fixedTime += fixedDeltaTime; s_inFixedStep = true; }
        internal static void EndFixedStep() { s_inFixedStep = false; }
        internal static void ResetAll()
        {
            timeScale = 1f; fixedDeltaTime = 0.02f; s_deltaTime = 0f; s_unscaledDeltaTime = 0f;
            time = 0f; fixedTime = 0f; unscaledTime = 0f; frameCount = 0; s_inFixedStep = false;
        }
    }
}
