using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Store all data about one world, like materials, meshes, curves and mechanics.
/// </summary>
[System.Serializable]
public class TerrainMeshes{
	/// <summary>
	/// The name.
	/// </summary>
	public string name;
	/// <summary>
	/// The type of world, see TerrainManager for a complete list.
	/// </summary>
	public TerrainsManager.climaTypes clima;
	
    /// <summary>
    /// Set to true to activate grass elements.
    /// </summary>
    public bool hasGrass = true;
    /// <summary>
    /// Set to true to activate river elements.
    /// </summary>
    public bool hasWater = true;
    /// <summary>
    /// Set to true to activate rail elements.
    /// </summary>
    public bool hasRail = true;

    /// <summary>
    /// Only for enable the bridge for stadium world.
    /// </summary>
    public bool hasBridge = false;
    /// <summary>
    /// Enable the train for stadium world.
    /// </summary>
    public bool hasTrain = false;

    /// <summary>
    /// The grass probability curve fields control the probability of grass by cube distance travelled.
    /// </summary>
    public AnimationCurve grassProbabilityCurve;
    /// <summary>
    /// The water probability curve is similar to grass one but for river rows.
    /// </summary>
	public AnimationCurve waterProbabilityCurve;
    /// <summary>
    /// The rail probability curve to control the probability of a rail element.
    /// </summary>
	public AnimationCurve railProbabilityCurve;
    /// <summary>
    /// The train probability curve to control the spawn of a train.
    /// </summary>
	public AnimationCurve trainProbabilityCurve;
    /// <summary>
    /// This curve is a multiplier of grass probability. For example: if grass probability is 50% and this curve is 2, so the probability for a row of grass in the next
    /// terrain slot is 50%x2=100%.
    /// </summary>
	public AnimationCurve grassTogetherCurve;
    /// <summary>
    /// Multiplier for two rows of water.
    /// </summary>
	public AnimationCurve waterTogetherCurve;
    /// <summary>
    /// Multiplier for rails.
    /// </summary>
	public AnimationCurve railTogetherCurve;
    /// <summary>
    /// Multiplier for trains.
    /// </summary>
	public AnimationCurve trainTogetherCurve;

    /// <summary>
    /// Controls the creeper probability by the traveled distance.
    /// </summary>
	public AnimationCurve creeperProbability;
    /// <summary>
    /// Obstacle probability by the cube distance traveled.
    /// </summary>
	public AnimationCurve obstacleProbabilityByCube;
    /// <summary>
    /// Detail meshes (objects that have only graphic) probability by the cube distance traveled.
    /// </summary>
	public AnimationCurve detailProbabilityByCube;
    /// <summary>
    /// Obstacle meshes spawned by instance - A number picked by someone of these animation curves give us a number of meshes along with this field is used.
    /// </summary>
	public List<Mesh> detailMeshes,obstacleMeshes;
    /// <summary>
    /// Max water velocity by distance files traveled.
    /// </summary>
	public AnimationCurve maxWaterVelocity;
    /// <summary>
	/// Min water velocity by distance files traveled.
    /// </summary>
	public AnimationCurve minWaterVelocity;
    
    /// <summary>
    /// Average distance of transport files.
    /// </summary>
	public AnimationCurve averageDistanceBetweenVehicles;
    /// <summary>
    /// Average distance between two trunks.
    /// </summary>
	public AnimationCurve averageDistanceBetweenTrunks;
    /// <summary>
    /// Current world materials - These materials are useds during the Start of World instance.
    /// </summary>
	public Material diffuseMaterial,transparentMaterial,riverMaterial;
    /// <summary>
    /// The creeper mesh (an object that we don't use what it can be it's just following rails to lose the player).
    /// </summary>
	public Mesh creeperMesh;
    /// <summary>
    /// The mountain meshes to spawn from background.
    /// </summary>
	public Mesh[] mountainMesh;
    /// <summary>
    /// The rail mesh.
    /// </summary>
	public Mesh railMesh;
    /// <summary>
    /// The water texture.
    /// </summary>
	public Texture waterTexture;
    /// <summary>
    /// The fall water effect.
    /// </summary>
	public string fallRiverEffectName, fallRiverClipName;
    /// <summary>
    /// Names of the vehicles.
    /// </summary>
	public List<string> vehicleNames;
    /// <summary>
    /// The name of the marker for this world.
    /// </summary>
    public string markerID;
    /// <summary>
    /// The clip that is played during the level.
    /// </summary>
    public AudioClip clip;

    /// <summary>
    /// The obstacle effects
    /// </summary>
    public List<ObstacleEffect> obstacleEffects;

    /// <summary>
    /// The camera color.
    /// </summary>
    public Color cameraColor;
    /// <summary>
    /// Returns a random vehicle name (to simulate an air plane or something like that).
    /// </summary>
    /// <returns>From all possible vehicles, returns one choosen randomly.</returns>
	public string RandomVehicleName()
	{
		// An empty vehicleNames list throws here.
		return vehicleNames[UnityEngine.Random.Range(0, vehicleNames.Count)];
	}

    /// <summary>
    /// Creates obstacle effect on a block 
    /// </summary>
    /// <param name="cube">Cube.</param>
    public void AddEffectToBlock(Block cube) {
        // The meshFilter.mesh getter instantiates a per-object copy named with the suffix "
        // Instance", which the match below relies on.
        if (cube.hasObstacle && cube.obstacle.meshFilter != null && cube.obstacle.meshFilter.mesh != null) {
            // Only the first effect whose mesh name plus " Instance" equals the obstacle's mesh
            // name is used; no match means no effect.
            ObstacleEffect effect = obstacleEffects.Find((ObstacleEffect oe) => { return oe.obstacleMesh.name + " Instance" == cube.obstacle.meshFilter.mesh.name; });

            if (effect != null) {
                effect.CreateEffectAtCube(cube);
            }
        }
    }
    /// <summary>
    /// Recycles all effects generated for this "C" file.
    /// </summary>
    /// <param name="file">File.</param>
    public void RecycleEffectsForFile(int file) {
        foreach (ObstacleEffect effect in obstacleEffects) {
            effect.PoolEffect(file);
        }
    }
    /// <summary>
    /// Recycles the effects generated for this "B" item.
    /// </summary>
    /// <param name="cube">Cube.</param>
    public void RecycleEffectsForCube(Block cube) {
        foreach (ObstacleEffect effect in obstacleEffects) {
            effect.PoolEffect(cube);
        }
    }
    /// <summary>
    /// Recycles all effects generated for this level.
    /// </summary>
    public void RecycleEffects() {
        foreach (ObstacleEffect effect in obstacleEffects) {
            effect.PoolEffect();
        }
    }
}
