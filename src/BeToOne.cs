/*
 * Mesh tools for this object's hierarchy. StartReplace swaps meshes by name prefix, while
 * GetMeshDats and Separate print mesh statistics to the console.
 */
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

	public void StartReplace()
	{
		// GetComponentsInChildren also returns this object's own MeshFilter.
		MeshFilter[] meshFilters = gameObject.GetComponentsInChildren<MeshFilter>();
		// Model names must be distinct, because Dictionary.Add throws on a repeated key.
		Dictionary<string, Mesh> meshes = new Dictionary<string, Mesh>();
		for (int i = 0; i < this.models.Length; i++)
		{
			meshes.Add(this.models[i].name, this.models[i].GetComponentInChildren<MeshFilter>().sharedMesh);
		}
		foreach (KeyValuePair<string, Mesh> pair in meshes)
		{
			for (int j = 0; j < meshFilters.Length; j++)
			{
				// IndexOf == 0 means the object's name starts with the model name, so "Crate"
				// matches "Crate (3)". A filter matching several names keeps the mesh of the last
				// pair visited.
				if (meshFilters[j].name.IndexOf(pair.Key) == 0)
				{
					meshFilters[j].sharedMesh = pair.Value;
				}
			}
		}
	}

	public void GetMeshDats()
	{
		Mesh sharedMesh = GetComponent<MeshFilter>().sharedMesh;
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

	public void Separate()
	{
		// Reading .mesh gives this filter its own mesh instance instead of the shared asset, and
		// assigning it back keeps that copy.
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		print(mesh.vertexCount);
		print(mesh.uv.Length);
		print(mesh.uv2.Length);
		print(mesh.uv3.Length);
		print(mesh.triangles.Length);
		print(mesh.normals.Length);
		GetComponent<MeshFilter>().mesh = mesh;
	}
}
