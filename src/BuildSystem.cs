using UnityEngine;

/// <summary>
/// The creative mode's pieces: their prefabs by id and variation, the rotation chosen for each
/// piece, and the build grid (cells of gridSize; a piece on the grid sits at a cell's corner less
/// posOffset).
/// </summary>
public class BuildSystem : MonoBehaviour
{
    public static BuildSystem instantiate;

    [System.Serializable]
    public class BuildObject
    {
        /// <summary>The piece's shapes, by vID.</summary>
        public GameObject[] Variations;
    }

    [SerializeField] private BuildObject[] Objects = new BuildObject[0];
    [SerializeField] private Vector3 gridSize = new Vector3(5f, 3.4f, 5f);
    public Vector3 posOffset = new Vector3(2.5f, 1.7f, 2.5f);
    /// <summary>The rotation state chosen for each piece id (FakeObjectScript's objID).</summary>
    public int[] RotationId;

    void Awake()
    {
        instantiate = this;
        RotationId = new int[Objects.Length];
    }

    /// <summary>The nearest grid cell to pos.</summary>
    public Vector3Int PosToGrid(Vector3 pos)
    {
        return new Vector3Int(Mathf.RoundToInt(pos.x / gridSize.x), Mathf.RoundToInt(pos.y / gridSize.y), Mathf.RoundToInt(pos.z / gridSize.z));
    }

    /// <summary>The corner of a grid cell.</summary>
    public Vector3 GridToPos(Vector3Int grid)
    {
        return Vector3.Scale(grid, gridSize);
    }

    /// <summary>
    /// A built piece for every player: a network copy in the Photon group, which learns its id and
    /// vID from the instantiation data.
    /// </summary>
    public GameObject SpawnObject(int id, int group, int vID, Vector3 pos, Quaternion rot)
    {
        return PhotonNetwork.Instantiate(Objects[id].Variations[vID].name, pos, rot, (byte)group, new object[] { id, vID });
    }

    /// <summary>A local copy of a piece, such as an edit preview.</summary>
    public GameObject SpawnSimpleObject(int id, int vID, Vector3 pos, Quaternion rot)
    {
        return Instantiate(Objects[id].Variations[vID], pos, rot);
    }
}
