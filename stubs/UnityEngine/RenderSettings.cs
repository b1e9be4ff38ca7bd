// Stand-in for Unity's QualitySettings and RenderSettings (UnityEngine): plain values that the scripts set and read.
namespace UnityEngine
{
    public static class QualitySettings
    {
        static int level = 2;
        static QualitySettings() { Host.Resetting += () => { level = 2; lodBias = 1f; }; }
        public static float lodBias { get; set; } = 1f;
        public static int GetQualityLevel() { return level; }
        // Six levels, 0 to 5, as in Unity's default settings.
        public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, 5); }
    }

    public static class RenderSettings
    {
        static RenderSettings() { Host.Resetting += () => { fogColor = new Color(0.5f, 0.5f, 0.5f, 1f); fogStartDistance = 0f; fogEndDistance = 300f; }; }
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
    }
}
