/*
 * A charge power that is allowed only when the player's block x lies between 1 and 7. ExecuteKame
 * hides the side arrow, locks swiping, calls GetAvailableBlockInForward, sends lastTargetBlock in
 * online challenges, then waits for CommonRoutine. That routine turns the player up, plays the
 * attack with an explosion, breaks objects around the player and walks to lastTargetBlock. The
 * BeforeMoveToNewBlock override breaks the obstacles of any block the player is about to enter.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class ErenComponent : ControlledHabilitie
{
    public override void OnInitCharacter()
    {
        base.OnInitCharacter();
    }

    public override bool CheckCanExecute()
    {
        BlockInfo b = player.currentBlockInfo;

        // Both ends are excluded: x = 0 and x = 8 return false, as does any value outside that
        // range.
        if(b.x < 8 && b.x > 0)
        {
            return true;
        }

        return false;
    }

    public override void ResetPower()
    {
        // Only swiping is restored; this power never sets isBreaking.
        player.canswipe = true;

        StopAllCoroutines();

        base.ResetPower();
    }

    public IEnumerator ExecuteKame()
    {
        player.sideArrowActive = false;
        HUDController.instance.ShowSideArrow(false);

        player.canswipe = false;

        GetAvailableBlockInForward();

        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
        }

        yield return StartCoroutine("CommonRoutine");

        OnFinishedPower();

        ResetPower();
    }

    public IEnumerator CommonRoutine()
    {
        player.isPlacaje = true;

        if(player.lastLookDirection != CrossyDirectionController.SwipeDirection.Up)
        {
            player.FaceNewDirection(CrossyDirectionController.SwipeDirection.Up);
            // The quarter-second pause lets the turn finish before the attack plays; a player
            // already facing up skips it.
            yield return new WaitForSeconds(0.25f);
        }
        

        GetComponent<Animation>().Play("attack");
        
        var piE = PoolManager.Spawn("miniExplosion");
        piE.trans.position = transform.position;

        yield return new WaitForSeconds(0.75f);

        // Worked example: with a target 4 rows ahead and a 2.95 s attack clip, t is 2.0, and
        // WalkSomeDistance receives 2.0 / 4 = 0.5.
        int distance = lastTargetBlock.z - currentPowerBlockInfo.z;

        AudioManager.instance.PlayClip("Characters", "apeGrow");

        BreakAroundObjects(player.currentBlockInfo.playerPosition, 3f);

        float t = GetComponent<Animation>()["attack"].length - 0.95f;

        yield return StartCoroutine(WalkSomeDistance(lastTargetBlock, t/distance));

        yield return new WaitForSeconds(0.2f);

        player.isPlacaje = false;

        yield return new WaitForSeconds(0.01f);

        GetComponent<Animation>().Play("idle");
    }

    public override void ReceiveExecutePower()
    {
        StartCoroutine("CommonRoutine");
        base.ReceiveExecutePower();
    }

    public override void BeforeMoveToNewBlock(BlockInfo newBlock)
    {
        if (newBlock.mBlock != null)
        {
            newBlock.mBlock.BreakBlock(PlayersManager.instance.player == player, BREAK_TYPE.CHARACTER, BREAK_SIZE.MEDIUM, BREAK_FORCE.ALL_OBSTACLES_AND_ALL_ENEMIES, 1.5f, true);
        }
    }
}
