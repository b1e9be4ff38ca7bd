// Stand-in for Unity's LightmapSettings and LightmapData (UnityEngine): plain, the scene's lightmap list.
namespace UnityEngine
{
    public sealed class LightmapData
    {
        public Texture2D lightmapColor;
    }

    public static class LightmapSettings
    {
        static LightmapData[] maps = new LightmapData[0];
        static LightmapSettings() { Host.Resetting += () => maps = new LightmapData[0]; }
        // Reading and writing copy the array, as in Unity.
        public static LightmapData[] lightmaps { get { return (LightmapData[])maps.Clone(); } set { maps = (LightmapData[])value.Clone(); } }
    }
}
