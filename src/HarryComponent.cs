/*
 * Area power that places a pooled particle effect five units ahead, stretches it along the facing
 * axis and then calls ForwardAttack. Facing left or right gives an effect wide on x with the
 * horizontal texture. Facing up or down gives one long on z with the vertical texture. ExecuteKame
 * sets the flags, reports the block online, waits for CommonRoutine and resets;
 * ReceiveExecutePower replays CommonRoutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HarryComponent : ControlledHabilitie
{
    public Texture horizontalBillboardTex;
    public Texture verticalBillboardTex;

    public override void ResetPower()
    {
        player.canswipe = true;
        player.isBreaking = false;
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

    public IEnumerator CommonRoutine()
    {
        GetComponent<Animation>().Play("attack");
        yield return new WaitForSeconds(0.2f);

        AudioManager.instance.PlayClip("Effects", "electricExplode1");
        var effect = PoolManager.Spawn("harryAttackEffect");
        effect.trans.position = transform.position + transform.forward * 5f;
        // The shape module is a struct view of the particle system, so its scale is read, changed
        // and written back as a whole.
        var shapeModule = effect.GetComponent<ParticleSystem>().shape;
        if (player.lastLookDirection == CrossyDirectionController.SwipeDirection.Right || player.lastLookDirection == CrossyDirectionController.SwipeDirection.Left)
        {
            var scale = shapeModule.scale;
            scale.x = 8;
            scale.z = 1;
            shapeModule.scale = scale;
            // Reading .material gives this renderer its own material instance, so the texture
            // change does not alter the shared material asset.
            effect.GetComponent<ParticleSystemRenderer>().material.mainTexture = horizontalBillboardTex;
        }
        else
        {
            var scale = shapeModule.scale;
            scale.x = 1;
            scale.z = 8;
            shapeModule.scale = scale;
            effect.GetComponent<ParticleSystemRenderer>().material.mainTexture = verticalBillboardTex;
        }

        yield return new WaitForSeconds(0.1f);

        // The hit comes 0.1 s after the effect appears, which is 0.3 s after the start.
        ForwardAttack(player.lastLookDirection, 8, 0, true);

        GetComponent<Animation>().Play("idle");
    }

    public override void ReceiveExecutePower()
    {
        base.ReceiveExecutePower();
        StartCoroutine("CommonRoutine");
    }
}
