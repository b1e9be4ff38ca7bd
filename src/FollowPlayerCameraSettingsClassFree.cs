/*
 * Serializable follow-camera settings: a flag for the custom look-at and the rotation (1 to 30,
 * default 15) and follow (1 to 20, default 5) speeds, with ranges only in the inspector.
 */
using System;
using UnityEngine;

[Serializable]
    public class FollowPlayerCameraSettingsClassFree
    {
        [Tooltip("If this variable is true, the camera that follows the player will do a custom 'LookAt'. Slower")]
        public bool customLookAt;
        [Range(1f, 30f)]
        [Tooltip("The speed at which the camera rotates as it follows and looks at the player.")]
        public float spinSpeed=15f;
        [Range(1f, 20f)]
        [Tooltip("The speed at which the camera can follow the player.")]
        public float displacementSpeed=5f;
}
