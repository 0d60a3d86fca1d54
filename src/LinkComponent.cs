/*
 * A sword power that turns on a sword collider during the swing and breaks the block under the
 * player. ExecuteKame hides the side arrow, locks swiping, and records the current block, sending
 * it in online challenges. It then waits for CommonRoutine before OnFinishedPower and ResetPower.
 * ReceiveExecutePower runs only CommonRoutine.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Sword attack. The owner's run works on PlayersManager.instance.player, the local player; the
/// shared routine breaks under the player field, so a replay strikes around the opponent.
/// </summary>
public class LinkComponent : ControlledHabilitie
{
    /// <summary>
    /// Turned on 0.1 s into the swing and off 1.9 s in; CommonRoutine uses it directly, so it must
    /// be assigned.
    /// </summary>
    public Collider swordCollider;

    public override void ResetPower()
    {
        // The reset restores the flags on PlayersManager.instance.player, the same object
        // ExecuteKame changed, not on the player field.
        PlayersManager.instance.player.canswipe = true;
        PlayersManager.instance.player.isBreaking = false;

        StopAllCoroutines();

        base.ResetPower();
    }

    public IEnumerator ExecuteKame()
    {
        PlayersManager.instance.player.sideArrowActive = false;
        HUDController.instance.ShowSideArrow(false);

        PlayersManager.instance.player.canswipe = false;
        PlayersManager.instance.player.isBreaking = true;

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

        yield return new WaitForSeconds(0.1f);

        swordCollider.enabled = true;

        AudioManager.instance.PlayClip("Effects", "sword");

        yield return new WaitForSeconds(0.8f);
        
        // The break lands 0.9 s after the animation starts, while the sword collider is on.
        player.currentBlockInfo.mBlock.BreakBlock(PlayersManager.instance.player == player, BREAK_TYPE.CHARACTER, BREAK_SIZE.MEDIUM, BREAK_FORCE.ALL_OBSTACLES_AND_ALL_ENEMIES, 1.5f, false);

        yield return new WaitForSeconds(1f);

        swordCollider.enabled = false;

        GetComponent<Animation>().Play("idle");
    }
}
