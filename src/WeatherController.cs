using UnityEngine;

/// <summary>
/// Please note, this component is deprecated and not active now. Used to toggle assets when user change from day axis to night axis. Has some mehods to update shaders too.
/// </summary>
public class WeatherController : MonoBehaviour {

    /// <summary>
    /// The types of the weather effects.
    /// </summary>
    public enum weatherTypes { day, night, both };
	/// <summary>
	/// The instance.
	/// </summary>
	public static WeatherController instance;

	/// <summary>
	/// The sidelight reference for this world.
	/// </summary>
	public Light sideLight;
	/// <summary>
	/// The frontside light reference for this object.
	/// </summary>
	public Light frontLight;

	/// <summary>
	/// The green details material.
	/// </summary>
	public Material detailsMaterialGreenMountain;
    /// <summary>
    /// The desert details material for this world.
    /// </summary>
    public Material detailsMaterialDesert;
	/// <summary>
	/// The snow details material for this world.
	/// </summary>
	public Material detailsMaterialSnowMountain;
    /// <summary>
    /// The material for a inferno world.
    /// </summary>
    public Material detailsMaterialInferno;
    /// <summary>
    /// The material for jurassic world.
    /// </summary>
    public Material detailsMaterialJurassic;
    /// <summary>
    /// The candy material for this object.
    /// </summary>
    public Material detailsMaterialCandy;
    /// <summary>
    /// The material of the futurist world.
    /// </summary>
    public Material detailsMaterialFuture;

	/// <summary>
	/// The day details shader.
	/// </summary>
	public Shader dayDetailsShader;
	/// <summary>
	/// Shader for night details.
	/// </summary>
	public Shader nightDetailsShader;
	/// <summary>
	/// The type of the weather. Day, night or both...
	/// </summary>
	public weatherTypes weatherType;
    
    /// <summary>
    /// Update this instance if is needed to update this component.
    /// </summary>
    public bool update;

	/// <summary>
	/// The last Awake wins as the static instance.
	/// </summary>
	void Awake(){
		instance = this;
	}
}
