using UnityEngine;

/// <summary>
/// Fills the SelectWeapons panel's list the first time it opens: one copy of the item template a
/// WeaponItems item. An item without a held prefab can't be used, so it shows as not existing.
/// </summary>
public class WeaponListSpawn : MonoBehaviour
{
    [SerializeField] private MenuItemG item;
    private bool spawned;

    private void OnEnable()
    {
        if (spawned) return;
        spawned = true;
        WeaponItems weaponItems = Resources.Load("WeaponItems") as WeaponItems;
        for (int i = 0; i < weaponItems.Items.Length; i++)
        {
            MenuItemG g = Instantiate(item, item.transform.parent);
            g.SelectItem = true;
            g.Exist = weaponItems.Items[i].prefab != null;
            g.gameObject.SetActive(true);
            g.Set(i);
        }
    }
}
