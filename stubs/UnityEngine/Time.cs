// Stand-in for UnityEngine.Time. Time follows Host's frame loop (simulated time, so runs are repeatable).
namespace UnityEngine
{
    public static class Time
    {
        static double scaled, unscaled, fixedClock;
        static float frameDelta;
        static bool inFixed;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        // Inside FixedUpdate Unity reports the fixed step and the fixed clock.
        public static float deltaTime => inFixed ? fixedDeltaTime : frameDelta * timeScale;
        public static float unscaledDeltaTime => frameDelta;
        public static float time => (float)(inFixed ? fixedClock : scaled);
        public static float fixedTime => (float)fixedClock;
        public static float unscaledTime => (float)unscaled;
        public static float realtimeSinceStartup => (float)unscaled;

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            frameDelta = dt;
            unscaled += dt;
            scaled += dt * timeScale;
        }

        // Steps the fixed clock while it is behind the frame clock.
        internal static bool NextFixedStep()
        {
            inFixed = false;
            if (fixedDeltaTime <= 0f || fixedClock + fixedDeltaTime > scaled + 1e-6) return false;
            fixedClock += fixedDeltaTime;
            inFixed = true;
            return true;
        }

        internal static void EndFixed() => inFixed = false;

        internal static void Reset()
        {
            scaled = unscaled = fixedClock = 0;
            frameDelta = 0f;
            inFixed = false;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
