/*
 * Pooled obstacle whose mesh setter also applies the current world's diffuse material; it returns
 * to the pool through its PoolData.
 */
using UnityEngine;

public class WorldObstacle : WorldElement{


    public WorldObstacle() { }
    
    public override void SetMesh(Mesh m)
    {
        meshFilter.mesh = m;
        this.meshRenderer.material = TerrainGenerator.instance.currentWorld.diffuse_material;
    }

    public override void OnRemove()
    {
        FenberioPool.instance.Recycle(this.gameObject.GetComponent<PoolData>());
    }
}
