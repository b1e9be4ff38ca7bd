/*
 * Gives an AI character a random skin material from the skin list for its characterID.
 */
using System;
using UnityEngine;

public class AiSkinManager : MonoBehaviour
{
	[SerializeField]
	private SkinnedMeshRenderer renderer;

	[SerializeField]
	private ClothItems clothItems;

	[SerializeField]
	private int characterID;

	private void Start()
	{
		if (this.renderer == null)
		{
			// Without an assigned renderer, takes the first direct child that has a
			// SkinnedMeshRenderer.
			for (int i = 0; i < transform.childCount; i++)
			{
				this.renderer = transform.GetChild(i).GetComponent<SkinnedMeshRenderer>();
				if (this.renderer)
				{
					break;
				}
			}
		}
		ClothItems.SkinDat[] skinDats = this.clothItems.CharacterSkins[this.characterID].skinDats;
		// Range's int overload excludes the upper bound, so every index stays inside skinDats.
		this.renderer.sharedMaterial = skinDats[UnityEngine.Random.Range(0, skinDats.Length)].SkinMaterial;
	}
}
