// Stand-in for Control Freak 2 (ControlFreak2), the touch-input asset: plain, just what the game's scripts set.
using UnityEngine;

namespace ControlFreak2
{
    /// <summary>The touch controls; blockInput stops them while the game drags a build panel.</summary>
    public class InputRig
    {
        public bool blockInput;
    }

    public static class CF2Input
    {
        public static InputRig activeRig = new InputRig();
        static CF2Input() { Host.Resetting += () => activeRig = new InputRig(); }
    }

    public static class CFCursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
        static CFCursor() { Host.Resetting += () => { lockState = CursorLockMode.None; visible = true; }; }
    }
}
