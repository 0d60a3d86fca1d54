/*
 * Switches the character between two mesh sets and two pairs of idle/walk clips for a timed power.
 * While the power lasts it sets player.isBreaking, so jumps break blocks or clear obstacles.
 * ExecuteKame is the local path: it records the target, sends it when the game type is
 * OnlineChallenge, waits on CommonRoutine, then ends and resets the power. ReceiveExecutePower
 * runs only CommonRoutine, which resets on its own for a player other than
 * PlayersManager.instance.player. CanJumpToBlock, OnJumpToBlock and OnFalseJumpToBlock act on
 * isBreaking, the flag CommonRoutine raises and ResetPower lowers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BeastComponent : ControlledHabilitie
{
    public GameObject[] normalMeshes;
    public GameObject[] beastMeshes;

    public SkinnedMeshRenderer mf;

    public AnimationClip idleBeast;
    public AnimationClip walkBeast;
    public AnimationClip idleNormal;
    public AnimationClip walkNormal;

    public AnimationCurve aplastarCurve;

    public bool isBeast;

    /// <summary>
    /// Restores normal form by hiding the beast meshes, showing the normal ones, and replacing the
    /// "idle" and "andar" clips with the normal clips, so later Play("idle") calls use the normal
    /// pose. StopAllCoroutines ends a running CommonRoutine before its timer, but a CreateEffect
    /// already scheduled by Invoke is not a coroutine and still fires.
    /// </summary>
    public override void ResetPower()
    {
        player.isBreaking = false;
        isBeast = false;

        SetObjects(false, beastMeshes);
        SetObjects(true, normalMeshes);

        GetComponent<Animation>().RemoveClip("idle");
        GetComponent<Animation>().RemoveClip("andar");

        GetComponent<Animation>().AddClip(idleNormal,"idle");
        GetComponent<Animation>().AddClip(walkNormal,"andar");

        StopAllCoroutines();

        base.ResetPower();
    }

    public IEnumerator ExecuteKame()
    {
        // The target is the block the player stands on, not a block ahead.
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
        base.ReceiveExecutePower();
        StartCoroutine("CommonRoutine");
    }

    public override bool CanJumpToBlock()
    {
        // While breaking, every jump is allowed; otherwise the base rule decides.
        if(player.isBreaking)
        {
            return true;
        }

        return base.CanJumpToBlock();
    }

    public override void OnJumpToBlock(BlockInfo block)
    {
        if(!player.isBreaking) return;
        if(block.mBlock == null) return;

        lastTargetBlock = block;

       
            // An obstacle is removed after a delay through AplastarObstaculo instead of the block
            // being broken. The last argument of OnBreakBlock is true only when this component
            // belongs to the local player.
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
        if(!player.isBreaking) return;
        if(block.mBlock == null) return;

        lastTargetBlock = block;

        
            if (lastTargetBlock.mBlock != null)
            {
                lastTargetBlock.mBlock.OnBreakBlock(BREAK_TYPE.CHARACTER, BREAK_FORCE.OBSTACLES, PlayersManager.instance.player == player);

            }
        
    }

    public IEnumerator CommonRoutine()
    {
        AudioManager.instance.PlayClip(ClipCategoryName.Characters.ToString(), ClipClips.maui.ToString());

        PoolItem pi = PoolManager.Spawn("miniExplosion");
        pi.trans.position = player.currentBlockInfo.pos + Vector3.up * 1;

        yield return new WaitForSeconds(0.1f);

        GetComponent<Animation>().AddClip(idleBeast,"idle");
        GetComponent<Animation>().AddClip(walkBeast,"andar");

        isBeast = true;
        player.canswipe = true;
        player.isBreaking = true;

        SetObjects(true, beastMeshes);
        SetObjects(false, normalMeshes);
       
        // The beast form lasts powerDurationValue seconds of the current skin's market item; e.g.
        // a value of 5 gives 5 s between the two miniExplosion spawns.
        yield return new WaitForSeconds(MarketController.instance.GetItemByID(player.skinID).powerDurationValue);

        AudioManager.instance.PlayClip(ClipCategoryName.Characters.ToString(), ClipClips.maui.ToString());

        PoolItem pi2 = PoolManager.Spawn("miniExplosion");
        pi2.trans.position = player.currentBlockInfo.pos + Vector3.up * 1;

        yield return new WaitForSeconds(0.1f);

        SetObjects(false, beastMeshes);
        SetObjects(true, normalMeshes);

        // ResetPower stops every coroutine, this one and a waiting ExecuteKame included, so only the
        // replay resets here; the owner's ExecuteKame ends the power and resets after it.
        if (player != PlayersManager.instance.player) ResetPower();

        GetComponent<Animation>().Play("idle");
    }

    public void AplastarObstaculo()
    {
        // Removal is deferred 0.1 s, and CreateEffect then rechecks the player's current block at
        // that moment, so nothing happens if the player has no block or the obstacle is already
        // gone.
        Invoke("CreateEffect",0.1f);       
    }

    void CreateEffect()
    {
         if (player.currentBlockInfo.mBlock == null) return;
        if (!player.currentBlockInfo.mBlock.hasObstacle) return;

        player.currentBlockInfo.mBlock.OnRemoveObstacle(true);
    }

    /// <summary>
    /// Sets every part in list active or inactive. Whether the part is shown or hidden, each one
    /// with a SkinnedMeshRenderer also gets the current skin's diffuse material.
    /// </summary>
    public void SetObjects(bool set, GameObject[] list)
    {
        foreach(GameObject part in list)
        {
            part.SetActive(set);

            if(part.GetComponent<SkinnedMeshRenderer>())
            {
                part.GetComponent<SkinnedMeshRenderer>().material = MarketController.instance.GetItemByID(player.skinID).diffuseMaterial;
            }
        }
    }
}
