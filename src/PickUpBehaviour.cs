/*
 * Reports this pick-up to PickUpsManager when a collider tagged Player enters its trigger.
 */
using UnityEngine;

public class PickUpBehaviour : MonoBehaviour {

	public PickUpType type;

	void OnTriggerEnter(Collider col){
		if (col.tag == "Player") {
			PickUpsManager.instance.OnTakePickUp (this);
		}
	}
}
