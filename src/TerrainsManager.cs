using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This manager store a lot of data about current world like materials, level mechanics curvescurves, fx, skyboxes, musics, meshes, etc...
/// </summary>
public class TerrainsManager:MonoBehaviour {
    
    /// <summary>
    /// An enum to dectect which kind of world instance has to be created.
    /// To add a new type you need to create a new object on the hierarchy, save it as prefab in the same path, make the setup and add the object
    /// in the prefabs array in TerrainGenerator instance and finally add a new item here with the ordered id (the order in prefabs array in TerrainGenerator instance).
    /// </summary>
    public enum climaTypes { montanaVerde, desierto, montanaNieve, infierno, jurassic, candy, futuristic, tribal, stadio, castle, apocalypsis, city };
    /// <summary>
    /// Must match the clima of one entry in terrainsMeshes, or GetCurrentTerrainData returns null.
    /// </summary>
    public climaTypes currentClima;
    
    /// <summary>
    /// This field is composed by several data "ClimaData" types. One for each posible world.
    /// To create a new "Clima Data Instance" you need to create a new prefab for the world (like search on Assets/prefabs/locale and duplicate an item). In the Terrain Generator
    /// Instance you need to change the "prefabs" array and add a new item there, check it will be the same order that the climaTypes enumeration. Now the prefab has to be cloned
    /// as much as many worlds you need to create (on the worlds array of the "TerrainGenerator" Prefab). In the ClimaData you have a lot of references (meshes, materials, ...)
    /// onto the actual world hierarchy. This elements can be editable, but ensure they have a name that's it will be recognized on your system (all "public static String" variables). Using
    /// this method you can manage to create infinite number of different worlds with different meshes, effects, meshes, etc... You can check some terrains instances on
    /// TerrainGenerator - prefabs array.
    ///  Also you can check on every instance of namespace "MyCurves" to change or test any progression player follows to increase the difficulty for example.
    /// </summary>
	[SerializeField]
    public List<TerrainMeshes> terrainsMeshes;
    /// <summary>
    /// Global instance for this component.
    /// </summary>
    public static TerrainsManager instance;
    /// <summary>
    /// Snow world for pc, useful to simulate snow effect. Only for PC (because a world has a limit of particles).
    /// </summary>
    public GameObject snowFlakes;
    /// <summary>
    /// Cookies particles.
    /// </summary>
    public GameObject cookiesFlakes;

    /// <summary>
    /// The current terrain data - In some methods this field is used to grab data but some times it's called the function "GetCurrentTerrainData" to get some params.
    /// </summary>
	TerrainMeshes currentTerrainData;
    
    /// <summary>
    /// This method is marked by context menu, only for fast testing and it's not called during the game.
    /// </summary>
	[ContextMenu("SetMusic")]
	public void SetMusic(){
	}

#region "Methods"
    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake() {
        // The last Awake wins; a second TerrainsManager in the scene would replace this reference.
        instance = this;
    }
    /// <summary>
    /// Get a random detail mesh from all possible ones.
    /// </summary>
    /// <returns>The random mesh that has been chosen.</returns>
    public Mesh GetRandomDetail()
	{
		// Random.Range with int bounds excludes the max, so any index from 0 to Count-1 can come
		// back; an empty list throws.
		return currentTerrainData.detailMeshes[Random.Range(0,currentTerrainData.detailMeshes.Count)];
	}
    /// <summary>
    /// Gets a random mesh obstacle from possible one.
    /// </summary>
    /// <returns>The random obstacle.</returns>
	public Mesh GetRandomObstacle()
	{
		// Same rule as detail meshes: an empty obstacleMeshes list throws instead of returning
		// null.
		return currentTerrainData.obstacleMeshes[Random.Range(0,currentTerrainData.obstacleMeshes.Count)];
	}
    /// <summary>
    /// Gets the cutom obstacle.
    /// </summary>
    /// <returns>The cutom obstacle.</returns>
    public Mesh GetObstacle(int id) {
        // The id is used directly as a list index with no range check.
        return currentTerrainData.obstacleMeshes[id];
    }
    
    /// <summary>
    /// Gets the current normal material to usalize the scene.
    /// </summary>
    /// <returns>The current normal material.</returns>
    public Material GetCurrentNormalMaterial() {
        return currentTerrainData.diffuseMaterial;
    }
    /// <summary>
    /// Gets the current transparent material to visualize the scene.
    /// </summary>
    /// <returns>The current transparent material.</returns>
	public Material GetCurrentTransparentMaterial()
	{
		return currentTerrainData.transparentMaterial;
	}
    /// <summary>
    /// Gets the current creeper mesh.
    /// </summary>
    /// <returns>The current creeper mesh.</returns>
	public Mesh GetCurrentCreeperMesh()
	{
		return currentTerrainData.creeperMesh;
	}
    /// <summary>
    /// Gets the current mountain mesh.
    /// </summary>
    /// <returns>The current mountain mesh.</returns>
	public Mesh GetCurrentMountainMesh()
	{
		// The float-free int overload picks one of all array entries; a new mesh is chosen on
		// every call.
		return currentTerrainData.mountainMesh[UnityEngine.Random.Range(0, currentTerrainData.mountainMesh.Length)];
	}
    /// <summary>
    /// Gets the current rail mesh.
    /// </summary>
    /// <returns>The current rail mesh.</returns>
	public Mesh GetCurrentRailMesh()
	{
		return currentTerrainData.railMesh;
	}
    /// <summary>
    /// Gets the water effect name.
    /// </summary>
    /// <returns>The water effect name.</returns>
	public string GetWaterEffectName()
	{
		return currentTerrainData.fallRiverEffectName;
	}
    /// <summary>
    /// Gets the water effect clip name.
    /// </summary>
    /// <returns>The water effect clip name.</returns>
    public string GetWaterEffectClipName() {
        return currentTerrainData.fallRiverClipName;
    }
    /// <summary>
    /// Gets the current river material to visualize the scene.
    /// </summary>
    /// <returns>The current river material.</returns>
	public Material GetCurrentRiverMaterial()
	{
		return currentTerrainData.riverMaterial;
	}
    /// <summary>
    /// Gets the current water texture.
    /// </summary>
    /// <returns>The current water texture.</returns>
	public Texture GetCurrentWaterTexture()
	{
		return currentTerrainData.waterTexture;
	}
    /// <summary>
    /// Gets the name of the marker for the current map. This name is set on the "EventsController" instance for every new category set to true.
    /// </summary>
    /// <returns>The marker name.</returns>
    public string GetMarkerID() {
        return currentTerrainData.markerID;
    }
    /// <summary>
    /// Gets the current music.
    /// </summary>
    /// <returns>The current music.</returns>
    public AudioClip GetCurrentMusic() {
        return currentTerrainData.clip;
    }
    /// <summary>
    /// Copies some values from first instance to others.
    /// </summary>
	[ContextMenu("CopyCurves")]
	public void CopyCurves(){
		// Copies only the first two keys of entry 0's creeperProbability curve; any further keys
		// are dropped and entry 0 must have at least two.
		foreach (var cd in terrainsMeshes) {
			// The montanaVerde entry is skipped as the source, which assumes it is stored at index
			// 0.
			if (cd.clima != climaTypes.montanaVerde) {
				Keyframe[] c = new Keyframe[2];
				c[0] = new Keyframe(terrainsMeshes[0].creeperProbability.keys[0].time,terrainsMeshes[0].creeperProbability.keys[0].value,terrainsMeshes[0].creeperProbability.keys[0].inTangent,terrainsMeshes[0].creeperProbability.keys[0].outTangent);
				c[1] = new Keyframe(terrainsMeshes[0].creeperProbability.keys[1].time,terrainsMeshes[0].creeperProbability.keys[1].value,terrainsMeshes[0].creeperProbability.keys[1].inTangent,terrainsMeshes[0].creeperProbability.keys[1].outTangent);
				cd.creeperProbability = new AnimationCurve(c);
			}
		}
	}
	/// <summary>
    /// Chooses a new world based on current clima type value.
    /// </summary>
    /// <returns>The current terrain data.</returns>
    public TerrainMeshes GetCurrentTerrainData()
	{
		// Returns the first entry whose clima matches, or null; duplicates after the first are
		// ignored.
		return terrainsMeshes.Find( (TerrainMeshes tm) => {
			return tm.clima == currentClima;
		});
	}
#endregion
}
