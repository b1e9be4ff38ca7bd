/*
 * Appends lightmaps queued as indices in the static AddIDs list, which every instance shares. On
 * Start, each queued index picks a texture from preLightMaps and adds it after the scene's
 * lightmaps. The queue is then cleared, so a later Start does not add them again. Example: IDs {2,
 * 5} with 4 existing lightmaps put lightMaps[2] at 4 and lightMaps[5] at 5.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

public class AddPreLightmaps : MonoBehaviour
{
	[SerializeField]
	private PreLightMaps preLightMaps;

	private static List<int> AddIDs = new List<int>();

	private void Start()
	{
		if (AddPreLightmaps.AddIDs.Count > 0)
		{
			LightmapData[] lightmaps = LightmapSettings.lightmaps;
			LightmapData[] combined = new LightmapData[lightmaps.Length + AddPreLightmaps.AddIDs.Count];
			for (int i = 0; i < lightmaps.Length; i++)
			{
				combined[i] = lightmaps[i];
			}
			for (int j = 0; j < AddPreLightmaps.AddIDs.Count; j++)
			{
				LightmapData added = new LightmapData();
				added.lightmapColor = this.preLightMaps.lightMaps[AddPreLightmaps.AddIDs[j]];
				combined[lightmaps.Length + j] = added;
			}
			LightmapSettings.lightmaps = combined;
			AddPreLightmaps.AddIDs.Clear();
		}
	}

	private void Awake()
	{
	}
}
