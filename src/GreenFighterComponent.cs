/*
 * An electric attack that breaks the block the player stands on. ExecuteKame locks swiping, marks
 * the player as breaking, and stores the current block as lastTargetBlock, sending it in online
 * challenges. It waits for CommonRoutine before it finishes and resets. ReceiveExecutePower runs
 * CommonRoutine alone.
 */
using System.Collections;
using UnityEngine;

public class GreenFighterComponent : ControlledHabilitie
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
        // Sets currentBlockInfo to lastTargetBlock, so the null check on lastTargetBlock and the
        // break through currentBlockInfo below refer to the same block.
        player.currentBlockInfo = lastTargetBlock;

        GetComponent<Animation>().Play("attack");

        // The clip starts 0.1 s in, the effect spawns at 0.9 s and the break lands at 1.0 s.
        yield return new WaitForSeconds(0.1f);

        AudioManager.instance.PlayClip("Effects", "rayo");

        yield return new WaitForSeconds(0.8f);

        var piE = PoolManager.Spawn("electricEffect");
        piE.trans.position = transform.position;

        yield return new WaitForSeconds(0.1f);

        float posibleDestroyValue = 0.75f;

        AudioManager.instance.PlayClip("Effects", "electricExplode1");

        if (lastTargetBlock.mBlock != null)
        {
            player.currentBlockInfo.mBlock.BreakBlock(PlayersManager.instance.player == player, BREAK_TYPE.CHARACTER, BREAK_SIZE.MEDIUM, BREAK_FORCE.ALL_OBSTACLES_AND_ALL_ENEMIES, 1.5f, true);
        }

        // Instead of a fixed wait, idle plays only once the attack animation has ended, checked
        // once per frame.
        while (GetComponent<Animation>().IsPlaying("attack"))
        {
            yield return null;
        }

        GetComponent<Animation>().Play("idle");
    }
}
