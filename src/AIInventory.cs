/*
 * Gives an AI character one weapon at Start, either its set WeaponID or a random entry from the
 * shared weapon item table. The prefab is spawned in the character's hand and placed in the
 * CharacterMotor's first weapon slot.
 */
using System;
using CoverShooter;
using UnityEngine;

public class AIInventory : MonoBehaviour
{
	private CharacterMotor characterMotor;

	[SerializeField]
	private Transform WeaponPlaceTransform;

	public bool RandomWeapon = true;

	public int WeaponID;

	private void Start()
	{
		this.characterMotor = GetComponent<CharacterMotor>();
		if (this.RandomWeapon)
		{
			// Keeps drawing until it lands on an item that has a prefab and isn't a chainsaw, so
			// the table must hold at least one such item.
			do
			{
				this.WeaponID = UnityEngine.Random.Range(0, IngameScript.weaponItems.Items.Length);
			}
			while (IngameScript.weaponItems.Items[this.WeaponID].prefab == null || IngameScript.weaponItems.Items[this.WeaponID].type == WeaponType.ChainSaw);
			this.SetWeapon(this.WeaponID, 0);
			return;
		}
		this.SetWeapon(this.WeaponID, 0);
	}

	private void SetWeapon(int id, int index)
	{
		Item item = IngameScript.weaponItems.Items[id];
		WeaponDescription[] weapons = this.characterMotor.Weapons;
		if (this.WeaponPlaceTransform == null)
		{
			// Falls back to the humanoid right hand bone when no mount point is set.
			this.WeaponPlaceTransform = GetComponent<Animator>().GetBoneTransform(HumanBodyBones.RightHand);
		}
		GameObject weapon = Instantiate(item.prefab, this.WeaponPlaceTransform);
		Gun gun = weapon.GetComponent<Gun>();
		if (gun)
		{
			gun.weaponID = id;
		}
		weapon.name = item.name;
		if (weapons[index].Item)
		{
			Destroy(weapons[index].Item);
		}
		weapons[index].Item = weapon;
		weapons[index].Type = item.type;
		this.characterMotor.Weapons = weapons;
		// Slot index 0 is chosen by input 1, which equips the new weapon at once.
		this.characterMotor.InputWeapon(index + 1);
	}
}
