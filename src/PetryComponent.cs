/*
 * Gives a character a flying power. Locally, ExecuteKame turns off swiping and the collider and
 * runs CommonRoutine to lift the player two units over the length of the startFly clip. It then
 * lets them move for the skin's power duration and waits until they stand still on a block that is
 * not water, enemy or obstacle. OnFinishCommonRoutine then lowers them back to the height saved at
 * take-off. In online challenges it sends start and end messages, and ReceiveExecutePower and
 * ReceiveFinishPower start the same take-off and landing without the timing. lastBaseHeight
 * carries the ground height from take-off to landing.
 */
using UnityEngine;
using System.Collections;

public class PetryComponent : ControlledHabilitie
{
	public AnimationCurve flyCurve;

	private float lastBaseHeight;

	private AnimationCurve curCurve;

	public override void ResetPower()
	{
		player.GetComponent<Collider>().enabled = true;
		// Halts any take-off, flight wait or landing still running, so none of them can move the
		// player after the reset.
		StopAllCoroutines();
		// A flight cut short, before the landing has put them back, gives back the flag, base
		// height and jump curve that take-off changed.
		if (player.jumpCurve == flyCurve)
		{
			player.flying = false;
			player.baseHeight = lastBaseHeight;
			player.jumpCurve = player.currentCharacter.GetComponent<CharacterInformation>().jumpCurve;
		}
		base.ResetPower();
	}

	public IEnumerator ExecuteKame()
	{
		player.canswipe = false;
		player.GetComponent<Collider>().enabled = false;
		HUDController.instance.ShowSideArrow(false);
		lastTargetBlock = player.currentBlockInfo;
		if (VariablesGenerales.gameType == GameType.OnlineChallenge)
		{
			OnlineManager.instance.SendStartPowerBySocket(currentPowerBlockInfo);
		}
		// Swiping comes back only once take-off has finished and the player is at flying height.
		yield return StartCoroutine("CommonRoutine");
		player.canswipe = true;
		// The flight length comes from the market item of the current skin, in seconds.
		yield return new WaitForSeconds(MarketController.instance.GetItemByID(player.skinID).powerDurationValue);
		// Polls each frame so the landing never starts over water, an enemy or an obstacle block,
		// or while a move is in progress.
		while (player.currentBlockInfo.type == TerrainBlockType.WATER || player.currentBlockInfo.type == TerrainBlockType.ENEMIE || player.currentBlockInfo.type == TerrainBlockType.OBSTACLE || player.mState == CrossyController.CrossyControllerState.Moving)
		{
			yield return null;
		}
		player.canswipe = false;
		if (VariablesGenerales.gameType == GameType.OnlineChallenge)
		{
			OnlineManager.instance.SendEndPowerBySocket(player.currentBlockInfo);
		}
		// The block the player ends on is passed in, though the landing routine does not read it.
		yield return StartCoroutine("OnFinishCommonRoutine", player.currentBlockInfo);
		OnFinishedPower();
		// After landing the character's own jump curve is back, so the flight branch in ResetPower
		// is skipped unless flyCurve is that same curve; the collider is switched on again here.
		ResetPower();
	}

	public override void ReceiveExecutePower()
	{
		base.ReceiveExecutePower();
		StartCoroutine("CommonRoutine");
	}

	public IEnumerator OnFinishCommonRoutine(BlockInfo finishBlock)
	{
		player.flying = false;
		GetComponent<Animation>().Stop("fly");
		GetComponent<Animation>().Play("endFly");
		AudioManager.instance.PlayClip("Effects", "aterrizar");
		// The landing lasts exactly as long as the endFly clip. For a 0.5 s clip at 60 fps, that
		// is about 30 frames.
		float lerpTime = GetComponent<Animation>()["endFly"].length;
		Vector3 lerpPosition = Vector3.zero;
		Vector3 initPosition = player.transform.position;
		// Only y changes, so x and z stay where the flight ended.
		Vector3 finalPosition = new Vector3(initPosition.x, lastBaseHeight, initPosition.z);
		float timer = 0f;
		while (timer / lerpTime < 1f)
		{
			timer += Time.deltaTime;
			// Vector3.Lerp clamps t to 1, so the overshoot on the last frame still lands exactly
			// on finalPosition.
			lerpPosition = Vector3.Lerp(initPosition, finalPosition, timer / lerpTime);
			player.transform.position = lerpPosition;
			yield return null;
		}
		player.baseHeight = lastBaseHeight;
		player.jumpCurve = player.currentCharacter.GetComponent<CharacterInformation>().jumpCurve;
		GetComponent<Animation>().Stop("endFly");
		yield return new WaitForSeconds(0.01f);
		GetComponent<Animation>().Play("idle");
		player.canswipe = true;
	}

	public IEnumerator CommonRoutine()
	{
		player.flying = true;
		player.canswipe = false;
		// Saves the ground height before the lift, so that both the landing and ResetPower can
		// return to it.
		lastBaseHeight = player.baseHeight;
		player.GetComponent<Collider>().enabled = false;
		curCurve = player.jumpCurve;
		player.jumpCurve = flyCurve;
		GetComponent<Animation>().Play("startFly");
		AudioManager.instance.PlayClip("Effects", "rasenganAttack");
		PoolItem pi = PoolManager.Spawn("miniExplosion");
		pi.trans.position = transform.position;
		Vector3 initPosition = player.transform.position;
		// Rises 2 world units; for example, from y = 0.5 to y = 2.5.
		Vector3 finalPosition = initPosition + Vector3.up * 2f;
		float timer = 0f;
		float lerpTime = GetComponent<Animation>()["startFly"].length;
		Vector3 lerpPosition = Vector3.zero;
		while (timer / lerpTime < 1f)
		{
			timer += Time.deltaTime;
			lerpPosition = Vector3.Lerp(initPosition, finalPosition, timer / lerpTime);
			player.transform.position = lerpPosition;
			yield return null;
		}
		// Records the reached height as the player's base height for the rest of the flight.
		player.baseHeight = player.transform.position.y;
		GetComponent<Animation>().Play("fly");
		player.canswipe = true;
	}

	public override bool CanJumpToBlock()
	{
		// While flying, any block is allowed as a jump target; otherwise the base rule decides.
		if (player.flying)
		{
			return true;
		}
		return base.CanJumpToBlock();
	}

	public override void OnJumpToBlock(BlockInfo block)
	{
		// Only records the target; the base OnJumpToBlock is not called.
		lastTargetBlock = block;
	}

	public override void ReceiveFinishPower(BlockInfo finishBlock)
	{
		StartCoroutine("OnFinishCommonRoutine", finishBlock);
	}
}
