// Stand-in for Unity's Application (UnityEngine): a player that is always playing; OpenURL only logs.
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor, WindowsPlayer, Android, IPhonePlayer, LinuxPlayer }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return true; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string version { get { return "1.0"; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static string persistentDataPath
        {
            get { var p = Path.Combine(Path.GetTempPath(), "unity-standin-data"); Directory.CreateDirectory(p); return p; }
        }
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); Host.OpenedUrls.Add(url); }
        public static void Quit() { Debug.Log("Application.Quit"); }
    }
}
