/*
 * Runs a teleport power whose CommonRoutine is a fixed timeline: it lifts the character, breaks
 * the block it started on at 0.25 s, plays a sound at 0.4 s, moves the player and its
 * currentBlockInfo to the target at 1.9 s, plays a second sound at 2.2 s, starts the end clip at
 * 2.9 s and lowers it at 3.9 s. ExecuteKame adds the swipe lock, online notification and camera
 * move around it, then finishes and resets. ReceiveExecutePower runs only the timeline.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HomyComponent : ControlledHabilitie {
	
    
    public override void ResetPower()
    {
        player.canswipe = true;
        player.scaring = false;
        CameraMovement.instance.slowFollow = false;

        StopAllCoroutines();

        base.ResetPower();


    }

    public IEnumerator ExecuteKame()
    {

        player.canswipe = false;
        player.scaring = true;

        GetBlockForJump();

        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
        }

        CameraMovement.instance.StartCoroutine(CameraMovement.instance.MoveToFocus(lastTargetBlock.z, 1.85f, 1f));
        yield return StartCoroutine("CommonRoutine");

        OnFinishedPower();
        ResetPower();
    }

    public IEnumerator CommonRoutine()
    {
        player.transform.position = player.transform.position + Vector3.up * 0.25f;
        // The start block is saved before any wait, because currentBlockInfo is replaced with the
        // target later in the routine.
        var lastBlock = player.currentBlockInfo;
        GetComponent<Animation>().Play("attack_start");

        yield return new WaitForSeconds(0.25f);
        if (lastBlock.mBlock != null)
        {
            lastBlock.mBlock.BreakBlock(PlayersManager.instance.player == player, BREAK_TYPE.CHARACTER, BREAK_SIZE.MEDIUM, BREAK_FORCE.ALL_OBSTACLES, 1.5f);
        }

        yield return new WaitForSeconds(0.15f);
        AudioManager.instance.PlayClip("Characters", "teleport");

        yield return new WaitForSeconds(1.5f);
        
        player.transform.position = lastTargetBlock.playerPosition + Vector3.up * 0.25f;
        player.currentBlockInfo = lastTargetBlock;
        yield return new WaitForSeconds(0.3f);
        AudioManager.instance.PlayClip("Characters", "teleport");

        yield return new WaitForSeconds(0.7f);
        GetComponent<Animation>().Play("attack_end");
        yield return new WaitForSeconds(1f);
        player.transform.position = lastTargetBlock.playerPosition;

        GetComponent<Animation>().Stop("attack_end");
        GetComponent<Animation>().Play("idle");
        GetComponent<Animation>()["idle"].normalizedTime = 0;


    }

    public override void ReceiveExecutePower()
    {
        StartCoroutine("CommonRoutine");
        base.ReceiveExecutePower();
    }

}
