/*
 * Turns the player into an eagle for a timed flight by hiding the mauiParts objects and showing
 * aguila, then reverses the swap when the flight ends. ExecuteKame locks input and the collider,
 * runs CommonRoutine, allows swiping for the skin's power duration, waits for a still spot that is
 * not water, enemy or obstacle, then runs OnFinishCommonRoutine and ResetPower. Position and
 * height are not changed here; only player.flying and the swapped jumpCurve change.
 */
using UnityEngine;
using System.Collections;

public class MauiComponent : ControlledHabilitie {

	public GameObject aguila;
	public GameObject[] mauiParts;
	public AnimationCurve flyCurve;

	public override void ResetPower ()
	{
		StopAllCoroutines ();
		player.flying = false;
		player.GetComponent<Collider> ().enabled = true;
		// Putting the character's jumpCurve back here covers the local path, where flyCurve would
		// otherwise stay in place after landing.
		player.jumpCurve = player.currentCharacter.GetComponent<CharacterInformation> ().jumpCurve;
		base.ResetPower ();
	}

	public IEnumerator ExecuteKame ()
	{
		player.canswipe = false;
		// Hacer skill
		player.GetComponent<Collider> ().enabled = false;
		HUDController.instance.ShowSideArrow (false);
		lastTargetBlock = player.currentBlockInfo;	
		if(VariablesGenerales.gameType == GameType.OnlineChallenge) OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);

                    yield return StartCoroutine("CommonRoutine"); 

		player.canswipe = true;
		yield return new WaitForSeconds(MarketController.instance.GetItemByID(player.skinID).powerDurationValue);

		while(player.currentBlockInfo.type == TerrainBlockType.WATER || player.currentBlockInfo.type == TerrainBlockType.ENEMIE ||
			player.currentBlockInfo.type == TerrainBlockType.OBSTACLE || player.mState == CrossyController.CrossyControllerState.Moving){
			yield return null;
		}

                player.canswipe = false;
                if (VariablesGenerales.gameType == GameType.OnlineChallenge) OnlineManager.instance.SendEndPowerBySocket(player.currentBlockInfo);
                yield return StartCoroutine("OnFinishCommonRoutine", player.currentBlockInfo);


		OnFinishedPower();
		ResetPower();	
	}

	public override void ReceiveExecutePower ()
	{
		base.ReceiveExecutePower ();
		StartCoroutine ("CommonRoutine");
	}

	public override void ReceiveFinishPower (BlockInfo finishBlock)
	{
		// Remote finishes skip ResetPower, so the jump curve is restored here before landing.
		player.jumpCurve = player.currentCharacter.GetComponent<CharacterInformation> ().jumpCurve;
                StartCoroutine("OnFinishCommonRoutine", finishBlock);
	}


	public IEnumerator OnFinishCommonRoutine (BlockInfo finishBlock)
	{
		player.flying = false;
		AudioManager.instance.PlayClip( "Characters","maui");
		foreach(GameObject go in mauiParts){
			go.SetActive(true);
		}

		PoolItem pi2 = PoolManager.Spawn("mauiEffect");
		pi2.trans.position = transform.position + Vector3.up*3;	
		// For these 0.1 s the effect plays with both forms visible, before the eagle is hidden.
		yield return new WaitForSeconds(0.1f);
		aguila.SetActive(false);
		GetComponent<Animation>().Play("idle");
		player.canswipe = true;
	
	}

	public IEnumerator CommonRoutine ()
	{
		player.flying = true;
		
		foreach(GameObject go in mauiParts){
			go.SetActive(false);
		}

		aguila.SetActive(true);

		AudioManager.instance.PlayClip( "Characters","maui" );
		PoolItem pi = PoolManager.Spawn("mauiEffect");
		pi.trans.position = transform.position + Vector3.up*3;
		
		player.jumpCurve = flyCurve;
		// Everything above happens in the same frame; the routine returns after one frame.
		yield return null;
	}

	public override bool CanJumpToBlock ()
	{
		if(player.flying) return true;
		else return base.CanJumpToBlock();
	}

	public override void OnJumpToBlock (BlockInfo block)
	{
		lastTargetBlock = block;
	}
}
