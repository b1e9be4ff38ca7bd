/*
 * Appends one extra lightmap, built from texture, to the scene's global lightmap list and points
 * this object's skinned mesh at it. With 3 existing lightmaps, the new one lands at index 3. Each
 * instance appends another entry.
 */
using ExitGames.Client.Photon;
using UnityEngine;

public class AddLightMap : MonoBehaviour
{
	public LightmapData lightmapData;

	public Texture2D texture;

	public void Start()
	{
		SkinnedMeshRenderer skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
		if (skinnedMeshRenderer)
		{
			lightmapData = new LightmapData();
			lightmapData.lightmapColor = texture;
			LightmapData[] lightmaps = LightmapSettings.lightmaps;
			LightmapData[] combined = new LightmapData[lightmaps.Length + 1];
			for (int i = 0; i < lightmaps.Length; i++)
			{
				combined[i] = lightmaps[i];
			}
			combined[lightmaps.Length] = lightmapData;
			LightmapSettings.lightmaps = combined;
			skinnedMeshRenderer.lightmapIndex = lightmaps.Length;
		}
	}
}
