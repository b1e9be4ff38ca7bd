using System;
using UnityEngine;

/// <summary>
/// The outfits: skins per character, and the chainsaw and horse models.
/// </summary>
public class ClothItems : ScriptableObject
{
    [Serializable]
    public class SkinDat
    {
        public Material SkinMaterial;
    }

    [Serializable]
    public class CharacterSkin
    {
        public SkinDat[] skinDats;
    }

    /// <summary>Indexed by character id.</summary>
    public CharacterSkin[] CharacterSkins;
    public GameObject[] ChainSawModels;
    public GameObject[] HorseModels;
}
