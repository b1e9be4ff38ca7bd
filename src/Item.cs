using System;
using CoverShooter;
using UnityEngine;

/// <summary>
/// One entry of WeaponItems. Entries without a prefab only hold an icon, found by name.
/// </summary>
[Serializable]
public class Item
{
    public string name;
    public string replacedName;
    /// <summary>Common, Uncommon, Rare, Epic or Legendary.</summary>
    public string rarity;
    public float damage;
    public int magsize;
    public float firerate;
    public WeaponType type;
    public GameObject prefab;
    public Sprite sprite;
}
