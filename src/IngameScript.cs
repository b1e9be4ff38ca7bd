using UnityEngine;

/// <summary>
/// On the match manager: the weapon list and the player spawn points (IngameManager shuffles them
/// in Awake).
/// </summary>
public class IngameScript : MonoBehaviour
{
    private static WeaponItems items;

    /// <summary>
    /// Loaded from Resources on first use (again if the loaded one is gone).
    /// </summary>
    public static WeaponItems weaponItems
    {
        get
        {
            if (!items)
            {
                items = Resources.Load<WeaponItems>("WeaponItems");
            }
            return items;
        }
        set { items = value; }
    }

    public Vector3[] SpawnPoints;
}
