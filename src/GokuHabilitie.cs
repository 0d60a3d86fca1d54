/*
 * Beam power that shows kameObject and plays a long clip and sound. After 1.5 s it spawns pooled
 * particles three units ahead and runs ForwardAttack. The particles live in a field rather than a
 * local so that ResetPower can recycle them when it stops the routine early. ResetPower then nulls
 * the field so its next call does not recycle the same item. ExecuteKame is the local path with
 * online reporting; ReceiveExecutePower replays CommonRoutine only.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class GokuHabilitie : ControlledHabilitie
{
    public GameObject kameObject;
    PoolItem piParticles;
    public override void ResetPower()
    {
        StopAllCoroutines();
        kameObject.SetActive(false);
        if (piParticles != null) piParticles.Recycle();
        piParticles = null;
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
        kameObject.SetActive(true);
        GetComponent<Animation>().Play("kameAnim");
        AudioManager.instance.PlayClip("Effects", "kameha");

        yield return new WaitForSeconds(1.5f);
        piParticles = PoolManager.Spawn("kameParticles");
        piParticles.trans.position = player.transform.position + player.transform.forward * 3f;

        ForwardAttack(player.lastLookDirection, 10, 1, true);
        // Swiping and the breaking flag are released here, when the clip ends, rather than waiting
        // for ExecuteKame's ResetPower.
        while (GetComponent<Animation>().IsPlaying("kameAnim"))
            yield return null;

        player.canswipe = true;
        player.isBreaking = false;
        kameObject.SetActive(false);
        // If ResetPower stops this routine early, it recycles the particles and hides the beam.
        piParticles.Recycle();
        GetComponent<Animation>().Play("idle");
    }

    public override void ReceiveExecutePower()
    {
        base.ReceiveExecutePower();
        StartCoroutine("CommonRoutine");
    }
}
