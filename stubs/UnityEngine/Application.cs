// Stand-in for Unity's Application (UnityEngine): a player that is always playing; OpenURL only logs.
namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); Host.OpenedUrls.Add(url); }
    }
}
