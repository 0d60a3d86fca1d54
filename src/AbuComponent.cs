/*
 * Swings a sword and breaks the block the player stands on. ExecuteKame runs for the owner: it
 * hides the side arrow, locks swiping, marks the player as breaking, and records the current block
 * as lastTargetBlock. In online challenges it also sends that block over the socket, then waits
 * for CommonRoutine before it calls OnFinishedPower and ResetPower. ReceiveExecutePower starts
 * only CommonRoutine, so a replay skips the locking and the send.
 */
using System.Collections;
using UnityEngine;

public class AbuComponent : ControlledHabilitie
{
    public override void ResetPower()
    {
        player.canswipe = true;
        player.isBreaking = false;

        // Stops any CommonRoutine still running on this component, so its pending break cannot
        // land after swiping is restored.
        StopAllCoroutines();

        base.ResetPower();
    }

    public IEnumerator ExecuteKame()
    {
        player.sideArrowActive = false;
        HUDController.instance.ShowSideArrow(false);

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
        GetComponent<Animation>().Play("atackEdited");

        AudioManager.instance.PlayClip("Characters", "sword_gyro");

        yield return new WaitForSeconds(0.5f);

        // The first argument is true only when this component's player is
        // PlayersManager.instance.player.
        player.currentBlockInfo.mBlock.BreakBlock(PlayersManager.instance.player == player, BREAK_TYPE.CHARACTER, BREAK_SIZE.MEDIUM, BREAK_FORCE.ALL_OBSTACLES_AND_ALL_ENEMIES, 1.5f, false);

        yield return new WaitForSeconds(0.75f);

        GetComponent<Animation>().Play("idle");
    }
}
