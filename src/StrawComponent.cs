/*
 * Runs a charged forward attack. After a 1.5 s charge with the prepare sound, the attack sound
 * plays. ForwardAttack follows 0.1 s later along the last look direction. After another 1 s the
 * attack clip restarts briefly before idle. The camera follows slowly and swiping is blocked until
 * ResetPower.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StrawComponent : ControlledHabilitie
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
        AudioManager.instance.PlayClip("Effects", "rasenganPrepare");
        // The full timeline takes about 2.61 s from start to idle.
        yield return new WaitForSeconds(1.5f);
        AudioManager.instance.PlayClip("Effects", "rasenganAttack");
        yield return new WaitForSeconds(0.1f);
        // Hits along lastLookDirection with a distance argument of 6 and a second argument of 1.
        ForwardAttack(player.lastLookDirection, 6, 1, true);
        yield return new WaitForSeconds(1f);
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
