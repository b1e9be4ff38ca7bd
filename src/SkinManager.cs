using UnityEngine;

/// <summary>
/// A character's outfit: hat, skin, chainsaw and horse. A player spawned by IngameManager shows
/// the outfit sent as instantiation data; any other model shows the saved one.
/// </summary>
public class SkinManager : MonoBehaviour
{
    public int characterID;
    [SerializeField] private ClothItems clothItems;
    [SerializeField] private SkinnedMeshRenderer renderer;
    /// <summary>The hat models, by hat id; only the shown one is active.</summary>
    [SerializeField] private GameObject[] Hats;
    [SerializeField] private Transform ChainSawPlace;
    [SerializeField] private Transform HorsePlace;

    private void Awake()
    {
        PhotonView view = GetComponent<PhotonView>();
        if (view && view.instantiationData != null)
        {
            // { hat, chainsaw, horseSkin, skin }, as IngameManager.SpawnPlayer sends it.
            object[] data = view.instantiationData;
            ShowHat((int)data[0]);
            Instantiate(clothItems.ChainSawModels[(int)data[1]], ChainSawPlace);
            Instantiate(clothItems.HorseModels[(int)data[2]], HorsePlace);
            ShowSkin((int)data[3]);
        }
        else
        {
            ShowHat(SaveSystem.GetInt("Hat" + characterID));
            ShowSkin(SaveSystem.GetInt("Skin" + characterID));
        }
    }

    public void ShowHat(int id)
    {
        for (int i = 0; i < Hats.Length; i++)
        {
            Hats[i].SetActive(i == id);
        }
    }

    public void ShowSkin(int id)
    {
        renderer.sharedMaterial = clothItems.CharacterSkins[characterID].skinDats[id].SkinMaterial;
    }
}
