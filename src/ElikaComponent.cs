/*
 * Runs a teleport power with no camera move: ExecuteKame locks swiping, picks the jump target,
 * sends it over the socket in online challenges and awaits CommonRoutine before finishing and
 * resetting, while ReceiveExecutePower runs only the routine. CommonRoutine plays the start clip
 * and sounds, moves the player and its currentBlockInfo to the target after 0.75 s, then plays the
 * end clip and waits 0.5 s, 1.25 s in all. The walk and idle overrides pick this character's own
 * clips.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ElikaComponent : ControlledHabilitie {


    public override void ResetPower()
    {
        GetComponent<Animation>().Play("idle");
        player.canswipe = true;
        player.scaring = false;

        StopAllCoroutines();
        base.ResetPower();
    }

        public override void PlayWalkAnimation()
    {
        GetComponent<Animation>().Play("andar_Elika");
    }

    public override void PlayIdleAnimation()
    {
        GetComponent<Animation>().Play("idle");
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

        yield return StartCoroutine("CommonRoutine");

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


		AudioManager.instance.PlayClip("Characters","start_magic_attack");
        GetComponent<Animation>().Play("especial_Elika_Start");
		yield return new WaitForSeconds(0.75f);
        AudioManager.instance.PlayClip("Characters","fly_start_swoosh");
		
		player.transform.position = lastTargetBlock.playerPosition;
        player.currentBlockInfo = lastTargetBlock;

        GetComponent<Animation>().Play("especial_Elika_End");

        yield return new WaitForSeconds(0.5f);
    }
}
