/*
 * A pumpkin attack that breaks the stored target block twice, once at once and again 1.5 s later,
 * then goes idle at 2.75 s. ExecuteKame locks swiping, marks the player as breaking, and stores
 * the current block, sending it in online challenges. It waits for CommonRoutine, then finishes
 * and resets. ReceiveExecutePower runs CommonRoutine alone.
 */
using System.Collections;
using UnityEngine;

public class PumpkinComponent : ControlledHabilitie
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
        player.isBreaking = true;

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
        GetComponent<Animation>().Play("attack_pumpkin");

        // Keeps the player's grid position on the block being attacked.
        player.currentBlockInfo = lastTargetBlock;

        if (lastTargetBlock.mBlock != null)
        {
            lastTargetBlock.mBlock.BreakBlock(PlayersManager.instance.player == player, BREAK_TYPE.CHARACTER, BREAK_SIZE.MEDIUM, BREAK_FORCE.ALL_OBSTACLES_AND_ALL_ENEMIES, 1.5f, true);
        }

        yield return new WaitForSeconds(1.5f);

        // mBlock is checked again after the wait instead of relying on the first check.
        if (lastTargetBlock.mBlock != null)
        {
            lastTargetBlock.mBlock.BreakBlock(PlayersManager.instance.player == player, BREAK_TYPE.CHARACTER, BREAK_SIZE.MEDIUM, BREAK_FORCE.ALL_OBSTACLES_AND_ALL_ENEMIES, 1.5f, true);
        }

        yield return new WaitForSeconds(1.25f);

        GetComponent<Animation>().Play("idle");
    }
}
