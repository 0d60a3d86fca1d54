/*
 * A river piece of the terrain. It takes its material from the current world, uses the mesh it is
 * given, and returns itself to its pool when removed. SetEffects places two edge particle effects
 * at the river's z and tints them with the current world's colours.
 */
using UnityEngine;

public class RiverComponent : WorldElement
{
	public Transform effect1;

	public Transform effect2;

	public override void SetMaterial()
	{
		meshRenderer.material = TerrainGenerator.instance.currentWorld.riverMaterial;
	}

	public override void SetMesh(Mesh m)
	{
		meshFilter.mesh = m;
	}

	public override void Recycle()
	{
		GetComponent<PoolItem>().Recycle();
	}

	public override void OnRemove()
	{
		Recycle();
	}

	public void SetEffects()
	{
		// An exact comparison with 180. At that angle effect1 sits at x = -0.5 and effect2 at x =
		// 8.5; any other angle swaps them. Both keep the river's z.
		if (transform.eulerAngles.y == 180f)
		{
			effect1.transform.position = new Vector3(-0.5f, 0.25f, transform.position.z);
			effect2.transform.position = new Vector3(8.5f, 0.25f, transform.position.z);
		}
		else
		{
			effect1.transform.position = new Vector3(8.5f, 0.25f, transform.position.z);
			effect2.transform.position = new Vector3(-0.5f, 0.25f, transform.position.z);
		}
		// MainModule is a struct bound to its system, so writing startColor changes that system.
		// The one variable is reused for each effect and for its first child.
		ParticleSystem.MainModule main = effect1.GetComponent<ParticleSystem>().main;
		main.startColor = new ParticleSystem.MinMaxGradient(TerrainGenerator.instance.currentWorld.waterSideParticlesColors);
		main = effect1.transform.GetChild(0).GetComponent<ParticleSystem>().main;
		// The child systems get a two-colour range, so each particle starts at a random colour
		// between the start and end colours.
		main.startColor = new ParticleSystem.MinMaxGradient(TerrainGenerator.instance.currentWorld.smallwaterSideParticlesStartColor, TerrainGenerator.instance.currentWorld.smallwaterSideParticlesEndColor);
		main = effect2.GetComponent<ParticleSystem>().main;
		main.startColor = new ParticleSystem.MinMaxGradient(TerrainGenerator.instance.currentWorld.waterSideParticlesColors);
		main = effect2.transform.GetChild(0).GetComponent<ParticleSystem>().main;
		main.startColor = new ParticleSystem.MinMaxGradient(TerrainGenerator.instance.currentWorld.smallwaterSideParticlesStartColor, TerrainGenerator.instance.currentWorld.smallwaterSideParticlesEndColor);
	}
}
