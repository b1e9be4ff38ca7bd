// Stand-in for Unity's Time (UnityEngine): plain clock that moves only when Host runs frames.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        internal static float fixedTime;
        internal static double clock;   // time summed in double, as Unity keeps it, so long runs do not drift
        public static int frameCount { get; internal set; }

        static Time() { Host.Resetting += () => { clock = time = deltaTime = fixedTime = 0f; fixedDeltaTime = 0.02f; frameCount = 0; }; }
    }
}
