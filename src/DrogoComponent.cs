/*
 * Runs a timed flying power in which a companion dragon object appears and both models play
 * take-off, hover and landing animations. ExecuteKame drives the local sequence: it locks input
 * and the collider, runs CommonRoutine for take-off, allows swiping for the skin's power duration,
 * waits until the player stands still on a block that is not water, enemy or obstacle, then runs
 * OnFinishCommonRoutine and ResetPower. ReceiveExecutePower and ReceiveFinishPower play only the
 * take-off and landing parts.
 */
using UnityEngine;
using System.Collections;

public class DrogoComponent : ControlledHabilitie {

    public AnimationCurve flyCurve;
    public GameObject drogo;
    public Animation drogoAnim;
    public SkinnedMeshRenderer dragonMesh;
    /// <summary>
    /// Jump curve the player had when take-off began; CommonRoutine saves it here before switching
    /// to flyCurve.
    /// </summary>
    AnimationCurve curCurve;
	
    public override void ResetPower ()
    {
		// Stopping every coroutine first keeps a running take-off, landing or ExecuteKame wait
		// from carrying on after the reset.
		StopAllCoroutines();
		base.ResetPower();
    }

	/// <summary>
	/// Returns both animation components to idle and hides the dragon; the short wait lets startFly
	/// play at normal speed for at least one frame before idle replaces it.
	/// </summary>
	public IEnumerator ResetAnimation(){
		GetComponent<Animation>() ["startFly"].speed = 1f;
		GetComponent<Animation>().Play("startFly");
		drogoAnim["startFly"].speed = 1f;
		drogoAnim.Play("startFly");
		yield return new WaitForSeconds(0.005f);
		GetComponent<Animation>().Play("idle");
		drogoAnim.Play("idle");
		drogo.SetActive(false);
	}
	
	public override void OnInitCharacter ()
	{
		// The dragon mesh uses the diffuse material of the market item for the player's current
		// skin ID.
		dragonMesh.material = MarketController.instance.GetItemByID (player.skinID).diffuseMaterial;
		base.OnInitCharacter ();
	}

    public IEnumerator ExecuteKame()
    {
        player.canswipe = false;
	player.GetComponent<Collider> ().enabled = false;
	HUDController.instance.ShowSideArrow (false);
	lastTargetBlock = player.currentBlockInfo;
        if (VariablesGenerales.gameType == GameType.OnlineChallenge) OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
            yield return StartCoroutine("CommonRoutine");

            player.canswipe = true;
            yield return new WaitForSeconds (MarketController.instance.GetItemByID(player.skinID).powerDurationValue);

            // Checked once per frame, so the flight never ends mid-move or over a water, enemy or
            // obstacle block.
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

    public IEnumerator OnFinishCommonRoutine(BlockInfo finishBlock)
    {
		player.flying = false;
		player.canswipe = false;

		GetComponent<Animation>().Stop("flyIdle");
		drogoAnim.Stop("idle");
		GetComponent<Animation>().Play("endFly");
		drogoAnim.Play("endFly");
		AudioManager.instance.PlayClip( "Effects","rasenganAttack" );

		// Waiting the endFly length lets the landing clip finish before ResetAnimation sends both
		// models back to idle.
		yield return new WaitForSeconds(GetComponent<Animation>()["endFly"].length);
		yield return StartCoroutine("ResetAnimation");
		
		player.jumpCurve = curCurve;
		player.canswipe = true;
		player.GetComponent<Collider> ().enabled = true;

		// This replaces the curCurve restore just above, so the player leaves the power with the
		// character's own jumpCurve from CharacterInformation.
		player.jumpCurve = player.currentCharacter.GetComponent<CharacterInformation> ().jumpCurve;
    }

    public IEnumerator CommonRoutine()
    {
		player.flying = true;
		player.canswipe = false;
		drogo.SetActive (true);
		player.GetComponent<Collider>().enabled = false;
		curCurve = player.jumpCurve;
		player.jumpCurve = flyCurve;
		
		HUDController.instance.ShowSideArrow(false);		
		
		GetComponent<Animation> ().Play ("startFly");
		drogoAnim.Play("startFly");
		AudioManager.instance.PlayClip( "Effects","rasenganAttack" );
		PoolItem pi = PoolManager.Spawn("miniExplosion");
		pi.trans.position = transform.position;
		
		yield return new WaitForSeconds(GetComponent<Animation>()["startFly"].length);
		GetComponent<Animation>().Play("flyIdle");
		drogoAnim.Play("idle");
    }

    public override bool CanJumpToBlock ()
    {
		// While flying, every target block is accepted; otherwise the base class decides.
		if (player.flying) return true;
        return base.CanJumpToBlock();
    }

    public override void OnJumpToBlock (BlockInfo block)
    {
    	lastTargetBlock = block;
    }

    public override void ReceiveFinishPower(BlockInfo finishBlock)
    {
                StartCoroutine("OnFinishCommonRoutine", finishBlock);
    }	
}
