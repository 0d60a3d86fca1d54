/*
 * A power that drops the "iman" object, with its particles, onto the first free block ahead and
 * walks the player to it. ExecuteKame hides the side arrow, sets isPlacaje, locks swiping and
 * picks the target block, then reports it online and runs CommonRoutine. After that it calls
 * OnFinishedPower and ResetPower. CommonRoutine detaches the iman over the target, walks block by
 * block, and ResetAnimation stops the particles, hides the object and reparents it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlenderComponent : ControlledHabilitie
{
	public Transform iman;
	public GameObject particle;
	public Transform imanTarget;
	public IEnumerator ResetAnimation()
	{
		GetComponent<Animation> ().Play ("power");
		yield return new WaitForSeconds (0.01f);
		GetComponent<Animation> ().Play ("idle");
		// Emission is stopped first so particles already emitted can fade during the one-second
		// wait.
		ParticleSystem p = imanTarget.transform.GetComponentInChildren<ParticleSystem> ();
		ParticleSystem.EmissionModule m = p.emission;
		m.enabled = false;
		yield return new WaitForSeconds (1);
		imanTarget.gameObject.SetActive (false);
		// Reparenting lets the iman travel with the character until the next use.
		imanTarget.parent = transform;
	}
	public override void OnInitCharacter ()
	{
		// The iman takes the diffuse material of the market item for the player's skin.
		imanTarget.GetComponent<MeshRenderer> ().material = MarketController.instance.GetItemByID (player.skinID).diffuseMaterial;
		base.OnInitCharacter ();
		particle.SetActive (false);
	}
    public override void ResetPower ()
    {
        // Hides and reparents the iman directly, because StopAllCoroutines below can cut
        // ResetAnimation short.
        imanTarget.gameObject.SetActive (false);
		imanTarget.parent = transform;
        StopAllCoroutines ();
        player.canswipe = true;
        player.isPlacaje = false;
    }
    public IEnumerator ExecuteKame()
    {
        player.sideArrowActive = false;
        HUDController.instance.ShowSideArrow (false);
        player.isPlacaje = true;
        player.canswipe = false;
        // Sets lastTargetBlock and also player.currentBlockInfo. currentPowerBlockInfo still holds
        // the start block from OnStartPower, and the walk advances it.
        GetAvailableBlockInForward ();
        if (VariablesGenerales.gameType == GameType.OnlineChallenge) {
            OnlineManager.instance.SendStartPowerBySocket (lastTargetBlock);
        }
        yield return StartCoroutine ("CommonRoutine");
        OnFinishedPower ();
        ResetPower ();
    }

    public IEnumerator CommonRoutine()
    {
        if (player.lastLookDirection != CrossyDirectionController.SwipeDirection.Up) {
            player.FaceNewDirection (CrossyDirectionController.SwipeDirection.Up);
            // Gives the turn to face up a quarter second before the power animation.
            yield return new WaitForSeconds (0.25f);
        }
        GetComponent<Animation> ().Play ("power");
        imanTarget.parent = null;
        imanTarget.gameObject.SetActive (true);
        // The iman hovers half a unit above the target block's player position.
        imanTarget.transform.position = lastTargetBlock.playerPosition + Vector3.up * 0.5f;
        ParticleSystem p = imanTarget.transform.GetComponentInChildren<ParticleSystem> ();
        ParticleSystem.EmissionModule m = p.emission;
        m.enabled = true;
        yield return new WaitForSeconds (0.75f);
        GetComponent<Animation> ().Play ("andarPower");
        // WalkSomeDistance steps until currentPowerBlockInfo reaches lastTargetBlock.
        yield return StartCoroutine(WalkSomeDistance(lastTargetBlock,0.12f));
        GetComponent<Animation> ().Play ("idlePower");
        yield return StartCoroutine ("ResetAnimation");
    }



    public override void ReceiveExecutePower ()
    {
        StartCoroutine ("CommonRoutine");
        base.ReceiveExecutePower ();
    }

}
