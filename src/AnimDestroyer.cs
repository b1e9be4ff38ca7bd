/*
 * Refreshes either the level text or the XP text on the money panel, chosen by isLevelUp, then
 * destroys this object.
 */
using System;
using ExitGames.Client.Photon;
using UnityEngine;

public class AnimDestroyer : MonoBehaviour
{
	[SerializeField]
	private bool isLevelUp;

	public void Destroyer()
	{
		if (MoneyPanelScript.instance)
		{
			if (this.isLevelUp)
			{
				MoneyPanelScript.instance.RefreshLevelText();
			}
			else
			{
				MoneyPanelScript.instance.RefreshXPText();
			}
		}
		Destroy(gameObject);
	}
}
