using CoverShooter;
using UnityEngine;

/// <summary>
/// The local player's six weapon slots, in the order of CharacterMotor.Weapons.
/// </summary>
public class Inventory : MonoBehaviour
{
    /// <summary>The slots' item ids (indices in WeaponItems.Items), -1 for an empty slot.</summary>
    public int[] weapons = { -1, -1, -1, -1, -1, -1 };

    [SerializeField] private Transform WeaponPlaceTransform;

    /// <summary>
    /// In the modes where InventoryGui shows the saved loadout (0, 4 and 9), the player carries it:
    /// the "inventory" + slot prefs set in the menu. Other modes start with empty slots.
    /// </summary>
    private void Start()
    {
        PhotonView view = GetComponent<PhotonView>();
        int mode = PlayerPrefs.GetInt("Mode", 1);
        if ((view && !view.isMine) || (mode != 0 && mode != 4 && mode != 9))
        {
            return;
        }
        CharacterMotor characterMotor = GetComponent<CharacterMotor>();
        WeaponDescription[] descriptions = characterMotor.Weapons;
        if (WeaponPlaceTransform == null)
        {
            WeaponPlaceTransform = GetComponent<Animator>().GetBoneTransform(HumanBodyBones.RightHand);
        }
        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i] = PlayerPrefs.GetInt("inventory" + i, -1);
            if (weapons[i] == -1 || IngameScript.weaponItems.Items[weapons[i]].prefab == null)
            {
                continue;
            }
            Item item = IngameScript.weaponItems.Items[weapons[i]];
            GameObject weapon = Instantiate(item.prefab, WeaponPlaceTransform);
            weapon.name = item.name;
            Gun gun = weapon.GetComponent<Gun>();
            if (gun)
            {
                gun.weaponID = weapons[i];
            }
            // Hidden until its slot is selected (InventoryGui.Press).
            weapon.SetActive(false);
            descriptions[i].Item = weapon;
            descriptions[i].Type = item.type;
        }
        characterMotor.Weapons = descriptions;
    }
}
