/*
 * Runs a targeted explosion power. ExecuteKame blocks swiping, makes the camera follow slowly and
 * marks the player as breaking. It then plays the start animation and waits, frame by frame, for a
 * click whose camera raycast hits a block. Finally it breaks the chosen block and plays the finish
 * animation. attackBlocks is the state shared by WaitingHit, Explode and ReceiveFinishPower. In
 * online challenges the start and end are sent by socket, and the other side replays them through
 * ReceiveExecutePower and ReceiveFinishPower.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BannerComponent : ControlledHabilitie
{
    public bool waitingHit;

    public LayerMask layerHit;

    public List<BlockInfo> attackBlocks;

    public override void ResetPower()
    {
        HUDController.instance.explosionUI.SetActive(false);
        // Cancels a WaitingHit loop or animation routine that is still running, so a reset in the
        // middle of the power does not leave the selection polling.
        StopAllCoroutines();
        player.isBreaking = false;
        player.canswipe = true;
        CameraMovement.instance.slowFollow = false;
        base.ResetPower();
    }

    public IEnumerator ExecuteKame()
    {
        attackBlocks = new List<BlockInfo>();
        player.canswipe = false;
        CameraMovement.instance.slowFollow = true;
        player.isBreaking = true;
        lastTargetBlock = player.currentBlockInfo;
        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
        }
        // Coroutines are started by method name, so renaming CommonRoutine, WaitingHit or
        // OnFinishCommonRoutine breaks these calls without a compile error.
        yield return StartCoroutine("CommonRoutine");
        yield return StartCoroutine("WaitingHit");
        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            // Sent only after WaitingHit has filled attackBlocks, so the message carries the block
            // the player picked.
            OnlineManager.instance.SendEndPowerBySocket(attackBlocks);
        }
        // OnFinishCommonRoutine takes no parameter: it reads the attackBlocks field.
        yield return StartCoroutine("OnFinishCommonRoutine");
        attackBlocks.Clear();
        OnFinishedPower();
        ResetPower();        
    }

    public IEnumerator WaitingHit()
    {
        waitingHit = true;
        HUDController.instance.explosionUI.SetActive(true);
        while (waitingHit)
        {
           
            // GetMouseButton stays true while the button is held, so the raycast is retried every
            // frame until it hits something on layerHit.
            if (Input.GetMouseButton(0))
            {
                Vector3 origin = CameraMovement.instance.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
                RaycastHit mHit;
                // The ray starts at the pointer's world point and runs along the camera's forward
                // axis, up to 50 units, against layerHit only.
                if (Physics.Raycast(origin, CameraMovement.instance.transform.forward, out mHit, 50, layerHit))
                {
                    // Exactly one block is added per hit, and the loop ends on that same frame.
                    attackBlocks.Add((mHit.collider.GetComponent<Block>()).mInfo);
                    waitingHit = false;
                }
            }
            yield return null;
        }
        HUDController.instance.explosionUI.SetActive(false);
    }

    public void Explode()
    {
        foreach(BlockInfo b in attackBlocks)
        {
            // A block whose mBlock is gone ends Explode at once: later blocks are not broken and
            // no explosion effect spawns.
            if (b.mBlock == null)
            {
                return;
            }
            // The first argument is true only when this component's player is the local player
            // held by PlayersManager.
            b.mBlock.BreakBlock(PlayersManager.instance.player == player, BREAK_TYPE.CHARACTER,BREAK_SIZE.BIG, BREAK_FORCE.ALL_OBSTACLES_AND_ALL_ENEMIES,3.5f,true);
        }

        // The effect is placed 0.1 units above the first block's playerPosition, so attackBlocks
        // must hold at least one entry here.
        PoolManager.Spawn("explosion_effect", attackBlocks[0].playerPosition + Vector3.up * 0.1f);
    }

    public override void ReceiveExecutePower()
    {
        StartCoroutine("CommonRoutine");
        base.ReceiveExecutePower();
    }

    public IEnumerator CommonRoutine()
    {
        gameObject.GetComponent<Animation>().Play("attack_start");
        while (gameObject.GetComponent<Animation>().IsPlaying("attack_start"))
        {
            yield return null;
        }
        gameObject.GetComponent<Animation>().Play("attack");
        yield return null;
    }

    public override void ReceiveFinishPower(List<BlockInfo> blocks)
    {
        // The received list replaces the field by reference, and OnFinishCommonRoutine then
        // explodes those blocks.
        attackBlocks = blocks;
        StartCoroutine("OnFinishCommonRoutine");
    }

    public IEnumerator OnFinishCommonRoutine()
    {
        Explode();
        gameObject.GetComponent<Animation>().Play("attack_finish");
        while (gameObject.GetComponent<Animation>().IsPlaying("attack_finish"))
        {
            yield return null;
        }
        // A short pause after the finish clip ends, before returning to idle.
        yield return new WaitForSeconds(0.01f);
        gameObject.GetComponent<Animation>().Play("idle");
    }
}
