using UnityEngine;

/// <summary>
/// Data of object spawned for a 3D block, see ObstacleContainer or read more about the "Object Spawner" algorithm.
/// </summary>
public class ObstacleComponent : WorldElement {
    /// <summary>
    /// Set on true for signals and others to indicate the player is standing in a collider so it needs to do a check in the boxcast HitBox.
    /// </summary>
	public bool hasCollider;
    
	/// <summary>
    /// The MeshRenderer of the object.
    /// </summary>
    public MeshRenderer mr;
    /// <summary>
    /// The MeshFilter of the object.
    /// </summary>
    public MeshFilter mf;
	/// <summary>
    /// The MeshCollider of the object.
    /// </summary>
    public MeshCollider mc;
}
