/*
 * Starts the clip at a random point within its first 70 percent; for a 10 s clip, that is 0 to 7
 * s.
 */
using System;
using UnityEngine;

public class AudioCycleRandom : MonoBehaviour
{
	private void Awake()
	{
		AudioSource audioSource = GetComponent<AudioSource>();
		audioSource.time = UnityEngine.Random.Range(0f, audioSource.clip.length * 0.7f);
	}
}
