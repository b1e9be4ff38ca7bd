/*
 * Serializable settings holder with two inspector values: a mouse sensitivity limited to 1–20 that
 * defaults to 10, and a camera shift distance limited to 0.5–3 that defaults to 2.
 */
using UnityEngine;

[System.Serializable]
public class ETSStyleCameraCameraSettingsClassFree {
	//Camera AIM Settings

	[Range(1,20)]
	[Tooltip("In this variable you can configure the sensitivity with which the script will perceive the movement of the mouse. This is applied to cameras that interact with mouse movement only.")]
	public float sensibility = 10;

	[Range(0.5f,3f)]
	[Tooltip("The distance the camera will move to the left when the mouse is also shifted to the left. This option applies only to cameras that have the 'ETS_StyleCamera' option selected.")]
	public float ETS_CameraShift = 2;


}
