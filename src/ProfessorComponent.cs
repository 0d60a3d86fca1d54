/*
 * Gives a character a flying power with particles. Locally, ExecuteKame turns off swiping and the
 * collider, runs CommonRoutine to switch emission on and lift the player two units over the
 * start_fly clip, waits out the skin's power duration and a safe, still block, then lands through
 * OnFinishCommonRoutine. In online challenges it sends start and end messages, and
 * ReceiveExecutePower and ReceiveFinishPower start the same take-off and landing without the
 * timing. lastBaseHeight carries the ground height from take-off to landing. It is also seeded at
 * character start.
 */
using UnityEngine;
using System.Collections;

public class ProfessorComponent : ControlledHabilitie
{
	public ParticleSystem particle1;

	public ParticleSystem particle2;

	public AnimationCurve flyCurve;

	private float lastBaseHeight;

	private AnimationCurve curCurve;

	public override void OnInitCharacter()
	{
		// Seeds the saved height at character start, so a ResetPower before any take-off still
		// restores a real value.
		lastBaseHeight = player.baseHeight;
		EnableParticles(false);
		base.OnInitCharacter();
	}

	public override void ResetPower()
	{
		player.GetComponent<Collider>().enabled = true;
		// Halts any take-off, flight wait or landing still running, so none can move the player
		// after the reset.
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
			// Sends lastTargetBlock, which was just set to the current block.
			OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
		}
		yield return StartCoroutine("CommonRoutine");
		player.canswipe = true;
		// The flight length comes from the market item of the current skin, in seconds.
		yield return new WaitForSeconds(MarketController.instance.GetItemByID(player.skinID).powerDurationValue);
		// Polls each frame so the landing never starts over water, an enemy or an obstacle block,
		// or mid-move.
		while (player.currentBlockInfo.type == TerrainBlockType.WATER || player.currentBlockInfo.type == TerrainBlockType.ENEMIE || player.currentBlockInfo.type == TerrainBlockType.OBSTACLE || player.mState == CrossyController.CrossyControllerState.Moving)
		{
			yield return null;
		}
		player.canswipe = false;
		if (VariablesGenerales.gameType == GameType.OnlineChallenge)
		{
			OnlineManager.instance.SendEndPowerBySocket(player.currentBlockInfo);
		}
		// The landing routine receives the final block but does not read it.
		yield return StartCoroutine("OnFinishCommonRoutine", player.currentBlockInfo);
		OnFinishedPower();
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
		GetComponent<Animation>().Play("end_fly");
		AudioManager.instance.PlayClip("Effects", "aterrizar");
		// The descent lasts as long as the end_fly clip; Vector3.Lerp clamps t, so the last frame
		// lands exactly on finalPosition.
		float lerpTime = GetComponent<Animation>()["end_fly"].length;
		Vector3 lerpPosition = Vector3.zero;
		Vector3 initPosition = player.transform.position;
		// Only y returns to the saved height; x and z stay where the flight ended.
		Vector3 finalPosition = new Vector3(initPosition.x, lastBaseHeight, initPosition.z);
		float timer = 0f;
		// Emission stops as soon as the descent begins, not after it ends.
		EnableParticles(false);
		while (timer / lerpTime < 1f)
		{
			timer += Time.deltaTime;
			lerpPosition = Vector3.Lerp(initPosition, finalPosition, timer / lerpTime);
			player.transform.position = lerpPosition;
			yield return null;
		}
		player.jumpCurve = curCurve;
		player.baseHeight = lastBaseHeight;
		// The character's own jump curve is the one left in place after landing.
		player.jumpCurve = player.currentCharacter.GetComponent<CharacterInformation>().jumpCurve;
		GetComponent<Animation>().Stop("end_fly");
		yield return new WaitForSeconds(0.01f);
		GetComponent<Animation>().Play("idle");
		player.canswipe = true;
	}

	public IEnumerator CommonRoutine()
	{
		EnableParticles(true);
		player.flying = true;
		// Unlike PetryComponent, this take-off does not touch canswipe or the collider;
		// ExecuteKame does that for the local player. The height before take-off is kept for the
		// landing.
		lastBaseHeight = player.baseHeight;
		curCurve = player.jumpCurve;
		player.jumpCurve = flyCurve;
		GetComponent<Animation>().Play("start_fly");
		AudioManager.instance.PlayClip("Effects", "rasenganAttack");
		float lerpTime = GetComponent<Animation>()["start_fly"].length;
		Vector3 lerpPosition = Vector3.zero;
		Vector3 initPosition = player.transform.position;
		// Rises 2 world units; for example, from y = 0.5 to y = 2.5.
		Vector3 finalPosition = initPosition + Vector3.up * 2f;
		float timer = 0f;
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
		lastTargetBlock = block;
	}

	public override void ReceiveFinishPower(BlockInfo finishBlock)
	{
		StartCoroutine("OnFinishCommonRoutine", finishBlock);
	}

	public void EnableParticles(bool enable)
	{
		// EmissionModule is a struct bound to its particle system, so setting enabled on these
		// local copies changes both systems.
		ParticleSystem.EmissionModule emission = particle1.emission;
		ParticleSystem.EmissionModule emission2 = particle2.emission;
		if (!enable)
		{
			emission.enabled = false;
			emission2.enabled = false;
		}
		else
		{
			emission.enabled = true;
			emission2.enabled = true;
		}
	}
}
