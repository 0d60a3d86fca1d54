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
		// The collider mesh is only updated when the grandparent object is active; the renderer is
		// enabled before this check either way.
		if (!(base.transform.parent != null) || !(base.transform.parent.parent != null) || !(base.transform.parent.parent.gameObject.activeSelf == true))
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
		// Only the futuristic set is searched; the other world arrays are not used here.
		Mesh[] array = futuristicMeshes;
		foreach (Mesh mesh in array)
		{
			// If names repeat, the last match in the array wins.
			if (mesh.name == name)
			{
				mFilter.mesh = mesh;
			}
		}
	}
}
