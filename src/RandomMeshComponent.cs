/*
 * For objects without a collider, turns the renderer on. For objects with one, copies the filter's
 * current mesh into the MeshCollider when the grandparent exists and is active. SetMesh picks a
 * mesh by name.
 */
using UnityEngine;

public class RandomMeshComponent : MonoBehaviour
{
	public Mesh[] greenMountainMeshes;

	public Mesh[] snowMountainMeshes;

	public Mesh[] desertMeshes;

	public Mesh[] infernoMeshes;

	public Mesh[] jurassicMeshes;

	public Mesh[] candyMeshes;

	public Mesh[] futuristicMeshes;

	public Mesh[] tribalMeshes;

	public MeshFilter mFilter;

	public MeshCollider mCol;

	public bool hasCollider;

	public void RandomizeMesh()
	{
		if (!hasCollider)
		{
			GetComponent<Renderer>().enabled = true;
		}
		// Returns when there is no grandparent or it is inactive; the renderer step above has
		// already run.
		if (transform.parent == null || transform.parent.parent == null || !transform.parent.parent.gameObject.activeSelf)
		{
			return;
		}
		if (hasCollider)
		{
			mCol.sharedMesh = mFilter.mesh;
		}
	}

	public void SetMesh(string name)
	{
		// Searches only futuristicMeshes; with duplicate names the last match wins, and with no
		// match the mesh is left unchanged.
		foreach (Mesh mesh in futuristicMeshes)
		{
			if (mesh.name == name)
			{
				mFilter.mesh = mesh;
			}
		}
	}
}
