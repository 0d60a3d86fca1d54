/*
 * Runs a crossbow power. CommonRoutine plays shootRick and the crossbow sound, calls ForwardAttack
 * along the last look direction after 0.25 s, and returns to idle 0.25 s later. ExecuteKame also
 * applies shootMat to the shot mesh; ReceiveExecutePower runs only CommonRoutine, so the remote
 * path does not set it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RickComponent : ControlledHabilitie
{
    public MeshRenderer shootMesh;
    public Material shootMat;

    public void SetMaterial()
    {
        shootMesh.material = shootMat;
    }

    public override void ResetPower()
    {
        player.isBreaking = false;
        player.canswipe = true;
        // ExecuteKame calls this as its last step, so stopping coroutines here only ends routines
        // that are already finishing; base.ResetPower still runs synchronously.
        StopAllCoroutines();
        base.ResetPower();
    }

    public IEnumerator ExecuteKame()
    {
        // The material is set only on the local path.
        SetMaterial();
        player.isBreaking = true;
        player.canswipe = false;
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
        gameObject.GetComponent<Animation>().Play("shootRick");
        AudioManager.instance.PlayClip("Characters", "crossbow");
        yield return new WaitForSeconds(0.25f);
        // Hits along lastLookDirection with a distance argument of 7.
        ForwardAttack(player.lastLookDirection, 7, 0, true);
        yield return new WaitForSeconds(0.25f);
        gameObject.GetComponent<Animation>().Play("idle");
    }

    public override void ReceiveExecutePower()
    {
        base.ReceiveExecutePower();
        StartCoroutine("CommonRoutine");
    }

}
