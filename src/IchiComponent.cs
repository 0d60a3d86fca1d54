/*
 * Power that plays the attack clip and sound, spawns pooled particles three units ahead at 0.5 s,
 * and recycles them at 1.7 s before going back to idle. Its CommonRoutine calls no ForwardAttack.
 * ExecuteKame sets the flags, reports the block online, waits for CommonRoutine and resets;
 * ReceiveExecutePower replays it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IchiComponent : ControlledHabilitie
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
        AudioManager.instance.PlayClip("Characters", "ichi");
        yield return new WaitForSeconds(0.5f);
        PoolItem piParticles = PoolManager.Spawn("kameParticles");
        piParticles.trans.position = player.transform.position + player.transform.forward * 3f;

        yield return new WaitForSeconds(1.2f);

        piParticles.Recycle();
        GetComponent<Animation>().Play("idle");
    }

    public override void ReceiveExecutePower()
    {
        base.ReceiveExecutePower();
        StartCoroutine("CommonRoutine");
    }
}
