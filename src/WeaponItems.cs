using System;
using UnityEngine;

/// <summary>
/// Every weapon item (the id is the index in Items) and the slot backgrounds.
/// </summary>
public class WeaponItems : ScriptableObject
{
    public Item[] Items;
    /// <summary>One background per rarity, in the order of Rarities; the first one also marks an
    /// empty slot.</summary>
    public Sprite[] ItemBgs;

    private static readonly string[] Rarities = { "Common", "Uncommon", "Rare", "Epic", "Legendary" };

    /// <summary>The background of the item's rarity; an unknown rarity gets the first one.</summary>
    public Sprite GetItemBG(int id)
    {
        return ItemBgs[Mathf.Max(0, Array.IndexOf(Rarities, Items[id].rarity))];
    }

    public Sprite GetItemSprite(int id)
    {
        return Items[id].sprite;
    }

    /// <summary>The sprite of the first item named name, or null.</summary>
    public Sprite GetItemSpritebyName(string name)
    {
        foreach (Item item in Items)
        {
            if (item.name == name)
            {
                return item.sprite;
            }
        }
        return null;
    }
}
