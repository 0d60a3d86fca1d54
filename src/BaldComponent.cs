/*
 * A power that fires a pooled "bald_attack" projectile and breaks a band of blocks ahead.
 * ExecuteKame locks swiping, sets the breaking and scaring flags and slow camera follow, reports
 * the start in online challenges, runs CommonRoutine, then finishes and resets. The remote side
 * reaches CommonRoutine through ReceiveExecutePower.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaldComponent : ControlledHabilitie
{
    public override void ResetPower ()
    {
        player.isBreaking = false;
        player.scaring = false;
        player.canswipe = true;
        CameraMovement.instance.slowFollow = false;
        // Called from the end of ExecuteKame, this stops that coroutine too, but base.ResetPower
        // still runs because it is a plain call.
        StopAllCoroutines ();
        base.ResetPower ();
    }
    public IEnumerator ExecuteKame()
    {
        player.isBreaking = true;
        player.canswipe = false;
        CameraMovement.instance.slowFollow = true;
        player.scaring = true;
        // The target is the current block, so OnFinishedPower leaves the player where they stand.
        lastTargetBlock = player.currentBlockInfo;
        if (VariablesGenerales.gameType == GameType.OnlineChallenge) {
            OnlineManager.instance.SendStartPowerBySocket (lastTargetBlock);
        }
        yield return StartCoroutine ("CommonRoutine");
        OnFinishedPower ();
        ResetPower ();
    }

    public void Shoot()
    {
        PoolItem targetShoot = PoolManager.Spawn ("bald_attack");
        targetShoot.trans.position = transform.position;
        targetShoot.trans.forward = transform.forward;
    }


    public IEnumerator CommonRoutine()
    {
        AudioManager.instance.PlayClip ("Effects", "rasenganPrepare");
        GetComponent<Animation> ().Play ("attack");
        // These waits line the projectile and the break up with the "attack" clip.
        yield return new WaitForSeconds (0.45f);
        Shoot ();
        yield return new WaitForSeconds (0.25f);
        // Breaks 6 rows in the look direction with range 1, a band three blocks wide.
        ForwardAttack (player.lastLookDirection, 6, 1);
        yield return new WaitForSeconds (0.5f);
        AudioManager.instance.PlayClip ("Effects", "rasenganAttack");
        // Idle is played only once the attack clip has finished.
        while (GetComponent<Animation> ().IsPlaying ("attack")) {
            yield return null;
        }
        GetComponent<Animation> ().Play ("idle");
    }

    public override void ReceiveExecutePower ()
    {
        base.ReceiveExecutePower ();
        StartCoroutine ("CommonRoutine");
    }
}
