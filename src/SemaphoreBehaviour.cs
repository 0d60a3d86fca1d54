/*
 * Scrubs a semaphore's red animation by hand. OnEnable freezes both clips and sizes the alert
 * window from the red clip, and each UpdateAnimation call either sets the red clip's frame or
 * drops back to idle.
 */
using UnityEngine;

public class SemaphoreBehaviour : MonoBehaviour {

	float                                             animTime;
	public float                                      alertDuration = 2f;  // segundos transcurridos con alerta antes de pasarse a rojo. Esto es el pre-rojo

	public SemaphoreState                             state;

	Animation                  anim;
	AnimationState             idle;
	AnimationState             alert;

	#region Animate
	void OnEnable(){
		state = SemaphoreState.Idle;
		anim = GetComponent<Animation>();
		idle = anim["idle"];
		alert = anim["red"];

		// At zero speed the clips don't play by themselves, and only the normalizedTime set in
		// UpdateAnimation moves them.
		alert.speed = idle.speed = alert.normalizedTime = idle.normalizedTime = 0f;

		animTime =alert.length;
		// This replaces the inspector value with three lengths of the red clip.
		alertDuration =animTime * 3f;
	}

	public void UpdateAnimation(float t){
		// Example: with a 0.5 s red clip, alertDuration is 1.5. A t of 0.75 gives max 0.5 and
		// alertTime 1.5, so the clip sits at its midpoint, and any t of 1.5 or more returns to
		// idle.
		float max = 1f - t / alertDuration;
		float alertTime = max * 3f;

		if(max > 0){
			if (state == SemaphoreState.Idle){
				transform.Find ("Audio").GetComponent<AudioSource> ().Play ();
				state = SemaphoreState.Alert;
				anim.Play(alert.name);
			}

			alert.normalizedTime = Mathf.Repeat (alertTime,1);
		}else if(state == SemaphoreState.Alert){
			state = SemaphoreState.Idle;
			idle.normalizedTime = 0;
			anim.Play(idle.name);
		}
	}
	#endregion
}
