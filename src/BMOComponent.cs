/*
 * Runs a ranged attack power: ExecuteKame locks swiping, picks the block ahead, pans the camera to
 * it, sends the target over the socket in online challenges, then awaits CommonRoutine before
 * finishing and resetting. CommonRoutine turns the character up if needed, plays the attack clip,
 * shoots the moveSpawn object to the target row and, once the clip ends, moves the player onto the
 * target block. ReceiveExecutePower runs only that routine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class BMOComponent : ControlledHabilitie {

    public Transform moveSpawn;
 
    public override void ResetPower()
	{
		player.scaring = false;
        player.canswipe = true;
        StopAllCoroutines();
		base.ResetPower();
	}

	public IEnumerator ExecuteKame()
	{
        player.canswipe = false;
        player.scaring = true;
        GetAvailableBlockInForward();

        // The camera delay of 0.5 s grows to 0.75 s when the character must first turn up,
        // matching the extra 0.25 s wait in CommonRoutine.
        float delay = 0.5f;
        if(player.lastLookDirection != CrossyDirectionController.SwipeDirection.Up)
        {
            delay += 0.25f;
        }
        CameraMovement.instance.EnableDieByCamera(false);
        CameraMovement.instance.StartCoroutine(CameraMovement.instance.MoveToFocus(lastTargetBlock.z, 1.5f, delay));

        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
        }

        yield return StartCoroutine("CommonRoutine");

        CameraMovement.instance.EnableDieByCamera(true);
        OnFinishedPower();
        ResetPower();
	}

    public override void ReceiveExecutePower()
    {
        StartCoroutine("CommonRoutine");

        base.ReceiveExecutePower();
    }

    public IEnumerator CommonRoutine()
    {
        if (player.lastLookDirection != CrossyDirectionController.SwipeDirection.Up)
        {
            player.FaceNewDirection(CrossyDirectionController.SwipeDirection.Up);
            yield return new WaitForSeconds(0.25f);
        }

        
        GetComponent<Animation>()["attack"].speed = 1;
		GetComponent<Animation>().Play("attack");

        
        yield return new WaitForSeconds(0.25f);
        moveSpawn.transform.DOMoveZ(lastTargetBlock.z, 0.1f, false);
		
		while (GetComponent<Animation>().IsPlaying("attack"))
		{
			yield return null;
		}

        // moveSpawn goes back to its local origin before the player is moved, ready for the next
        // use.
        moveSpawn.transform.localPosition = Vector3.zero;
        player.transform.position = lastTargetBlock.playerPosition;
		GetComponent<Animation>().Play("idle");
	}
}
