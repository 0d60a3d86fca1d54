/*
 * Swaps the player to another block behind a smoke effect: the particles start, the character's
 * skinned meshes vanish, a trunk effect appears at currentPowerBlockInfo and the player reappears
 * at lastTargetBlock. ExecuteKame picks the target with GetBlockForJump, sets scaring with the
 * collider off, runs CommonRoutine and then resets; ReceiveExecutePower plays only CommonRoutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KakashiComponent : ControlledHabilitie {
	
        /// <summary>
        /// Smoke systems; their emission is switched on only while CommonRoutine runs.
        /// </summary>
        public List<ParticleSystem> particles;
	private Vector3 pLocalPos;
	
	public override void ResetPower() {
		StopAllCoroutines ();
		player.canswipe = true;
		player.scaring = false;
		player.GetComponent<Collider>().enabled = true;
                base.ResetPower ();
	}
	
	
	public IEnumerator ExecuteKame () {	
		player.canswipe = false;
		player.scaring = true;
		player.GetComponent<Collider>().enabled = false;

		GetBlockForJump();
		if(VariablesGenerales.gameType == GameType.OnlineChallenge) OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
                yield return StartCoroutine("CommonRoutine");
		                
		OnFinishedPower ();
		ResetPower ();
	}
	
	/// <summary>
	/// The waits add up to 0.15 + 0.35 + 0.25 + 0.15 = 0.9 s before ExecuteKame ends the power.
	/// </summary>
	public IEnumerator CommonRoutine() {
                foreach (ParticleSystem _particle in particles)
                {
                    ParticleSystem.EmissionModule _em = _particle.emission;
                    _em.enabled = true;
                    _particle.Play();
                }
		AudioManager.instance.PlayClip ("Characters","smoke_bomb");

                yield return new WaitForSeconds (0.15f);

		foreach(SkinnedMeshRenderer smr in GetComponentsInChildren<SkinnedMeshRenderer>()){
			smr.enabled = false;
		}		

                yield return new WaitForSeconds (0.35f);

		PoolManager.Spawn ("effect_trunk", currentPowerBlockInfo.pos + Vector3.up);

		yield return new WaitForSeconds(0.25f);
		
		player.transform.position = lastTargetBlock.playerPosition;

		foreach(SkinnedMeshRenderer smr in GetComponentsInChildren<SkinnedMeshRenderer>()){
			smr.enabled = true;
		}

                foreach (ParticleSystem _particle in particles)
                {
                    ParticleSystem.EmissionModule _em = _particle.emission;
                    // Clearing as well as stopping removes smoke already in the air, and disabling
                    // emission keeps it off until the next use.
                    _particle.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                    _em.enabled = false;
                }

                yield return new WaitForSeconds(0.15f);

		foreach(SkinnedMeshRenderer smr in GetComponentsInChildren<SkinnedMeshRenderer>()){
			smr.enabled = true;
		}
	}
	
	public override void ReceiveExecutePower ()
	{
		StartCoroutine ("CommonRoutine");
                base.ReceiveExecutePower ();
	}
}
