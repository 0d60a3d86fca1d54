/*
 * Runs a timed invisibility power. It swaps in powerMaterial, disables the collider and sets
 * isInvisible, which makes CanJumpToBlock accept any block. It also detaches the player from a
 * trunk. After the skin's powerDurationValue, ExecuteKame waits until the player stands still on a
 * safe block, then restores the normal material and collider. FlickForFinish alternates the two
 * materials as the end nears. In online challenges, start and end messages are sent, and the
 * remote side replays them through ReceiveExecutePower and ReceiveFinishPower.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InvisibleComponent : ControlledHabilitie
{
    public Material powerMaterial;
    public Material normalMaterial;

    public bool playSound;
    public string audioClipName;

    public void Initialize()
    {

    }

    public override void OnInitCharacter()
    {
        // normalMaterial comes from the skin's market item and is applied now, so the end of the
        // power restores this skin's look.
        normalMaterial = MarketController.instance.GetItemByID(player.skinID).diffuseMaterial;
        MarketController.instance.SetMaterialToCharacter(gameObject, normalMaterial);
        base.OnInitCharacter();
    }

    public override void ResetPower()
    {
        StopAllCoroutines();
        base.ResetPower();
    }

    public override bool CanJumpToBlock()
    {
        // While invisible, every jump is allowed, bypassing the base checks.
        if (player.isInvisible)
        {
            return true;
        }
        return base.CanJumpToBlock();
    }

    public IEnumerator ExecuteKame()
    {
        player.canswipe = false;
        // The collider is switched off before CommonRoutine's 0.1 s wait, so no collisions happen
        // during that gap.
        player.GetComponent<Collider>().enabled = false;
        HUDController.instance.ShowSideArrow(false);
      

        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            // lastTargetBlock here is the last jump target recorded by OnJumpToBlock, not the
            // current block.
            OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
        }
        yield return StartCoroutine("CommonRoutine");

        // Swiping is restored for the invisible phase, so the player can keep moving while the
        // power lasts.
        player.canswipe = true;
        yield return new WaitForSeconds(MarketController.instance.GetItemByID(player.skinID).powerDurationValue);

        // Polls every frame until the current block is not water, enemy, obstacle or hole and the
        // player is not moving. This keeps the collider from being re-enabled while the player
        // stands on one of those blocks.
        while (player.currentBlockInfo.type == TerrainBlockType.WATER ||
         player.currentBlockInfo.type == TerrainBlockType.ENEMIE || 
         player.currentBlockInfo.type == TerrainBlockType.OBSTACLE||
         player.currentBlockInfo.mBlock.isHole ||
         player.mState == CrossyController.CrossyControllerState.Moving)
        {
            yield return null;
        }
        
        // Swiping stays off during the end routine and comes back after its 0.1 s wait.
        player.canswipe = false;
        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            OnlineManager.instance.SendEndPowerBySocket(player.currentBlockInfo);
        }
        yield return StartCoroutine("OnFinishCommonRoutine", player.currentBlockInfo);
        OnFinishedPower();
    }

    public IEnumerator CommonRoutine()
    {
        if (playSound)
        {
            AudioManager.instance.PlayClip("Characters", audioClipName);
        }
        yield return new WaitForSeconds(0.1f);

        // Flickering is timed to start 0.65 s before ExecuteKame's duration wait ends. For
        // example, with a duration of 5 it starts 4.45 s after the power begins, and the wait ends
        // at 5.1 s.
        StartCoroutine("FlickForFinish", MarketController.instance.GetItemByID(player.skinID).powerDurationValue - 0.65f);
        player.isInvisible = true;
        MarketController.instance.SetMaterialToCharacter(gameObject, powerMaterial);
        player.GetComponent<Collider>().enabled = false;
        if (player.isInTrunk)
        {
            // Unparenting stops the trunk from carrying the player, and the ground state is
            // cleared to match.
            player.transform.parent = null;
            player.currentTrunk = null;
            player._groundState = CrossyControllerGroundState.None;
        }
    }

    public IEnumerator OnFinishCommonRoutine(BlockInfo finishBlock)
    {
        player.isInvisible = false;
        player.GetComponent<Collider>().enabled = true;
        // The flicker is stopped before the material is restored; otherwise a pending flicker step
        // could put powerMaterial back.
        StopCoroutine("FlickForFinish");
        MarketController.instance.SetMaterialToCharacter(gameObject, normalMaterial);
        yield return new WaitForSeconds(0.1f);
        player.canswipe = true;
    }

    public override void OnJumpToBlock(BlockInfo block)
    {
        // Does not call the base method; it only records the target used by the online start
        // message.
        lastTargetBlock = block;
    }

    public override void ReceiveFinishPower(BlockInfo finishBlock)
    {
        StartCoroutine("OnFinishCommonRoutine", finishBlock);
    }

    public override void ReceiveExecutePower()
    {
        base.ReceiveExecutePower();
        StartCoroutine("CommonRoutine");
    }

    public IEnumerator FlickForFinish(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        float flickTime = 0.075f;
        // Flickers only while the player is attacking, on an unsafe block or moving. If none of
        // these holds at this point, no flicker happens at all. Each cycle takes 0.15 s and ends
        // on normalMaterial.
        while (attacking || player.currentBlockInfo.type == TerrainBlockType.WATER ||
          player.currentBlockInfo.type == TerrainBlockType.ENEMIE ||
          player.currentBlockInfo.type == TerrainBlockType.OBSTACLE ||
          player.currentBlockInfo.mBlock.isHole ||
          player.mState == CrossyController.CrossyControllerState.Moving)
        {
            MarketController.instance.SetMaterialToCharacter(gameObject, powerMaterial);
            yield return new WaitForSeconds(flickTime);
            MarketController.instance.SetMaterialToCharacter(gameObject, normalMaterial);
            yield return new WaitForSeconds(flickTime);
        }
    }
}
