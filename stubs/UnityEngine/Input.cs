// Stand-in for Unity's Input (UnityEngine): state that the host part sets through Host; "Down" holds for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { C = 99 }
    public enum CursorLockMode { None }

    public static class Input
    {
        // Buttons are keyed by KeyCode (keys) or int (mouse buttons).
        static readonly HashSet<object> held = new HashSet<object>();
        static readonly Dictionary<object, int> downAt = new Dictionary<object, int>();
        static Input() => Host.Resetting += () => { held.Clear(); downAt.Clear(); mousePosition = Vector3.zero; simulateMouseWithTouches = true; };

        public static Vector3 mousePosition { get; internal set; }
        public static bool simulateMouseWithTouches { get; set; } = true;

        public static bool GetKeyDown(KeyCode key) => Down(key);
        public static bool GetMouseButton(int button) => held.Contains(button);
        public static bool GetMouseButtonDown(int button) => Down(button);

        // A press set between frames shows as Down during the next frame only.
        internal static void Set(object button, bool pressed)
        {
            if (pressed && held.Add(button)) downAt[button] = Host.NextFrameCount;
            else if (!pressed) held.Remove(button);
        }

        static bool Down(object button) => downAt.TryGetValue(button, out int f) && f == Time.frameCount;
    }
}
