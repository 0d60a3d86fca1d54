/*
 * Base for mountain items that tags each one with an item type for WorldMountain's dispatch.
 */
using UnityEngine;

public class WorldMountainItemBase : WorldElement {

	public WorldItemType type;

    public WorldMountainItemBase() { }

    // Use this for initialization
    void OnEnable () {

        // Renderer and filter are read again each time the object is enabled, replacing any
        // references assigned earlier.
        meshRenderer = GetComponent<MeshRenderer>();
        meshFilter = GetComponent<MeshFilter>();
    }

    public override void SetMaterial(Material m)
    {
        base.SetMaterial(m);
    }

    public override void SetMesh(Mesh m)
    {
        base.SetMesh(m);
    }
}
