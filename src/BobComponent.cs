/*
 * Runs a timed shield power: CommonRoutine shows protectorAura with auraMat for the skin's
 * powerDurationValue seconds and keeps player.isBreaking true meanwhile. As a result, jumps are
 * always allowed and break blocks or remove obstacles on landing. ExecuteKame sends the start over
 * the socket in OnlineChallenge games, waits for CommonRoutine, then ends and resets the power,
 * while ReceiveExecutePower only runs CommonRoutine. ResetPower stops the routine early and clears
 * the aura and flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BobComponent : ControlledHabilitie
{

    public GameObject protectorAura;
    public Material auraMat;

    public override void ResetPower()
    {
        StopAllCoroutines();
        protectorAura.SetActive(false);
        player.isBreaking = false;
        player.canswipe = true;

        base.ResetPower();
    }

    public IEnumerator ExecuteKame()
    {
        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            // The target sent here is currentPowerBlockInfo; lastTargetBlock is only set by the
            // jump handlers.
            OnlineManager.instance.SendStartPowerBySocket(currentPowerBlockInfo);
        }

        yield return StartCoroutine("CommonRoutine");

        OnFinishedPower();
        ResetPower();
    }

    public IEnumerator CommonRoutine()
    {
        AudioManager.instance.PlayClip(ClipCategoryName.Characters.ToString(), ClipClips.createBubble.ToString());
        protectorAura.GetComponent<MeshRenderer>().material = auraMat;

        player.isBreaking = true;
        // Swiping is blocked only for the first 0.2 s, before the aura appears; breaking stays on
        // throughout.
        player.canswipe = false;

        yield return new WaitForSeconds(0.2f);
        player.canswipe = true;

        protectorAura.SetActive(true);
        // Example: a powerDurationValue of 4 keeps the aura up for 4 s, so the whole routine takes
        // about 4.2 s.
        yield return new WaitForSeconds(MarketController.instance.GetItemByID(player.skinID).powerDurationValue);
        AudioManager.instance.PlayClip(ClipCategoryName.Characters.ToString(), ClipClips.breakBubble.ToString());

        protectorAura.SetActive(false);

        player.isBreaking = false;
        player.canswipe = true;
    }

    public override void ReceiveExecutePower()
    {
        base.ReceiveExecutePower();

        StartCoroutine("CommonRoutine");
    }

    public override bool CanJumpToBlock()
    {
        if (player.isBreaking)
        {
            return true;
        }

        return base.CanJumpToBlock();
    }

    public override void OnJumpToBlock(BlockInfo block)
    {
        if (!player.isBreaking) return;
        if (block.mBlock == null) return;

        lastTargetBlock = block;

        // An obstacle is not broken here; AplastarObstaculo removes it 0.1 s later from whatever
        // block the player then stands on.
        if (block.mBlock.hasObstacle)
        {
            AplastarObstaculo();
        }
        else
        {
            lastTargetBlock.mBlock.OnBreakBlock(BREAK_TYPE.CHARACTER, BREAK_FORCE.OBSTACLES, PlayersManager.instance.player == player);
        }

    }

    public override void OnFalseJumpToBlock(BlockInfo block)
    {
        if (!player.isBreaking) return;
        if (block.mBlock == null) return;

        lastTargetBlock = block;

        if (lastTargetBlock.mBlock != null)
        {
            lastTargetBlock.mBlock.OnBreakBlock(BREAK_TYPE.CHARACTER, BREAK_FORCE.OBSTACLES, PlayersManager.instance.player == player);

        }
    }

    public void AplastarObstaculo()
    {
        // Invoke is not stopped by StopAllCoroutines, so the delayed removal may still fire after
        // ResetPower. CreateEffect's two checks make it do nothing when there is no block or no
        // obstacle.
        Invoke("CreateEffect", 0.1f);
    }

    void CreateEffect()
    {
        if (player.currentBlockInfo.mBlock == null) return;
        if (!player.currentBlockInfo.mBlock.hasObstacle) return;

        player.currentBlockInfo.mBlock.OnRemoveObstacle(true);
    }
}
