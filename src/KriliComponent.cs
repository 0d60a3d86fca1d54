/*
 * Charged beam that plays a charging sound at the start and a release sound at 1.25 s. At 1.5 s it
 * runs ForwardAttack with 7 and 0 and spawns pooled particles three units ahead. The routine then
 * waits for the attack clip to finish, releases swiping and the breaking flag, and recycles the
 * particles. ExecuteKame sets the flags, reports the block online, waits for CommonRoutine and
 * resets; ReceiveExecutePower replays it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KriliComponent : ControlledHabilitie
{
    public override void ResetPower()
    {
        StopAllCoroutines();
        player.isBreaking = false;
        player.canswipe = true;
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

    public IEnumerator CommonRoutine()
    {
        GetComponent<Animation>().Play("attack");

        AudioManager.instance.PlayClip("Characters", "charge_energy");
        yield return new WaitForSeconds(1.25f);
        AudioManager.instance.PlayClip("Characters", "start_magic_attack");
        yield return new WaitForSeconds(0.25f);
        ForwardAttack(player.lastLookDirection, 7, 0, true);

        PoolItem piParticles = PoolManager.Spawn("kameParticles");
        piParticles.trans.position = player.transform.position + player.transform.forward * 3f;

        while(GetComponent<Animation>().IsPlaying("attack"))
            yield return null;

        // The flags are released as soon as the clip ends, before ExecuteKame's ResetPower runs.
        player.canswipe = true;
        player.isBreaking = false;

        piParticles.Recycle();
        GetComponent<Animation>().Play("idle");
    }

    public override void ReceiveExecutePower()
    {
        base.ReceiveExecutePower();
        StartCoroutine("CommonRoutine");
    }
}
