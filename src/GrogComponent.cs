/*
 * Melee power that turns on the box collider of the child named "piedra" for the length of the
 * attack clip. ExecuteKame handles the flags and online reporting. ResetPower also switches the
 * collider off, which covers a routine stopped partway.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GrogComponent : ControlledHabilitie
{

    public override void ResetPower()
    {
        StopAllCoroutines();
        transform.Find("piedra").GetComponent<BoxCollider>().enabled = false;
        player.canswipe = true;
        player.isBreaking = false;
        base.ResetPower();
    }

    public IEnumerator ExecuteKame()
    {
        player.isBreaking = true;
        player.canswipe = false;

        lastTargetBlock = player.currentBlockInfo;
        if(VariablesGenerales.gameType == GameType.OnlineChallenge)
            OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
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
        // The player's block is set to lastTargetBlock, the block recorded when the power started,
        // before the attack plays.
        player.currentBlockInfo = lastTargetBlock;
        GetComponent<Animation>().Play("attack");
        transform.Find("piedra").GetComponent<BoxCollider>().enabled = true;
        // Waiting for the clip's own length ties the collider window to the animation, so a longer
        // clip keeps the collider on longer.
        yield return new WaitForSeconds(GetComponent<Animation>()["attack"].length);
        transform.Find("piedra").GetComponent<BoxCollider>().enabled = false;
        GetComponent<Animation>().Play("idle");
    }
}
