/*
 * Runs a delayed melee power. The attack clip plays, ForwardAttack along the last look direction
 * follows after 0.9 s with its sound, and 0.5 s later the attack clip restarts briefly before
 * idle. While the power runs, the camera follows slowly and swiping is blocked; ResetPower undoes
 * both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SZeroComponent : ControlledHabilitie
{
 
    public override void ResetPower()
    {
        player.isBreaking = false;
        player.canswipe = true;
        CameraMovement.instance.slowFollow = false;
        // Called as ExecuteKame's final step, so stopping coroutines ends that routine after this
        // synchronous method completes.
        StopAllCoroutines();
        base.ResetPower();
    }

    public IEnumerator ExecuteKame()
    {
        player.isBreaking = true;
        player.canswipe = false;
        CameraMovement.instance.slowFollow = true;
        lastTargetBlock = player.currentBlockInfo;
        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
        }
        yield return StartCoroutine("CommonRoutine");
        OnFinishedPower();
        ResetPower();        
    }

    public IEnumerator CommonRoutine()
    {
        gameObject.GetComponent<Animation>().Play("attack");
        // The hit lands 0.9 s into the clip.
        yield return new WaitForSeconds(0.9f);
        ForwardAttack(player.lastLookDirection, 8, 0, true);
        AudioManager.instance.PlayClip("Effects", "rasenganAttack");
        yield return new WaitForSeconds(0.5f);
        // The attack clip is restarted and replaced by idle 0.01 s later.
        gameObject.GetComponent<Animation>().Play("attack");
        yield return new WaitForSeconds(0.01f);
        gameObject.GetComponent<Animation>().Play("idle");
    }

    public override void ReceiveExecutePower()
    {
        base.ReceiveExecutePower();
        StartCoroutine("CommonRoutine");
    }

}
