/*
 * Laser power that plays the attack clip and sound, runs ForwardAttack with 8 and 0 at 0.4 s, and
 * returns to idle at 1.4 s. ExecuteKame sets the breaking flag and swipe lock, reports the block
 * in online challenges, waits for CommonRoutine and resets. ReceiveExecutePower replays
 * CommonRoutine alone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PiccoComponent : ControlledHabilitie
{
    public override void ResetPower()
    {
        player.isBreaking = false;
        player.canswipe = true;
        StopAllCoroutines();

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

    public IEnumerator CommonRoutine()
    {
        GetComponent<Animation>().Play("attack");

        AudioManager.instance.PlayClip("Effects", "laser_shot");
        yield return new WaitForSeconds(0.4f);

        ForwardAttack(player.lastLookDirection, 8, 0, true);
        yield return new WaitForSeconds(1f);

        GetComponent<Animation>().Play("idle");
    }

    public override void ReceiveExecutePower()
    {
        base.ReceiveExecutePower();
        StartCoroutine("CommonRoutine");
    }
}
