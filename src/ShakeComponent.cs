/*
 * Makes its object shake on a loop while it is enabled, if vibrate was set when it was enabled.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class ShakeComponent : MonoBehaviour {
	public bool                    vibrate;

	void OnEnable () {
		if(vibrate)
			StartCoroutine("VibrateRoutine");
	}

	void OnDisable(){
		// Stopping the coroutine ends the loop, but a shake that is already running plays out.
		StopCoroutine ("VibrateRoutine");
	}

	public IEnumerator VibrateRoutine () {
		while(true)
		{
			// Each shake lasts 1 s and fades out, followed by a 0.5 s rest before the next one
			// starts 1.5 s later.
			transform.DOShakePosition (1f, 7f, 40, 90, false, true);
			yield return new WaitForSeconds(1.5f);
		}
	}
}
