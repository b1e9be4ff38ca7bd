using UnityEngine;

/// <summary>
/// The map's destructible houses, so a house piece can find its neighbours in other houses:
/// MergeMesh.connections' mid indexes mergeMeshes.
/// </summary>
public class DestroyHelper : MonoBehaviour
{
    public static DestroyHelper instance;
    public MergeMesh[] mergeMeshes;

    void Awake()
    {
        instance = this;
    }
}
