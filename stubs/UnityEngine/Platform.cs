// Stand-in for Unity's device info (UnityEngine): Screen (1920x1080 by default), SleepTimeout and SystemInfo (memory size set by the host part).
namespace UnityEngine
{
    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        static Screen() => Host.Resetting += () => { width = 1920; height = 1080; fullScreen = true; sleepTimeout = -2; };

        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = -2;
        public static Resolution currentResolution => new Resolution { width = width, height = height };
        /// <summary>
        /// Width and height change at once here; Unity applies a new resolution only once the
        /// current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class SystemInfo
    {
        static SystemInfo() => Host.Resetting += () => systemMemorySize = 4096;
        public static int systemMemorySize { get; internal set; } = 4096;
    }
}
