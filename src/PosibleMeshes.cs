using UnityEngine;

/// <summary>
/// Component of the prefab set on the world to place random meshes from a mesh database on the current world. 
/// Read more on "Random Detail Objects...".
/// </summary>
public class PosibleMeshes : MonoBehaviour {
	/// <summary>
	/// The possible meshes.
	/// </summary>
	public Mesh[] meshes;
	/// <summary>
	/// The apoc meshes.
	/// </summary>
	public Mesh[] apocMeshes;
    /// <summary>
    /// Choose a random mesh between all possible meshes and the current world, see how this is called in "UpdateWorldElementPosition" on "BlockInstantiator"/
    /// </summary>
	public void SetRandom(){
        // Only the city world draws from meshes; every other clima value draws from apocMeshes, so
        // that array must be non-empty for all non-city worlds.
        if(TerrainsManager.instance.currentClima == TerrainsManager.climaTypes.city) {
            GetComponent<MeshFilter>().mesh = meshes[Random.Range(0, meshes.Length)];
            // Both branches assign the same material, so only the mesh depends on the world type.
            GetComponent<MeshRenderer>().material = TerrainsManager.instance.GetCurrentNormalMaterial();
        } else {
            GetComponent<MeshFilter>().mesh = apocMeshes[Random.Range(0, apocMeshes.Length)];
            GetComponent<MeshRenderer>().material = TerrainsManager.instance.GetCurrentNormalMaterial();
        }
	}
}
