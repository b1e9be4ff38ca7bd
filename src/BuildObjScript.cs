using UnityEngine;

/// <summary>
/// On a built piece: which piece (id) and shape (vID) it is, taken from its spawn data; noSave
/// keeps it out of LevelSaveSystem's save.
/// </summary>
public class BuildObjScript : MonoBehaviour
{
    public int id;
    public int vID;
    public bool noSave;

    void Awake()
    {
        PhotonView view = GetComponent<PhotonView>();
        if (view && view.instantiationData != null)
        {
            id = (int)view.instantiationData[0];
            vID = (int)view.instantiationData[1];
        }
    }
}
