/*
 * Serializable first-person camera settings: mouse sensitivity (1 to 20, default 10) and the
 * largest horizontal (0 to 160, default 65) and vertical (0 to 85, default 20) angles. The Range
 * attributes limit only the inspector sliders.
 */
using System;
using UnityEngine;

[Serializable]
    public class FirstPersonCameraSettingsClassFree
    {
        [Range(1f, 20f)]
        [Tooltip("In this variable you can configure the sensitivity with which the script will perceive the movement of the mouse. This is applied to cameras that interact with mouse movement only.")]
        public float sensibility = 10f;
        [Range(0f, 160f)]
        [Tooltip("The highest horizontal angle that camera style 'FistPerson' camera can achieve.")]
        public float horizontalAngle = 65f;
        [Range(0f, 85f)]
        [Tooltip("The highest vertical angle that camera style 'FistPerson' camera can achieve.")]
        public float verticalAngle = 20f;
}
