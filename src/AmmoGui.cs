/*
 * Drives the ammo HUD from the local player's current gun. Awake registers the single static
 * instance and hides the HUD. Each enable starts Check, which every 0.15 s reads the player's
 * motor and gun. Check hides the HUD when there is no gun, the gun is a chainsaw or the player is
 * dead; otherwise it shows the HUD and writes clip and reserve counts through Set. The static Set,
 * Show and Hide do nothing until an instance exists.
 */
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;
using CoverShooter;

public class AmmoGui : MonoBehaviour
{
	[SerializeField]
	private Text text;

	[SerializeField]
	private Text textAll;

	private static AmmoGui instance;

	private Image image;

	private static Color noammo = new Color(1f, 0.4858491f, 0.5250441f);

	private CharacterMotor motor;

	private int currentWeapon;

	private Gun gun;

	/// <summary>
	/// Cached so the polling loop doesn't allocate a new wait object on every pass.
	/// </summary>
	private WaitForSeconds w015 = new WaitForSeconds(0.15f);

	private void Awake()
	{
		AmmoGui.instance = this;
		this.image = GetComponent<Image>();
		AmmoGui.Hide();
	}

	private void Start()
	{
	}

	private void OnEnable()
	{
		StartCoroutine(this.Check());
	}

	private void OnDisable()
	{
		AmmoGui.Hide();
	}

	public static void Set(int ammo, int all)
	{
		if (AmmoGui.instance)
		{
			AmmoGui.instance.text.text = ammo + "|";
			AmmoGui.instance.textAll.text = all.ToString();
			// Example: 0 in the clip with 30 spare stays white; only 0 and 0 turns both texts the
			// no-ammo colour.
			if (ammo + all == 0)
			{
				AmmoGui.instance.text.color = AmmoGui.noammo;
				AmmoGui.instance.textAll.color = AmmoGui.noammo;
				return;
			}
			AmmoGui.instance.text.color = Color.white;
			AmmoGui.instance.textAll.color = Color.white;
		}
	}

	public static void Show()
	{
		// The active state of the clip text serves as the shown flag, so repeat calls while
		// visible cost nothing; Hide checks the same flag.
		if (AmmoGui.instance && !AmmoGui.instance.text.gameObject.activeSelf)
		{
			for (int i = 0; i < AmmoGui.instance.transform.childCount; i++)
			{
				AmmoGui.instance.transform.GetChild(i).gameObject.SetActive(true);
			}
			AmmoGui.instance.text.gameObject.SetActive(true);
			// In these modes the reserve count is shown in place of the background image.
			if (IngameManager.isBattleRoyale || GameModes.Breadinfection || GameModes.BreadinfectionParty)
			{
				AmmoGui.instance.image.enabled = false;
				AmmoGui.instance.textAll.gameObject.SetActive(true);
				return;
			}
			AmmoGui.instance.image.enabled = true;
			AmmoGui.instance.textAll.gameObject.SetActive(false);
		}
	}

	public static void Hide()
	{
		if (AmmoGui.instance && AmmoGui.instance.image && AmmoGui.instance.text.gameObject.activeSelf)
		{
			AmmoGui.instance.image.enabled = false;
			AmmoGui.instance.text.gameObject.SetActive(false);
			AmmoGui.instance.textAll.gameObject.SetActive(false);
			for (int i = 0; i < AmmoGui.instance.transform.childCount; i++)
			{
				AmmoGui.instance.transform.GetChild(i).gameObject.SetActive(false);
			}
		}
	}

	private IEnumerator Check()
	{
		for (;;)
		{
			yield return this.w015;
			// Looks up the local player's motor again while the stored one is missing or
			// destroyed.
			if (!this.motor)
			{
				this.motor = CharacterMotor.myPlayer;
			}
			if (this.motor != null)
			{
				// Read on each pass, so weapon switches reach the HUD within one interval.
				this.gun = this.motor.Gun;
				if (this.gun == null || this.gun.isChainSaw || !this.motor.IsAlive)
				{
					AmmoGui.Hide();
				}
				else
				{
					AmmoGui.Show();
					AmmoGui.Set(this.gun.Clip, this.gun.AllClip);
				}
			}
		}
	}
}
