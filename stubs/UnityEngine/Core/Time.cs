// Stand-in for UnityEngine.Time: the clock of the host's frame loop (Engine.Frame).
namespace UnityEngine
{
    public static class Time
    {
        internal static float s_deltaTime, s_time, s_realtime;

        public static float deltaTime => s_deltaTime;
        // FixedUpdate runs once per frame here, so its step is the frame's step.
        public static float fixedDeltaTime => s_deltaTime;
        public static float time => s_time;
        public static float realtimeSinceStartup => s_realtime;
    }
}
