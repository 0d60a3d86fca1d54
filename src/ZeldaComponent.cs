/*
 * Moves the player to lastTargetBlock after a short attack animation. It sets both the transform
 * position and player.currentBlockInfo, with 0.5 s before the move and 0.65 s after it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ZeldaComponent : ControlledHabilitie {
	
	
	public override void ResetPower() {
		GetComponent<Animation> ().Play ("idle");
		player.canswipe = true;
		player.scaring = false;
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
		GetComponent<Animation>().Play("attack");
		AudioManager.instance.PlayClip ("Characters","start_magic_attack");
		yield return new WaitForSeconds(0.5f);
		AudioManager.instance.PlayClip ("Characters","fly_start_swoosh");
		player.transform.position = lastTargetBlock.playerPosition;		
		// Updating currentBlockInfo as well as the position keeps the controller's block in step
		// with where the player now stands.
		player.currentBlockInfo = lastTargetBlock;
		yield return new WaitForSeconds(0.65f);
	}
}
