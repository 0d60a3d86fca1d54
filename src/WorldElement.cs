/*
 * Base for mesh-based world pieces, with overridable mesh and material setters and empty removal
 * hooks.
 */
using UnityEngine;

public class WorldElement : MonoBehaviour
{
    public MeshFilter meshFilter;
    public MeshRenderer meshRenderer;

    public WorldElement() { }

    public virtual void Recycle() { }

    public virtual void OnRemove() { }

    public virtual void SetMesh(Mesh m)
    {
        // sharedMesh assigns the mesh without creating a copy for this object.
        this.meshFilter.sharedMesh = m;
    }

    public virtual void SetMaterial(Material m)
    {
        // A missing renderer is skipped here; the parameterless overload does not check for one.
        if (this.meshRenderer != null) this.meshRenderer.material = m;
    }

    public virtual void SetMaterial()
    {
        // Applies the current world's river material.
        meshRenderer.material = TerrainGenerator.instance.currentWorld.riverMaterial;
    }
}
