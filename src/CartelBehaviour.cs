/*
 * Drives an alert animation by scrubbing it from an external time value instead of letting it
 * play. OnEnable freezes the "alert" clip at frame zero and makes its length the full duration;
 * UpdateAnimation then maps a time to a clip position and switches between Idle and Alert.
 */
using UnityEngine;

public class CartelBehaviour : MonoBehaviour {
	public float animTime;

	public SemaphoreState state;

	private Animation anim;

	private AnimationState alert;

	public float alertDuration = 2f;

	private void OnEnable() {
		state    = SemaphoreState.Idle;
		anim     = gameObject.transform.Find ("Animation").GetComponent<Animation> ();
		alert    = anim["alert"];
		// Speed zero stops the clip from advancing, so only normalizedTime moves it; for example,
		// with a 2 s clip, t = 1 gives a position of 0.5.
		alert.speed = 0;
		alert.normalizedTime = 0;
		animTime = alert.length;
		alertDuration = animTime;
	}

	public void UpdateAnimation(float t){
		float st;
		st = t / alertDuration;
		// The first positive t after Idle plays the sound and starts the clip once. A zero or
		// negative t rewinds to frame zero.
		if (st > 0) {
			if(state == SemaphoreState.Idle){	
				gameObject.transform.Find ("Audio").GetComponent<AudioSource> ().Play ();
				state = SemaphoreState.Alert;
				anim.Play (alert.name);
			}
			alert.normalizedTime = st;
		} else {
			if(state == SemaphoreState.Alert){
				state = SemaphoreState.Idle;
				alert.normalizedTime = 0;
			}
		}
	}
}
