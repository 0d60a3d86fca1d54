/*
 * Gives the player a timed invisibility. While it lasts, the collider is off, the skin uses
 * powerMaterial, any jump target is allowed and a special music clip plays. ExecuteKame drives the
 * local run: it starts CommonRoutine and waits the skin's powerDurationValue. It then waits until
 * the player stands still on a safe block, and OnFinishCommonRoutine restores the normal state.
 * FlickForFinish, started by CommonRoutine, blinks the materials near the end. Remote players
 * mirror both halves through ReceiveExecutePower and ReceiveFinishPower.
 */
using System.Collections;
using UnityEngine;

public class IlluminatiComponent : ControlledHabilitie
{
	public bool usingPower;
	public AudioClip clip;
	public AudioClip lastClip;
	public Material powerMaterial;
	public Material normalMaterial;
	public SkinnedMeshRenderer skinMesh;

	public override void OnInitCharacter ()
	{
		base.OnInitCharacter ();
		normalMaterial = MarketController.instance.GetItemByID (player.skinID).diffuseMaterial;
	}

	public override void ResetPower ()
	{
		HUDController.instance.illuminatiUI.SetActive (false);
		StopAllCoroutines ();
		base.ResetPower ();

	}

	/// <summary>
	/// While the player is invisible, every jump target is accepted; otherwise the base rule
	/// decides.
	/// </summary>
	public override bool CanJumpToBlock()
	{
		if (player.isInvisible)
		{
			return true;	
		}else{
			return base.CanJumpToBlock ();
		}
	}

	/// <summary>
	/// Only records the target block, without calling the base handler.
	/// </summary>
	public override void OnJumpToBlock (BlockInfo block)
	{
		lastTargetBlock = block;
	}

	public IEnumerator ExecuteKame ()
	{
		usingPower = true;
		player.canswipe = false;

		MusicManager.instance.PlayMusic (false);
		lastClip =  MusicManager.instance.GetComponent<AudioSource> ().clip;
		MusicManager.instance.PlayMusic ( clip);

		HUDController.instance.illuminatiUI.SetActive (true);

		if (VariablesGenerales.gameType == GameType.OnlineChallenge)
		{
			OnlineManager.instance.SendStartPowerBySocket ( lastTargetBlock);
		}

		yield return StartCoroutine ( "CommonRoutine");

		player.canswipe = true;

		yield return new WaitForSeconds (MarketController.instance.GetItemByID (player.skinID).powerDurationValue);

		// Holds the end, checking every frame, until the player is still on a block that is not
		// water, enemy or obstacle, so visibility and the collider come back only there.
		while (player.currentBlockInfo.type == TerrainBlockType.WATER || player.currentBlockInfo.type == TerrainBlockType.ENEMIE || player.currentBlockInfo.type == TerrainBlockType.OBSTACLE || player.mState == CrossyController.CrossyControllerState.Moving)
			yield return null;
		
		player.canswipe = false;

		if (VariablesGenerales.gameType == GameType.OnlineChallenge)
		{
			OnlineManager.instance.SendEndPowerBySocket ( player.currentBlockInfo);
		}

		yield return StartCoroutine ( "OnFinishCommonRoutine", player.currentBlockInfo);

		OnFinishedPower ();
		ResetPower ();
		if (GameController.instance.gState == GameController.GameState.Playing) {
			MusicManager.instance.PlayMusic ( true);
		}
	}

	public IEnumerator CommonRoutine ()
	{
		yield return new WaitForSeconds (0.1f);

		// Starts the blink 0.65 s before the timed end. With a duration of 5, it fires 4.35 s
		// after this point, and ExecuteKame's duration wait begins right after this routine
		// returns.
		StartCoroutine ("FlickForFinish", MarketController.instance.GetItemByID (player.skinID).powerDurationValue - 0.65f);

		player.isInvisible = true;

		skinMesh.material = powerMaterial;

		player.GetComponent<Collider> ().enabled = false;
		if (player.isInTrunk)
		{
			player.transform.parent = null;
			player.currentTrunk = null;
			player._groundState = CrossyControllerGroundState.None;

		}
	}

	public IEnumerator OnFinishCommonRoutine (BlockInfo finishBlock)
	{
		player.isInvisible = false;
		player.GetComponent<Collider> ().enabled = true;

		skinMesh.material = normalMaterial;

		StopCoroutine ("FlickForFinish");

		yield return new WaitForSeconds (0.1f);

		player.canswipe = true;
	
	}

	public override void ReceiveFinishPower (BlockInfo finishBlock)
	{
		StartCoroutine ("OnFinishCommonRoutine", finishBlock);
	}

	public override void ReceiveExecutePower ()
	{
		base.ReceiveExecutePower ();
		StartCoroutine ("CommonRoutine");
	}

	public IEnumerator FlickForFinish (float waitTime)
	{
		yield return new WaitForSeconds ( waitTime);

		float flickTime = 0.075f;
		// Blinks only while the player is attacking, moving, or on an unsafe block or hole; if
		// none of these holds when the wait ends, no blink happens. OnFinishCommonRoutine stops
		// it.
		while (attacking || player.currentBlockInfo.type == TerrainBlockType.WATER || player.currentBlockInfo.type == TerrainBlockType.ENEMIE || player.currentBlockInfo.type == TerrainBlockType.OBSTACLE || player.currentBlockInfo.mBlock.isHole || player.mState == CrossyController.CrossyControllerState.Moving)
		{
			MarketController.instance.SetMaterialToCharacter ( gameObject , powerMaterial , false);
			yield return new WaitForSeconds ( flickTime);
			MarketController.instance.SetMaterialToCharacter ( gameObject , normalMaterial , false);
			yield return new WaitForSeconds ( flickTime);
		}
	}
}
