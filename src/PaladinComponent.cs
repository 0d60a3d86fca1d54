/*
 * Dashes the character to the target block with a sword animation, moving it in one step rather
 * than along a path, then breaks the block. ExecuteKame sets isPlacaje, scaring and the swipe
 * lock, picks the block with GetBlockForJump, and starts a camera move towards the block's z. It
 * reports the block online, then waits for CommonRoutine plus 0.45 s before finishing. ResetPower
 * clears those three flags.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PaladinComponent : ControlledHabilitie
{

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

        // This matches the 0.95 s that CommonRoutine waits before moving the player. The extra
        // 0.25 s covers the turn to face up, so a sideways start gives 1.2 s.
        float camTime = 0.95f;
        if (player.lastLookDirection != CrossyDirectionController.SwipeDirection.Up)
        {
            camTime += 0.25f;
        }

        CameraMovement.instance.StartCoroutine(CameraMovement.instance.MoveToFocus(lastTargetBlock.z, camTime, 0.45f));

        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
        }

        yield return StartCoroutine("CommonRoutine");

        yield return new WaitForSeconds(0.45f);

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
            yield return new WaitForSeconds(.25f);
        }

        GetComponent<Animation>().Play("especial");
        AudioManager.instance.PlayClip("Characters", "sword_attack");
        yield return new WaitForSeconds(0.95f);

        AudioManager.instance.PlayClip("Characters", "sword_finish");
        // The body moves straight to the target with no interpolation.
        player.transform.position = lastTargetBlock.playerPosition;

        yield return new WaitForSeconds(0.1f);

        if (lastTargetBlock.mBlock != null)
        {
            lastTargetBlock.mBlock.BreakBlock(PlayersManager.instance.player == player, BREAK_TYPE.CHARACTER, BREAK_SIZE.MEDIUM, BREAK_FORCE.ALL_OBSTACLES_AND_ALL_ENEMIES, range: 1.5f, doEffect: true);
        }

        // Waits for the rest of especial before idle, so the attack is not cut short.
        while (GetComponent<Animation>().IsPlaying("especial"))
        {
            yield return null;
        }

        GetComponent<Animation>().Play("idle");
    }
}
