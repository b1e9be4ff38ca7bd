// Stand-in for Unity's immediate-mode GUI and Gizmos (UnityEngine): nothing is drawn; a button is true only when the host part clicks its label for that frame; gizmo lines are kept.
namespace UnityEngine
{
    public class GUIStyle
    {
        public static GUIStyle none => new GUIStyle();
    }

    public static class GUI
    {
        static string clicked;
        static int clickedAt = -1;
        static GUI() => Host.Resetting += () => { clicked = null; clickedAt = -1; };

        internal static void Click(string label) { clicked = label; clickedAt = Host.NextFrameCount; }
        internal static bool Clicked(string label) => label != null && label == clicked && Time.frameCount == clickedAt;

        // An image button's label is its texture's name.
        public static bool Button(Rect position, Texture image, GUIStyle style) => Clicked(image != null ? image.name : null);
    }

    public static class GUILayout
    {
        public static bool Button(string text) => GUI.Clicked(text);
    }

    public static class Gizmos
    {
        internal static readonly System.Collections.Generic.List<Vector3[]> lines = new System.Collections.Generic.List<Vector3[]>();
        static Gizmos() => Host.Resetting += lines.Clear;
        public static Color color { get; set; }
        // Kept as { from, to } for the host part: what the editor's scene view would show.
        public static void DrawLine(Vector3 from, Vector3 to) { lines.Add(new[] { from, to }); }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
