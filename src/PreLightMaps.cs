using UnityEngine;

/// <summary>
/// Lightmaps that AddPreLightmaps appends to a scene's own, by index.
/// </summary>
public class PreLightMaps : ScriptableObject
{
    public Texture2D[] lightMaps;
}
