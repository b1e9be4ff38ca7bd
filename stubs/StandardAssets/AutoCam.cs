// Stand-in for Unity Standard Assets' AutoCam (UnityStandardAssets.Cameras): plain, the target that the game sets.
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    public class AutoCam : MonoBehaviour
    {
        public Transform Target;
    }
}
