/*
 * Component whose Start and Update bodies are empty.
 */
using UnityEngine;

public class GameOfferBanner : MonoBehaviour {

	void Start () {
	}
	
	void Update () {
	}
}
