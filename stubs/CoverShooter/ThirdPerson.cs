// Stand-in for the CoverShooter character asset as the game edited it: called members only.
using UnityEngine;

namespace CoverShooter
{
    /// <summary>The match camera: the character it follows, the kill cam flag, the crosshair and its pitch.</summary>
    public class ThirdPersonCamera : MonoBehaviour
    {
        public CharacterMotor Target;
        public bool isKillCam;
        public bool IsCrosshairEnabled = true;
        /// <summary>Pitch in degrees, positive looking up.</summary>
        public float Vertical;
    }

    /// <summary>The player's input; onAim is the "aim" setting.</summary>
    public class ThirdPersonInput : MonoBehaviour
    {
        public static bool onAim;
    }
}
