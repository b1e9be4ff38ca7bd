using System;
using UnityEngine;

public class AudioCycleRandom : MonoBehaviour
{
	/// <summary>
	/// Starts playback somewhere in the first 70% of the clip; a clip must be assigned.
	/// </summary>
	private void Awake()
	{
		AudioSource component = base.GetComponent<AudioSource>();
		component.time = UnityEngine.Random.Range(0f, component.clip.length * 0.7f);
	}
}
