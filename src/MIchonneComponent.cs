/*
 * A blade strike that breaks the block one step ahead in the direction the player last faced, not
 * the block it stands on. ExecuteKame hides the side arrow, locks swiping, and stores the current
 * block, sending it in online challenges. It then waits for CommonRoutine. ReceiveExecutePower
 * runs CommonRoutine alone.
 */
using System.Collections;
using UnityEngine;

public class MIchonneComponent : ControlledHabilitie
{
    public override void ResetPower()
    {
        // isBreaking is not touched here, because CommonRoutine sets it at its start and clears it
        // at its end.
        player.canswipe = true;

        StopAllCoroutines();

        base.ResetPower();
    }

    public IEnumerator ExecuteKame()
    {
        player.sideArrowActive = false;
        HUDController.instance.ShowSideArrow(false);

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
        player.isBreaking = true;
        
        GetComponent<Animation>().Play("attack");

        yield return new WaitForSeconds(0.75f);

        // A null result, or a block with no mBlock, skips the break; this strike uses size BLOCK
        // with force 1 instead of MEDIUM and 1.5.
        BlockInfo attackBlock = CrossyUtilities.NextCubeInSwipeDirection(player.lastLookDirection, player.currentBlockInfo.x, player.currentBlockInfo.z);

        if(attackBlock != null && attackBlock.mBlock != null)
        {
            attackBlock.mBlock.BreakBlock(PlayersManager.instance.player == player, BREAK_TYPE.CHARACTER, BREAK_SIZE.BLOCK, BREAK_FORCE.ALL_OBSTACLES_AND_ALL_ENEMIES, 1f, false);
        }

        yield return new WaitForSeconds(0.75f);

        GetComponent<Animation>().Play("idle");
        player.isBreaking = false;
    }
}
