/*
 * A magic attack that breaks the block under the player. ExecuteKame locks swiping, marks the
 * player as breaking, and stores the current block, sending it in online challenges. It then waits
 * for CommonRoutine before OnFinishedPower and ResetPower. Remote replays enter through
 * ReceiveExecutePower and run CommonRoutine alone.
 */
using System.Collections;
using UnityEngine;

public class CthulhuComponent : ControlledHabilitie
{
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
        GetComponent<Animation>().Play("attack");

        // The sound starts 0.25 s into the animation and the break lands 0.5 s in.
        yield return new WaitForSeconds(0.25f);

        AudioManager.instance.PlayClip("Characters", "start_magic_attack");

        yield return new WaitForSeconds(0.25f);

        player.currentBlockInfo.mBlock.BreakBlock(PlayersManager.instance.player == player, BREAK_TYPE.CHARACTER, BREAK_SIZE.MEDIUM, BREAK_FORCE.ALL_OBSTACLES_AND_ALL_ENEMIES, 1.5f, false);

        yield return new WaitForSeconds(0.75f);

        GetComponent<Animation>().Stop("attack");
        // Idle is played at speed zero, so the model holds a still pose instead of animating.
        GetComponent<Animation>()["idle"].speed = 0;
        GetComponent<Animation>().Play("idle");
    }
}
