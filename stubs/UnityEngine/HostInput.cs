// Stand-in host part (UnityEngine.Host, not Unity's API): input, GUI clicks, gizmo lines, memory size and the Android calls, as the Unity player would supply them.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Host
    {
        // Presses and releases show as GetKeyDown/GetMouseButtonDown during the next frame only.
        public static void SetKey(KeyCode key, bool pressed) => Input.Set(key, pressed);
        public static void SetMouseButton(int button, bool pressed) => Input.Set(button, pressed);
        public static void SetMousePosition(Vector3 position) => Input.mousePosition = position;
        // GUI.Button / GUILayout.Button with this label (an image button: its texture's name) return true in the next frame's OnGUI.
        public static void ClickGui(string label) => GUI.Click(label);
        // The lines that Gizmos.DrawLine drew, each { from, to }.
        public static List<Vector3[]> GizmoLines => Gizmos.lines;
        public static void SetMemorySize(int mb) => SystemInfo.systemMemorySize = mb;
        // Times PlayerPrefs.Save wrote the prefs to disk.
        public static int PrefsSaves => PlayerPrefs.saves;
        // Each call that the Android activity got: "method" or "method arg1 arg2".
        public static List<string> AndroidCalls => AndroidJavaObject.Calls;

        internal static int NextFrameCount => Time.frameCount + 1;
    }
}
