/*
 * Projectile power that plays the attack clip and, 0.3 s in, spawns one pooled "shoot_hadouken" at
 * shootPoint with a sound. It returns to idle 0.25 s later. ExecuteKame sets the flags, reports
 * the start block in online challenges, waits for CommonRoutine and resets. ReceiveExecutePower
 * replays CommonRoutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HadoukenScript : ControlledHabilitie
{
    public Transform shootPoint;

    public override void ResetPower()
    {
        player.isBreaking = false;
        player.canswipe = true;
        StopAllCoroutines();
        base.ResetPower();
    }
    public IEnumerator ExecuteKame()
    {
        player.canswipe = false;
        player.isBreaking = true;

        lastTargetBlock = player.currentBlockInfo;
        if(VariablesGenerales.gameType == GameType.OnlineChallenge)
            OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
        yield return StartCoroutine("CommonRoutine");
        
        OnFinishedPower();

        ResetPower();
    }

    public void Shoot()
    {
        var shoot = PoolManager.Spawn("shoot_hadouken");
        shoot.trans.parent = null;
        shoot.trans.position = shootPoint.position;

        // Aims at a spot six units ahead of the character, so the shot heads forward even when
        // shootPoint is offset to one side.
        var dir = transform.position + transform.forward * 6f - shootPoint.position;
        dir = dir.normalized;

        shoot.GetComponent<ShootScript>().SetProperties(dir, 10f, 4f);
        shoot.trans.localScale = Vector3.one;
        // The orientation comes from shootPoint, separately from the dir vector passed to
        // SetProperties.
        shoot.trans.forward = shootPoint.forward;
    }

    public IEnumerator CommonRoutine()
    {
        GetComponent<Animation>().Play("attack");
        yield return new WaitForSeconds(0.3f);
        AudioManager.instance.PlayClip("Effects", "rasenganAttack");
        Shoot();

        yield return new WaitForSeconds(0.25f);
        GetComponent<Animation>().Play("idle");
    }

    public override void ReceiveExecutePower()
    {
        base.ReceiveExecutePower();
        StartCoroutine("CommonRoutine");
    }
}
