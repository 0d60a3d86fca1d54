/*
 * Lifts the player two units for a timed flight and later lowers them back, optionally adding a
 * pooled burst (superman) and a particle effect (hasEffect). ExecuteKame runs the local sequence:
 * it locks input and the collider, calls CommonRoutine to take off, allows swiping for the skin's
 * power duration, waits for a still landing spot that is not water, enemy or obstacle, then calls
 * OnFinishCommonRoutine and ResetPower. The landing height comes from lastBaseHeight, which is
 * captured once in OnInitCharacter, while CommonRoutine moves player.baseHeight up to the flight
 * height.
 */
using UnityEngine;
using System.Collections;

public class FlyComponent : ControlledHabilitie {
	
	public AnimationCurve flyCurve;
	public bool superman;
	public bool hasEffect;
	public GameObject effect;
	/// <summary>
	/// player.baseHeight as it was at character init; it is the landing target in
	/// OnFinishCommonRoutine.
	/// </summary>
	private float lastBaseHeight;
	AnimationCurve curCurve;
	
	public override void OnInitCharacter ()
	{
		lastBaseHeight = player.baseHeight;
		if(hasEffect){
			effect.GetComponent<ParticleSystem>().Stop();
			effect.SetActive (false);
		}
		base.OnInitCharacter();
	}
	
	public override void ResetPower() {
		// ExecuteKame turns the collider off and nothing else in this class turns it back on, so
		// this restores it even when the power is cut short.
		player.GetComponent<Collider> ().enabled = true;
		StopAllCoroutines ();
		base.ResetPower();
	}
	
	public IEnumerator ExecuteKame() {
		player.canswipe = false;
		// Hacer skill
		player.GetComponent<Collider> ().enabled = false;
		HUDController.instance.ShowSideArrow(false);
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
		if(VariablesGenerales.gameType == GameType.OnlineChallenge) OnlineManager.instance.SendEndPowerBySocket(player.currentBlockInfo);
                yield return StartCoroutine("OnFinishCommonRoutine", player.currentBlockInfo);
               

		OnFinishedPower ();
		ResetPower ();
	}
	
	public override void ReceiveExecutePower ()
	{
        base.ReceiveExecutePower ();
		StartCoroutine ("CommonRoutine");
	}
	
	public IEnumerator OnFinishCommonRoutine(BlockInfo finishBlock) {
		player.flying = false;		
		GetComponent<Animation> ().Stop ("flyIdle");
		GetComponent<Animation>().Play("flyAnimation");
		// Starting at the clip's end with speed -1 plays the take-off animation backwards as the
		// landing.
		GetComponent<Animation>()["flyAnimation"].normalizedTime = 1f;
		GetComponent<Animation>()["flyAnimation"].speed = -1f;
		AudioManager.instance.PlayClip( "Effects","aterrizar" );	
		float lerpTime = GetComponent<Animation>()["flyAnimation"].length;
		Vector3 lerpPosition = Vector3.zero;
		Vector3 initPosition = player.transform.position;
		// Only the height changes; x and z stay where the flight left the player.
		Vector3 finalPosition = new Vector3(initPosition.x, lastBaseHeight, initPosition.z);
		
		float timer = 0f;
		// t = timer/lerpTime grows each frame. For example, a 0.5 s clip at 0.02 s frames takes 25
		// frames, and Vector3.Lerp clamps the last step at t = 1. If lerpTime is 0, 0/0 is NaN,
		// the test fails and the position is left unchanged.
		while(timer/lerpTime < 1f){
			timer += Time.deltaTime;
			lerpPosition = Vector3.Lerp(initPosition, finalPosition, timer/lerpTime);
			player.transform.position = lerpPosition;
			yield return null;
		}
		
		player.jumpCurve = curCurve;
		player.baseHeight = lastBaseHeight;

		// This replaces the curCurve restore above, so the character's own jumpCurve is what
		// remains.
		player.jumpCurve = player.currentCharacter.GetComponent<CharacterInformation> ().jumpCurve;
		
		if(hasEffect){
			effect.GetComponent<ParticleSystem>().Stop();
			effect.SetActive (false);
		}

		GetComponent<Animation>().Stop("flyAnimation");
		yield return new WaitForSeconds(0.01f);
		GetComponent<Animation>().Play("idle");
		player.canswipe = true;
	}
	
	public IEnumerator CommonRoutine() {
		player.flying = true;
		curCurve = player.jumpCurve;
		player.jumpCurve = flyCurve;
		GetComponent<Animation>()["flyAnimation"].speed = 1f;

		GetComponent<Animation>().Play("flyAnimation");
		AudioManager.instance.PlayClip( "Effects","rasenganAttack" );

		if(superman){
			PoolItem pi = PoolManager.Spawn("miniExplosion");
			pi.trans.position = transform.position;
		}
		if(hasEffect){
			effect.SetActive (true);
			effect.GetComponent<ParticleSystem>().Play();
		}

		float lerpTime = GetComponent<Animation>()["flyAnimation"].length;	
		Vector3 lerpPosition = Vector3.zero;
		Vector3 initPosition = player.transform.position;
		// The target is two units straight above the take-off point, reached over the flyAnimation
		// length with the same frame loop as the landing.
		Vector3 finalPosition = initPosition + Vector3.up * 2f;

		float timer = 0f;
		while(timer/lerpTime < 1f){
			timer += Time.deltaTime;
			lerpPosition = Vector3.Lerp(initPosition, finalPosition, timer/lerpTime);
			player.transform.position = lerpPosition;
			yield return null;
		}

		// The raised height becomes the player's base height for the flight; landing puts
		// lastBaseHeight back.
		player.baseHeight = player.transform.position.y;
		GetComponent<Animation>().Play("flyIdle");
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
