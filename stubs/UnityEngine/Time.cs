// Stands in for the Unity engine: UnityEngine.Time, driven by the host's frame loop.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch s_frameClock = new Stopwatch();
        static float s_timeScale = 1f;
        static float s_levelLoadTime;
        static float s_realBase;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        public static float timeScale { get { return s_timeScale; } set { s_timeScale = value < 0f ? 0f : value; } }
        public static float timeSinceLevelLoad { get { return time - s_levelLoadTime; } }

        // Frames run as fast as the host steps them: each frame counts as its step or its real length if longer.
        public static float realtimeSinceStartup { get { return s_realBase + (float)s_frameClock.Elapsed.TotalSeconds; } }

        internal static void BeginFrame(float dt)
        {
            s_realBase += System.Math.Max(dt, (float)s_frameClock.Elapsed.TotalSeconds);
            s_frameClock.Restart();
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * s_timeScale;
            time += deltaTime;
        }

        internal static void LevelLoaded() { s_levelLoadTime = time; }
    }
}
