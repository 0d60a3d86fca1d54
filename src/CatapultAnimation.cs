/*
 * Forwards an OnFinish call to the CatapultController on its parent.
 */
using UnityEngine;

public class CatapultAnimation : MonoBehaviour {

	public void OnFinish () {
		transform.parent.GetComponent<CatapultController> ().OnFinish ();
	}
}
