/*
 * In Awake, appends one lightmap per texture after the scene's existing ones and stores the old
 * count in the static originalLenght. With that count, other code can locate texture j at index
 * originalLenght + j. For example, 4 existing lightmaps put textures[1] at 5.
 */
using ExitGames.Client.Photon;
using UnityEngine;

public class AddLightMaps : MonoBehaviour
{
	[SerializeField]
	private Texture2D[] textures = null;

	public static int originalLenght;

	private void Awake()
	{
		LightmapData[] lightmaps = LightmapSettings.lightmaps;
		AddLightMaps.originalLenght = lightmaps.Length;
		LightmapData[] combined = new LightmapData[lightmaps.Length + this.textures.Length];
		for (int i = 0; i < lightmaps.Length; i++)
		{
			combined[i] = lightmaps[i];
		}
		for (int j = 0; j < this.textures.Length; j++)
		{
			LightmapData lightmapData = new LightmapData();
			lightmapData.lightmapColor = this.textures[j];
			combined[lightmaps.Length + j] = lightmapData;
		}
		LightmapSettings.lightmaps = combined;
	}
}
