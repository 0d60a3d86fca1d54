/*
 * Starts the default animation clip at a random normalized time, if an Animation exists.
 */
using UnityEngine;

public class CrowdViewerBehaviour : MonoBehaviour {

	public void Init(){
		if (GetComponent<Animation> ()) {
			GetComponent<Animation> () [GetComponent<Animation> ().clip.name].normalizedTime = UnityEngine.Random.value;
		}
	}
}
