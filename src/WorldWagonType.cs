using UnityEngine;

/// <summary>
/// One world's model of a wagon; WagonBehaviour shows the one of the current world.
/// </summary>
public class WorldWagonType : WorldElement
{
	public WorldType world;

	/// <summary>
	/// Paints the model with the current world's diffuse material, as the other vehicles are.
	/// </summary>
	public override void SetMaterial()
	{
		SetMaterial(TerrainGenerator.instance.currentWorld.diffuse_material);
	}
}
