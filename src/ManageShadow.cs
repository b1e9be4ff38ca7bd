/*
 * When destroyed during play, hands its stored polygon to the terrain manager to repaint that area
 * of the lightmap.
 */
using UnityEngine;
public class ManageShadow : MonoBehaviour
{
    public Vector3[] data;
    private void OnDestroy()
    {
        if (Application.isPlaying)
            ManageShadowOnTerrain.RemoveShadow(data);
    }
    private void Start()
    {

    }
}
