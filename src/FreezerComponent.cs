/*
 * Melee power that also slows the camera follow while it is active. ExecuteKame turns on
 * slowFollow, the breaking flag and the swipe lock, reports the start block online and waits for
 * CommonRoutine. It then finishes the power and calls ResetPower, which clears slowFollow again
 * along with the flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FreezerComponent : ControlledHabilitie
{
    public override void ResetPower()
    {
        player.isBreaking = false;
        player.canswipe = true;
        CameraMovement.instance.slowFollow = false;
        StopAllCoroutines();
        base.ResetPower();
    }
    public IEnumerator ExecuteKame()
    {
        player.canswipe = false;
        CameraMovement.instance.slowFollow = true;
        player.isBreaking = true;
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
        AudioManager.instance.PlayClip("Effects", "rasenganAttack");
        yield return new WaitForSeconds(0.5f);
        // The hit lands 0.5 s into the attack clip. The loop below then waits for the clip to end,
        // replays it briefly and returns to idle.
        ForwardAttack(player.lastLookDirection, 6, 1, true);
        
        while(GetComponent<Animation>().IsPlaying("attack"))
            yield return null;

        GetComponent<Animation>().Play("attack");
        yield return new WaitForSeconds(0.1f);
        GetComponent<Animation>().Play("idle");
    }

    public override void ReceiveExecutePower()
    {
        base.ReceiveExecutePower();
        StartCoroutine("CommonRoutine");
    }
}
