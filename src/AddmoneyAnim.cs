/*
 * Shows a money change as text, coloured by sign. Destroyer updates the money panel's text and
 * then removes this object.
 */
using System;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;

public class AddmoneyAnim : MonoBehaviour
{
	[SerializeField]
	private Color increseColor;

	[SerializeField]
	private Color degreseColor;

	[SerializeField]
	private Text text;

	public void Set(int add)
	{
		// Zero counts as an increase.
		if (add < 0)
		{
			this.text.color = this.degreseColor;
		}
		else
		{
			this.text.color = this.increseColor;
		}
		this.text.text = add.ToString();
	}

	public void Destroyer()
	{
		if (MoneyPanelScript.instance)
		{
			MoneyPanelScript.instance.RefreshMoneyText();
		}
		Destroy(gameObject);
	}
}
