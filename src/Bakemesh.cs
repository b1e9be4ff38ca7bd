/*
 * At Start, bakes the child skinned mesh's current pose into a new static mesh and assigns it to
 * Targetmesh.
 */
using UnityEngine;

public class Bakemesh : MonoBehaviour
{
	public MeshFilter Targetmesh;

	private void Start()
	{
		Mesh mesh = new Mesh();
		GetComponentInChildren<SkinnedMeshRenderer>().BakeMesh(mesh);
		this.Targetmesh.sharedMesh = mesh;
	}

	private void Update()
	{
	}
}
