/*
 * Runs a tap-to-explode power with no build-up animation. ExecuteKame locks swiping and slows the
 * camera. After 0.1 s it waits for a click whose camera raycast hits a block. It then sends the
 * chosen blocks in the online start message and breaks them at once in CommonRoutine. Remote
 * copies get the same block list through ReceiveExecutePower, so there is no separate end message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DevComponent : ControlledHabilitie
{
    public bool waitingHit;

    public LayerMask layerHit;

    public List<BlockInfo> attackBlocks;

    public override void ResetPower()
    {
        HUDController.instance.explosionUI.SetActive(false);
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
        // Polling for the tap begins only after this 0.1 s wait.
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine("WaitingHit");
        // Recorded after the tap, from the block the player is standing on, not from the block
        // that was clicked.
        lastTargetBlock = player.currentBlockInfo;
        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            // The start message already carries the picked blocks, because the explosion happens
            // right away on both sides.
            OnlineManager.instance.SendStartPowerBySocket(attackBlocks);
        }
        yield return StartCoroutine("CommonRoutine");
        // Empties the list once the explosion routine has returned; ResetPower then restores
        // swiping and the camera.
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

            if (Input.GetMouseButton(0))
            {
                Vector3 origin = CameraMovement.instance.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
                RaycastHit mHit;
                if (Physics.Raycast(origin, CameraMovement.instance.transform.forward, out mHit, 50, layerHit))
                {
                    // One hit adds one block and ends the polling loop.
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
        foreach (BlockInfo b in attackBlocks)
        {
            if (b.mBlock == null)
            {
                // A missing mBlock stops Explode before later blocks and before the effect spawn.
                return;
            }
            b.mBlock.BreakBlock(PlayersManager.instance.player == player, BREAK_TYPE.CHARACTER,BREAK_SIZE.BIG, BREAK_FORCE.ALL_OBSTACLES_AND_ALL_ENEMIES,3.5f,true);
        }

        PoolManager.Spawn("explosion_effect", attackBlocks[0].playerPosition + Vector3.up * 0.1f);
    }

    public override void ReceiveExecutePower(List<BlockInfo> blocks)
    {
        // The received list is assigned by reference, not copied.
        attackBlocks = blocks;
        StartCoroutine("CommonRoutine");
        base.ReceiveExecutePower();
    }

    public IEnumerator CommonRoutine()
    {
        // The whole effect of the power is Explode, followed by a single frame's yield.
        Explode();
        yield return null;
    }
}
