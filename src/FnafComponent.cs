/*
 * Runs a character power that sinks the player, shows an effect and then places them on a target
 * block. The local player starts it through ExecuteKame, which freezes the camera and, in online
 * play, sends the target before running CommonRoutine. A remote copy runs only CommonRoutine,
 * through ReceiveExecutePower.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FnafComponent : ControlledHabilitie
{
	public string effectName;

	public override void ResetPower ()
	{
		GetComponent<Animation> ().Play ( "idle");
		player.canswipe = true;
		player.scaring = false;
		StopAllCoroutines ();
		base.ResetPower ();
	}

	public IEnumerator ExecuteKame ()
	{
		player.canswipe = false;
		player.scaring = true;

		GetBlockForJump ();

		CameraMovement.instance.stop = true;

		if (VariablesGenerales.gameType == GameType.OnlineChallenge)
		{
			OnlineManager.instance.SendStartPowerBySocket ( lastTargetBlock);
		}

		yield return StartCoroutine ( "CommonRoutine");

		OnFinishedPower ();
		ResetPower ();
	}

	public override void ReceiveExecutePower ()
	{
		StartCoroutine ("CommonRoutine");
		base.ReceiveExecutePower ();
	}

	public IEnumerator CommonRoutine ()
	{
		AudioManager.instance.PlayClip ("Characters", "start_magic_attack");

		PoolManager.Spawn ( effectName, player.transform.position + Vector3.up);


		player.transform.position -= Vector3.up * 2;

		yield return new WaitForSeconds (1f);

		// ExecuteKame is what sets stop, and only the local player's run clears it here.
		if (PlayersManager.instance.player == player)
			CameraMovement.instance.stop = false;

		player.transform.position = lastTargetBlock.playerPosition;
		player.currentBlockInfo = lastTargetBlock;

		yield return new WaitForSeconds (0.65f);
	}
}
