/*
 * Publishes a changeClima flag through a static instance set in Awake.
 */
using UnityEngine;

public class ClimaController : MonoBehaviour {

    public bool changeClima = true;

    public static ClimaController instance;

	void Awake ()
    {
        instance = this;
	}
	
}
