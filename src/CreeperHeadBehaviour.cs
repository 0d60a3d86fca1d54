using UnityEngine;

/// <summary>
/// Holds no behaviour yet.
/// </summary>
public class CreeperHeadBehaviour : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	public void Initialize(){

	}
}
