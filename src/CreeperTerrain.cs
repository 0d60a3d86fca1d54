/*
 * Sets the creeper's skinned mesh to the current world's diffuse material. The futuristic world is
 * the exception and borrows the green mountain world's material.
 */
using UnityEngine;

public class CreeperTerrain : MonoBehaviour {

    public SkinnedMeshRenderer curMesh;

	public void UpdateMesh()
    {
        if(TerrainGenerator.instance.currentWorld.world == WorldType.FUTURISTIC)
        {
            curMesh.material = TerrainGenerator.instance.worlds.Find(w => w.world == WorldType.GREEN_MOUNTAIN).diffuse_material;
        }
        else
        {
            curMesh.material = TerrainGenerator.instance.currentWorld.diffuse_material;
        }
    }
}
