/*
 * Teleports the player to lastTargetBlock. The teletransporte clip plays forward at speed 1.3, the
 * player is moved, then the same clip plays backward from its end. ExecuteKame sets scaring and
 * locks swiping around this, and ResetPower undoes both.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StarkComponent : ControlledHabilitie {
	
	
	public override void ResetPower() {
		// CommonRoutine leaves the clip at speed -1.3, so it is set back to 1 here.
		GetComponent<Animation> () ["teletransporte"].speed = 1f;
		GetComponent<Animation> ().Play ("idle");

		player.scaring = false;
		player.canswipe = true;
		StopAllCoroutines ();
		base.ResetPower();
	}
	
	public IEnumerator ExecuteKame() {
		player.canswipe = false;
		player.scaring = true;
		// Hacer skill
		GetBlockForJump();
		if(VariablesGenerales.gameType == GameType.OnlineChallenge) OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);

                    yield return StartCoroutine("CommonRoutine"); 

		OnFinishedPower ();

		ResetPower ();
	}
	
	public override void ReceiveExecutePower ()
	{
		StartCoroutine ("CommonRoutine");
                base.ReceiveExecutePower ();
	}


	
	public IEnumerator CommonRoutine() {
		GetComponent<Animation> ()["teletransporte"].speed = 1.3f;
		AudioManager.instance.PlayClip ("Characters","scifi_teleport");
		GetComponent<Animation>().Play("teletransporte");
		player.canswipe = false;
		player.scaring = true;
		
		float length = GetComponent<Animation> ()["teletransporte"].length;
		
		// AnimationState.length is the unscaled clip length, so at speed 1.3 each wait outlasts
		// the clip; for example, a 1.0 s clip ends near 0.77 s while the wait lasts 1.0 s.
		yield return new WaitForSeconds(length);
		
		player.transform.position = lastTargetBlock.playerPosition;
		AudioManager.instance.PlayClip ("Characters","scifi_teleport_appear");
		GetComponent<Animation>()["teletransporte"].time = length;
		GetComponent<Animation> ()["teletransporte"].speed = -1.3f;
		GetComponent<Animation>().Play("teletransporte");
		
		yield return new WaitForSeconds(length);
	}	
}
