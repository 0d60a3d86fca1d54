/*
 * Power that makes the player leap forward onto a target block. ExecuteKame disables swiping, the
 * side arrow and the collider, then calls GetAvailableBlockInForward. It sends lastTargetBlock in
 * online play and runs CommonRoutine, which remote copies also run. ResetPower restores swiping
 * and the collider.
 */
using System.Collections;
using UnityEngine;
using static CrossyDirectionController;

public class TigerComponent : ControlledHabilitie
{
	public AnimationCurve jumpCurve;

	public override void ResetPower ()
	{
		StopAllCoroutines ();
		player.canswipe = true;
		player.scaring = false;
		player.GetComponent<Collider> ().enabled = true;
		base.ResetPower ();
	}

	public IEnumerator ExecuteKame ()
	{
		player.sideArrowActive = false;
		player.canswipe = false;
		player.scaring = true;
		HUDController.instance.ShowSideArrow (false);
		player.GetComponent<Collider> ().enabled = false;

		GetAvailableBlockInForward ();

		if (VariablesGenerales.gameType == GameType.OnlineChallenge)
		{
			OnlineManager.instance.SendStartPowerBySocket ( lastTargetBlock);
		}

		yield return StartCoroutine ( "CommonRoutine");

		OnFinishedPower ();
		ResetPower ();
	}

	public IEnumerator CommonRoutine ()
	{
		// Turns to face up first, allowing 0.25 s for the turn.
		if (player.lastLookDirection != SwipeDirection.Up)
		{
			player.FaceNewDirection (SwipeDirection.Up);
			yield return new WaitForSeconds (0.25f);
		}


		Vector3 initPosition = player.transform.position;
		float timer = 0;


		GetComponent<Animation> ().Play ( "start_Attack");



		// The jump starts 0.1 s before start_Attack ends, so the two overlap.
		yield return new WaitForSeconds ( GetComponent<Animation> () [ "start_Attack"].length - 0.1f);

		float lerpTime = 0.5f;
		Vector3 lerpPosition;

		bool startJumpCompleted = false;

		// Over 0.5 s, x and z move linearly to the target while y is baseHeight plus jumpCurve at
		// the same fraction. After 20% of the jump, idle_Attack replaces the start animation.
		while ((timer / lerpTime) < 1)
		{
			timer += Time.deltaTime;
			lerpPosition = Vector3.Lerp ( initPosition , lastTargetBlock.playerPosition , timer / lerpTime);
			lerpPosition.y = player.baseHeight + jumpCurve.Evaluate ( timer / lerpTime );

			player.transform.position = lerpPosition;

			if (startJumpCompleted == false && ( timer / lerpTime > 0.2f)) {
				startJumpCompleted = true;
				GetComponent<Animation> ().Play ("idle_Attack");
			}

			yield return null;
		}

		GetComponent<Animation> ().Play ( "end_Attack");

		yield return new WaitForSeconds ( GetComponent<Animation> () [ "end_Attack"].length);

		//QUEDARSE CON LA ULTIMO FRAME
		GetComponent<Animation> () [ "start_Attack"].normalizedTime = 0f;
		// With speed 0, idle stays on one frame after it plays.
		GetComponent<Animation> () [ "idle"].speed = 0f;
		GetComponent<Animation> ().Play ("idle");
	}

	public override void ReceiveExecutePower ()
	{
		StartCoroutine ("CommonRoutine");
		base.ReceiveExecutePower ();
	}
}
