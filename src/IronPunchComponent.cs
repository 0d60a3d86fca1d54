/*
 * A punch that breaks the block the player stands on after 0.75 s and returns to idle 0.5 s later.
 * ExecuteKame locks swiping and stores the current block, sending it in online challenges. It then
 * waits for CommonRoutine before it finishes and resets. ReceiveExecutePower runs CommonRoutine
 * alone.
 */
using System.Collections;
using UnityEngine;

public class IronPunchComponent : ControlledHabilitie
{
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

        lastTargetBlock = player.currentBlockInfo;

        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
        }

        yield return StartCoroutine("CommonRoutine");

        OnFinishedPower();

        ResetPower();
    }

    public override void ReceiveExecutePower()
    {
        StartCoroutine("CommonRoutine");
        base.ReceiveExecutePower();
    }

    public IEnumerator CommonRoutine()
    {
        // isBreaking is set here rather than in ExecuteKame, so replays through
        // ReceiveExecutePower set it as well.
        player.isBreaking = true;

        // Ties currentBlockInfo to lastTargetBlock, so the check and the break below use one
        // block.
        player.currentBlockInfo = lastTargetBlock;

        GetComponent<Animation>().Play("attack");

        yield return new WaitForSeconds(0.75f);
        
        if (lastTargetBlock.mBlock!=null)
        {
            player.currentBlockInfo.mBlock.BreakBlock(PlayersManager.instance.player == player, BREAK_TYPE.CHARACTER, BREAK_SIZE.MEDIUM, BREAK_FORCE.ALL_OBSTACLES_AND_ALL_ENEMIES, 1.5f, true);
        }

        yield return new WaitForSeconds(0.5f);

        GetComponent<Animation>().Play("idle");
    }
}
