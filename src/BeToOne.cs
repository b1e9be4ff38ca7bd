using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

public class BeToOne : MonoBehaviour
{
	[SerializeField]
	private GameObject[] models = null;

	private int indexStart;

	private int indexEnd;

	/// <summary>
	/// Gives each child MeshFilter whose name starts with a model's name that model's mesh.
	/// Duplicate model names throw in Add. A child matching several prefixes is overwritten by each
	/// match in turn.
	/// </summary>
	public void StartReplace()
	{
		MeshFilter[] componentsInChildren = base.gameObject.GetComponentsInChildren<MeshFilter>();
		Dictionary<string, Mesh> dictionary = new Dictionary<string, Mesh>();
		for (int i = 0; i < this.models.Length; i++)
		{
			dictionary.Add(this.models[i].name, this.models[i].GetComponentInChildren<MeshFilter>().sharedMesh);
		}
		foreach (KeyValuePair<string, Mesh> keyValuePair in dictionary)
		{
			for (int j = 0; j < componentsInChildren.Length; j++)
			{
				if (componentsInChildren[j].name.IndexOf(keyValuePair.Key) == 0)
				{
					componentsInChildren[j].sharedMesh = keyValuePair.Value;
				}
			}
		}
	}

	/// <summary>
	/// Logs statistics of this object's shared mesh.
	/// </summary>
	public void GetMeshDats()
	{
		Mesh sharedMesh = base.GetComponent<MeshFilter>().sharedMesh;
		print(sharedMesh.vertexCount);
		print(sharedMesh.uv.Length);
		print(sharedMesh.uv2.Length);
		print(sharedMesh.uv3.Length);
		print(sharedMesh.triangles.Length);
		print(sharedMesh.normals.Length);
		print(sharedMesh.subMeshCount);
		print(sharedMesh.isReadable);
		print(sharedMesh.indexFormat);
	}

	/// <summary>
	/// Reading .mesh gives this filter its own mesh instance, which is then logged and reassigned.
	/// </summary>
	public void Separate()
	{
		Mesh mesh = base.GetComponent<MeshFilter>().mesh;
		print(mesh.vertexCount);
		print(mesh.uv.Length);
		print(mesh.uv2.Length);
		print(mesh.uv3.Length);
		print(mesh.triangles.Length);
		print(mesh.normals.Length);
		base.GetComponent<MeshFilter>().mesh = mesh;
	}
}
