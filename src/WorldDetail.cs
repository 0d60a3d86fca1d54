/*
 * Pooled scenery detail that sets its mesh and material through the per-object properties and
 * returns to the pool through its PoolData.
 */
using UnityEngine;

public class WorldDetail : WorldElement {
    
	public WorldDetail(){ }

    public override void SetMesh(Mesh m)
    {
        this.meshFilter.mesh = m;
    }

    public override void SetMaterial(Material m)
    {
        meshRenderer.material = m;
    }

    public override void OnRemove()
    {
        FenberioPool.instance.Recycle(this.GetComponent<PoolData>());
    }
}
