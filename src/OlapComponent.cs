/*
 * A power where the character plays "attack", breaks everything around its own block half a second
 * later, and returns to idle after another 0.75 s. ExecuteKame hides the side arrow, locks
 * swiping, sets isBreaking, keeps the player in place and reports online before running
 * CommonRoutine, then finishing and resetting. ResetPower restores swiping and breaking and stops
 * coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OlapComponent : ControlledHabilitie
{
public override void ResetPower ()
    {
        player.canswipe = true;
        player.isBreaking = false;
        StopAllCoroutines();
        base.ResetPower ();
    }

    public IEnumerator ExecuteKame()
    {
        player.sideArrowActive = false;
        HUDController.instance.ShowSideArrow (false);
        player.canswipe = false;
        player.isBreaking = true;
        lastTargetBlock = (player.currentBlockInfo);
        if (VariablesGenerales.gameType == GameType.OnlineChallenge) {
            OnlineManager.instance.SendStartPowerBySocket (lastTargetBlock);
        }
        yield return StartCoroutine ("CommonRoutine");
        OnFinishedPower ();
        ResetPower ();
    }

    public override void ReceiveExecutePower ()
    {
        StartCoroutine ("CommonRoutine");
        base.ReceiveExecutePower ();
    }

    public IEnumerator CommonRoutine()
    {
        GetComponent<Animation> ().Play ("attack");
        yield return new WaitForSeconds (0.5f);
        // Breaks in a 1.5 radius with effects off. It needs the player's block to have a block
        // object.
        player.currentBlockInfo.mBlock.BreakBlock (PlayersManager.instance.player == player, BREAK_TYPE.CHARACTER, BREAK_SIZE.MEDIUM, BREAK_FORCE.ALL_OBSTACLES_AND_ALL_ENEMIES, 1.5f, false);
        yield return new WaitForSeconds (0.75f);
        GetComponent<Animation> ().Play ("idle");
    }
}
