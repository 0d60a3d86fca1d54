/*
 * Moves the player forward along z to a block chosen by GetAvailableBlockInForward. The character
 * turns to face down if needed, plays an attack with an electric flash attached, then turns up and
 * walks to lastTargetBlock. ExecuteKame also sends the camera ahead and snaps the player onto the
 * block at the end; ReceiveExecutePower plays only CommonRoutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LostGuyComponent : ControlledHabilitie {
	
	private PoolItem currentEffect;
	
	public override void ResetPower() {

		player.canswipe = true;
		player.scaring = false;
		StopAllCoroutines ();
		base.ResetPower();
	}


	public IEnumerator ExecuteKame() {

		player.sideArrowActive = false;
		HUDController.instance.ShowSideArrow (false);
		player.canswipe = false;
		GetAvailableBlockInForward(player.currentBlockInfo, 0);

		int distance = lastTargetBlock.z - currentPowerBlockInfo.z;
		float delay = GetComponent<Animation>() ["attack"].length;
		
		// Matches the 0.25 s turn wait in CommonRoutine, so the camera timing covers the turn.
		if (player.lastLookDirection != CrossyDirectionController.SwipeDirection.Down) {
			delay += 0.25f;
		}

		// For example, a z gap of 5 and a 1.0 s attack while not facing down give 0.05 and 1.25 +
		// 0.03 = 1.28 for the last two arguments.
		CameraMovement.instance.StartCoroutine (CameraMovement.instance.MoveToFocus (lastTargetBlock.z -2, 0.01f * distance, delay + 0.03f));

		if(VariablesGenerales.gameType == GameType.OnlineChallenge) OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
		yield return StartCoroutine ("CommonRoutine");
		player.transform.position = player.currentBlockInfo.pos + Vector3.up * 0.5f;
		OnFinishedPower ();
		ResetPower ();
	}
	
	
	public IEnumerator CommonRoutine() {		
		player.GetComponent<Collider> ().enabled = false;
		if (player.lastLookDirection != CrossyDirectionController.SwipeDirection.Down) {
			player.FaceNewDirection(CrossyDirectionController.SwipeDirection.Down);
			yield return new WaitForSeconds(0.25f);
		}

		GetComponent<Animation> () ["attack"].speed = 1f;
		GetComponent<Animation> ().Play ("attack");
		
		PoolItem piE = PoolManager.Spawn ("electricFlash");
		piE.trans.position = transform.position;
		// Parenting keeps the flash on the player during the attack; it is unparented before
		// Recycle so the pooled item is not left attached.
		piE.trans.parent = transform;
		currentEffect = piE;

		yield return new WaitForSeconds (GetComponent<Animation> ()["attack"].length);
		
		// Speed 0 at normalized time 0 leaves the attack state rewound before idle plays.
		GetComponent<Animation> () ["attack"].speed = 0f;
		GetComponent<Animation> () ["attack"].normalizedTime = 0;
		GetComponent<Animation> ().Stop ();
		GetComponent<Animation> ().Play ("idle");

		player.FaceNewDirection (CrossyDirectionController.SwipeDirection.Up);

		yield return StartCoroutine (WalkSomeDistance (lastTargetBlock, 0.01f));		
		player.GetComponent<Collider> ().enabled = true;

		if (currentEffect != null) {
			currentEffect.trans.parent = null;
			currentEffect.Recycle();
		}
		currentEffect = null;
	}
	
	public override void ReceiveExecutePower ()
	{
		StartCoroutine ("CommonRoutine");
		base.ReceiveExecutePower ();
	}

	/// <summary>
	/// Empty override: nothing runs here before a move to a new block.
	/// </summary>
	public override void BeforeMoveToNewBlock (BlockInfo newBlock)
	{
		
	}

}
