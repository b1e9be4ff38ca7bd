/*
 * Tracks whether this object's renderer is seen by any camera, through Unity's visibility
 * callbacks.
 */
using UnityEngine;

public class AiVisible : MonoBehaviour
{
	private bool _isVisible;

	private void Start()
	{
	}

	private void OnBecameVisible()
	{
		this._isVisible = true;
	}

	private void OnBecameInvisible()
	{
		this._isVisible = false;
	}
}
