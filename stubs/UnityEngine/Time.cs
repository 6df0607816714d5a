// Stand-in for the Unity engine's Time: game time advanced one fixed step per frame (UnityEngine).
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        private static readonly Stopwatch s_clock = Stopwatch.StartNew();
        private static readonly float s_speed = ReadSpeed();

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Scaled here by GAME_SPEED, whereas Unity's realtimeSinceStartup is unscaled real time.
        /// </summary>
        public static float realtimeSinceStartup => (float)(s_clock.Elapsed.TotalSeconds * s_speed);
        internal static int frameCount { get; private set; }

        private static float ReadSpeed()
        {
            string s = Environment.GetEnvironmentVariable("GAME_SPEED");
            return float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) && f > 0f ? f : 1f;
        }

        internal static void BeginFrame(float step)
        {
            frameCount++;
            deltaTime = step * timeScale;
            time += deltaTime;
        }
    }
}
