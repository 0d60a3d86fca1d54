/*
 * Raises the player two units for a timed flight with startFly, idleFly and finishFly animations,
 * then lowers them back to the height they had at take-off. OnInitCharacter tints the items
 * renderers with the skin's material. ExecuteKame locks input and the collider, runs
 * CommonRoutine, allows swiping for the skin's power duration, and waits for a still spot that is
 * not water, enemy or obstacle. It then lands with OnFinishCommonRoutine, switches the collider
 * and swiping back on itself, and calls ResetPower. ReceiveExecutePower and ReceiveFinishPower
 * play only take-off and landing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PechComponent : ControlledHabilitie {
	
	public AnimationCurve flyCurve;
	/// <summary>
	/// Set in CommonRoutine at each take-off, so landing returns to that take-off's height rather
	/// than the height at init.
	/// </summary>
	private float lastBaseHeight;
	AnimationCurve curCurve;
        public List<MeshRenderer> items;

	public override void OnInitCharacter ()
	{
                // A null or empty list skips tinting.
                if (items != null && items.Count > 0)
                {
                    foreach (MeshRenderer renderer in items)
                    {
                        renderer.material = MarketController.instance.GetItemByID (player.skinID).diffuseMaterial;
                    }
                }
		base.OnInitCharacter();
	}
	
	public override void ResetPower() {
		StopAllCoroutines ();
		base.ResetPower();
	}
	
	public IEnumerator ExecuteKame() {
		player.canswipe = false;
		// Hacer skill
		player.GetComponent<Collider> ().enabled = false;
		HUDController.instance.ShowSideArrow(false);
		// The start message carries currentPowerBlockInfo; lastTargetBlock is not assigned before
		// this point in ExecuteKame.
		if(VariablesGenerales.gameType == GameType.OnlineChallenge) OnlineManager.instance.SendStartPowerBySocket(currentPowerBlockInfo) ;
		yield return StartCoroutine("CommonRoutine");
                player.canswipe = true;
		yield return new WaitForSeconds(MarketController.instance.GetItemByID(player.skinID).powerDurationValue);

		while(player.currentBlockInfo.type == TerrainBlockType.WATER || player.currentBlockInfo.type == TerrainBlockType.ENEMIE ||				
		      player.currentBlockInfo.type == TerrainBlockType.OBSTACLE || player.mState == CrossyController.CrossyControllerState.Moving){
			yield return null;
		}
		player.canswipe = false;
		if(VariablesGenerales.gameType == GameType.OnlineChallenge) OnlineManager.instance.SendEndPowerBySocket(player.currentBlockInfo);
                yield return StartCoroutine("OnFinishCommonRoutine", player.currentBlockInfo);

                // ResetPower here only stops coroutines and calls the base, so the collider and
                // swiping are switched back on explicitly.
                player.GetComponent<Collider>().enabled = true;
		player.canswipe = true;
                
		OnFinishedPower();
		ResetPower ();
	}
	
	public override void ReceiveExecutePower ()
	{
		base.ReceiveExecutePower ();
		StartCoroutine ("CommonRoutine");
	}

	public IEnumerator OnFinishCommonRoutine (BlockInfo finishBlock)
	{
                player.flying = false;

                GetComponent<Animation>().Stop("idleFly");
                GetComponent<Animation>().Play("finishFly");
		AudioManager.instance.PlayClip( "Effects","aterrizar" );	
		
		float lerpTime = GetComponent<Animation>()["finishFly"].length;
		Vector3 lerpPosition = Vector3.zero;
		Vector3 initPosition = player.transform.position;
		// Landing keeps x and z and lerps y down over the finishFly length. For example, going
		// from 2.5 to 0.5 with a 0.4 s clip, y is 1.5 at timer 0.2.
		Vector3 finalPosition = new Vector3(initPosition.x, lastBaseHeight, initPosition.z);
		
		float timer = 0f;
		while(timer/lerpTime < 1f){
			timer += Time.deltaTime;
			lerpPosition = Vector3.Lerp(initPosition, finalPosition, timer/lerpTime);
			player.transform.position = lerpPosition;
			yield return null;
		}
		
		player.baseHeight = lastBaseHeight;

		player.jumpCurve = player.currentCharacter.GetComponent<CharacterInformation> ().jumpCurve;
		
		
		GetComponent<Animation>().Stop("finishFly");
		yield return new WaitForSeconds(0.01f);
                GetComponent<Animation>().Play("idle");		
	}
	
	public IEnumerator CommonRoutine() {		
		player.flying = true;
		lastBaseHeight = player.baseHeight;
		curCurve = player.jumpCurve;
		player.jumpCurve = flyCurve;

		GetComponent<Animation>().Play("startFly");
		AudioManager.instance.PlayClip( "Effects","rasenganAttack" );	
		
		PoolItem pi = PoolManager.Spawn("miniExplosion");
              		pi.trans.position = transform.position;
		Vector3 initPosition = player.transform.position;
		// The target is two units above the take-off point, reached over the startFly length;
		// Vector3.Lerp clamps t at 1 on the last frame.
		Vector3 finalPosition = initPosition + Vector3.up * 2f;
		
		float timer = 0f;
		float lerpTime = GetComponent<Animation>()["startFly"].length;
		Vector3 lerpPosition = Vector3.zero;
		while(timer/lerpTime < 1f){
			timer += Time.deltaTime;
			lerpPosition = Vector3.Lerp(initPosition, finalPosition, timer/lerpTime);
			player.transform.position = lerpPosition;
			yield return null;
		}
		
		player.baseHeight = player.transform.position.y;
		GetComponent<Animation>().Play("idleFly");		
		
	}
	
	public override bool CanJumpToBlock ()
	{
		if (player.flying)
				return true;
		else {
			return base.CanJumpToBlock ();
		}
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
