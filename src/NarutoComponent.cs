/*
 * Power that spawns one pooled projectile at shootPoint straight away. At 0.5 s it plays the
 * attack clip and a preparing sound, and at 2 s an attack sound. At 3 s it briefly replays the
 * clip before idle. While the power runs, ExecuteKame keeps the camera on slow follow and sets the
 * breaking, scaring and swipe-lock flags. ResetPower clears them all and stops the routine.
 * ReceiveExecutePower replays CommonRoutine only.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NarutoComponent : ControlledHabilitie
{
    public GameObject effect;
    public Transform shootPoint;

    public override void ResetPower()
    {
        player.isBreaking = false;
        player.scaring = false;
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
        player.scaring = true;

        lastTargetBlock = player.currentBlockInfo;
        if(VariablesGenerales.gameType == GameType.OnlineChallenge)
            OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
        yield return StartCoroutine("CommonRoutine");
        OnFinishedPower();
        ResetPower();
    }
    public void Shoot()
    {
        var shoot = PoolManager.Spawn("shoot_rasengan");
        shoot.trans.parent = null;
        // Spawns at the shoot point and copies the character's forward direction.
        shoot.trans.position = shootPoint.position;
        shoot.trans.forward = this.transform.forward;
   
    }

    public IEnumerator CommonRoutine()
    {
        // The projectile is spawned before any wait, so it exists for the whole three-second
        // sequence.
        Shoot();
        yield return new WaitForSeconds(0.5f);
        GetComponent<Animation>().Play("attack");
        AudioManager.instance.PlayClip("Effects", "rasenganPrepare");

        yield return new WaitForSeconds(1.5f);
       
        AudioManager.instance.PlayClip("Effects", "rasenganAttack");

        yield return new WaitForSeconds(1f);
        GetComponent<Animation>().Play("attack");
        yield return new WaitForSeconds(0.01f);

        GetComponent<Animation>().Play("idle");
    }

    public override void ReceiveExecutePower()
    {
        base.ReceiveExecutePower();
        StartCoroutine("CommonRoutine");
    }
}
