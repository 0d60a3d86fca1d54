using UnityEngine;

/// <summary>
/// Some kind of configuration for a world element, like set the material of the terrain to the current world active material.
/// </summary>
public class TerrainElement : MonoBehaviour {
	/// <summary>
	/// The meshes.
	/// </summary>
	public MeshRenderer[] meshes;
    /// <summary>
    /// Set the material for the different kind of terrains in the SpawnItem instance.
    /// </summary>
	public void SetClima(){ 
        // Every renderer gets the world's diffuse material and an independently random mountain
        // mesh, so sibling mountains may differ.
        foreach (var mesh in meshes) {
            // The material comes from TerrainGenerator while the mesh comes from TerrainsManager,
            // so both must point at the same world before this runs.
            mesh.material = TerrainGenerator.instance.currentWorld.diffuse_material;
            mesh.GetComponent<MeshFilter>().mesh = TerrainsManager.instance.GetCurrentMountainMesh();
		}
	}
}
