/*
 * Adds a fixed local rotation offset to this transform after each frame's animation.
 */
using UnityEngine;

public class BoneRotateHelper : MonoBehaviour
{
	[SerializeField]
	private Vector3 Offset;

	[SerializeField]
	private Quaternion offset;

	private void OnValidate()
	{
		// Rebuilt from the Euler angles whenever the inspector values change.
		this.offset = Quaternion.Euler(this.Offset);
	}

	private void LateUpdate()
	{
		this.transform.rotation = this.transform.rotation * this.offset;
	}
}
