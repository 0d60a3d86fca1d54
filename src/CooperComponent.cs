/*
 * Runs a dig-and-emerge power: ExecuteKame marks the player busy (canswipe off, scaring and
 * isPlacaje on), picks the jump target, starts the camera, sends the target over the socket in
 * online challenges and awaits CommonRoutine, then finishes and calls ResetPower, which clears
 * those flags and stops running coroutines. CommonRoutine digs into the current power block, hides
 * it partway through the clip, then reappears one row short of the target and slides onto it.
 * ReceiveExecutePower runs the same routine for a power started elsewhere.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class CooperComponent : ControlledHabilitie {

    public override void ResetPower()
    {
        player.isPlacaje = false;
        player.scaring = false;
        player.canswipe = true;
        
        StopAllCoroutines();
        base.ResetPower();
    }

    public IEnumerator ExecuteKame()
    {
        player.canswipe = false;
        player.scaring = true;
        player.isPlacaje = true;
        GetBlockForJump();

        // The camera time is 1.25 s, or 1.5 s when the character must first turn up.
        float camTime = 1.25f;
        if (player.lastLookDirection != CrossyDirectionController.SwipeDirection.Up)
        {
            camTime += 0.25f;
        }
        CameraMovement.instance.StartCoroutine(CameraMovement.instance.MoveToFocus(lastTargetBlock.z, camTime, 1.25f));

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
        if (player.lastLookDirection != CrossyDirectionController.SwipeDirection.Up)
        {
            player.FaceNewDirection(CrossyDirectionController.SwipeDirection.Up);
            yield return new WaitForSeconds(0.25f);
        }

        GetComponent<Animation>().Play("start_attack");
        AudioManager.instance.PlayClip("Characters", "dirt");

        var animTime = GetComponent<Animation>()["start_attack"].length;
        // The block is hidden two thirds into the dig clip: a 1.5 s clip hides it at 1.0 s, and
        // the next wait covers the remaining 0.5 s.
        var waitTime = animTime / 1.5f;

        yield return new WaitForSeconds(waitTime);
        currentPowerBlockInfo.mBlock.ShowBlock(false);

        yield return new WaitForSeconds(animTime - waitTime);
        // The dug block is shown again once the dig clip ends, unless it is a hole.
        if (!currentPowerBlockInfo.mBlock.isHole)
        {
            currentPowerBlockInfo.mBlock.ShowBlock();
        }

        yield return new WaitForSeconds(0.5f);
        GetComponent<Animation>().Play("end_attack");
        // The character appears one row behind the target, and the block at x, z - 1 is hidden,
        // with any obstacle on it broken, before the slide onto the target.
        player.transform.position = lastTargetBlock.playerPosition -Vector3.forward;
        var z = lastTargetBlock.z - 1;
        BlockInfo appearBlock = CrossyUtilities.GetBlock(lastTargetBlock.x, z);
        if (appearBlock != null && appearBlock.mBlock != null)
        {
            appearBlock.mBlock.ShowBlock(false);

            if (appearBlock.mBlock.hasObstacle)
            {
                appearBlock.mBlock.BreakBlock(PlayersManager.instance.player == player, BREAK_TYPE.CHARACTER, BREAK_SIZE.BLOCK, BREAK_FORCE.OBSTACLES, 1.5f);
            }
        }
        yield return player.transform.DOMove(lastTargetBlock.playerPosition, GetComponent<Animation>()["end_attack"].length).WaitForCompletion();

        // The emerge block stays hidden when it lies in a water row.
        if (appearBlock != null && appearBlock.mBlock != null && appearBlock.row.type != TerrainRowType.WATER)
        {
            appearBlock.mBlock.ShowBlock();
            
        }
        while (GetComponent<Animation>().IsPlaying("end_attack"))
        {
            yield return null;
        }

        GetComponent<Animation>().Play("idle");
    }
}
