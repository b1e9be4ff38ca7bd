/*
 * Passes the player's tap-mode choice to InputSettings and removes the prompt.
 */
using System;
using ExitGames.Client.Photon;
using UnityEngine;

public class AskTapMode : MonoBehaviour
{
	public void SetTapMode(bool _tapMode)
	{
		InputSettings.instantiate.SetTapMode(_tapMode);
		Destroy(gameObject);
	}
}
