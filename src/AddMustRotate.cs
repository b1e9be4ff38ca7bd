/*
 * Each LateUpdate adds a tiny rotation, at most 0.008 degrees per axis, that follows cosine and
 * sine of twice the elapsed time, producing a slow sway.
 */
using ExitGames.Client.Photon;
using UnityEngine;

public class AddMustRotate : MonoBehaviour
{
	private Quaternion lastr;

	private void Start()
	{
	}

	private void LateUpdate()
	{
		this.transform.rotation = this.transform.rotation * Quaternion.Euler(Mathf.Cos(Time.time * 2f) * 0.008f, Mathf.Sin(Time.time * 2f) * 0.008f, 0f);
		this.lastr = this.transform.rotation;
	}
}
