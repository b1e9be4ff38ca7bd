using UnityEngine;

/// <summary>
/// A pickup in the match: listed in IngameManager.PickUpWeapons while it exists.
/// </summary>
public class PickUpWeapon : MonoBehaviour
{
    /// <summary>The index in WeaponItems.Items, or -1 for a pickup without a weapon.</summary>
    public int weaponID = -1;

    private void Start()
    {
        IngameManager.instance.PickUpWeapons.Add(transform);
    }

    private void OnDestroy()
    {
        IngameManager.instance.PickUpWeapons.Remove(transform);
    }
}
