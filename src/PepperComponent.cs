/*
 * A dirt burst that breaks the block under the player, if it has an mBlock, 0.65 s after it
 * starts. ExecuteKame locks swiping, marks the player as breaking, and stores the current block,
 * sending it in online challenges. It waits for CommonRoutine and then calls ResetPower before
 * OnFinishedPower. ReceiveExecutePower runs only CommonRoutine.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class PepperComponent : ControlledHabilitie
{
    public override void ResetPower()
    {
        player.canswipe = true;
        player.isBreaking = false;

        // This reset does not stop coroutines, so a replayed CommonRoutine keeps running through a
        // reset.
        base.ResetPower();
    }

    public IEnumerator ExecuteKame()
    {
        player.canswipe = false;
        player.isBreaking = true;

        lastTargetBlock = player.currentBlockInfo;

        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
        }

        yield return StartCoroutine("CommonRoutine");

        ResetPower();

        OnFinishedPower();
    }

    public override void ReceiveExecutePower()
    {
        StartCoroutine("CommonRoutine");
        base.ReceiveExecutePower();
    }

    public IEnumerator CommonRoutine()
    {
        yield return new WaitForSeconds(0.15f);

        AudioManager.instance.PlayClip("Characters", "dirt");

        PoolManager.Spawn("pepperEffect", transform.position);

        yield return new WaitForSeconds(0.5f);

        if (player.currentBlockInfo.mBlock != null)
        {
            player.currentBlockInfo.mBlock.BreakBlock(PlayersManager.instance.player == player, BREAK_TYPE.CHARACTER, BREAK_SIZE.MEDIUM, BREAK_FORCE.ALL_OBSTACLES_AND_ALL_ENEMIES, 1.5f, true);
        }

        yield return new WaitForSeconds(0.5f);
    }
}
