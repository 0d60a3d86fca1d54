/*
 * Jumps the character forward in one arc to the target block and then breaks that block.
 * ExecuteKame locks swiping, sets scaring, turns the collider off, picks lastTargetBlock and sends
 * it online in online challenges. It then waits for CommonRoutine before calling OnFinishedPower
 * and ResetPower. ReceiveExecutePower only starts CommonRoutine. ResetPower restores swiping,
 * scaring and the collider, then replays a short animation reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChocoboComponent : ControlledHabilitie
{
    public AnimationCurve jumpCurve;

    public override void ResetPower()
    {
        StopAllCoroutines();
        player.canswipe = true;
        player.scaring = false;
        player.GetComponent<Collider>().enabled = true;

        // This is started after StopAllCoroutines, because that call would otherwise stop it at
        // once.
        StartCoroutine("ResetAnimation");
        base.ResetPower();
    }

    public IEnumerator ExecuteKame()
    {
        player.sideArrowActive = false;
        HUDController.instance.ShowSideArrow(false);

        player.canswipe = false;
        player.scaring = true;
        player.GetComponent<Collider>().enabled = false;

        GetAvailableBlockInForward();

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

    public IEnumerator ResetAnimation()
    {
        // Playing especial and then idle a moment later drops whatever pose the jump left.
        GetComponent<Animation>().Play("especial");
        yield return new WaitForSeconds(.01f);
        GetComponent<Animation>().Play("idle");
    }

    public IEnumerator CommonRoutine()
    {
        GetComponent<Animation>().Play("especial");
        if (player.lastLookDirection != CrossyDirectionController.SwipeDirection.Up)
        {
            player.FaceNewDirection(CrossyDirectionController.SwipeDirection.Up);
            yield return new WaitForSeconds(.25f);
        }

        Vector3 initPosition = player.transform.position;
        float timer = 0f;
        float lerpTime = 1f;
        Vector3 lerpPosition = Vector3.zero;
        // The target is read once, so the arc ends where lastTargetBlock was at take-off.
        Vector3 targetPosition = lastTargetBlock.playerPosition;
        while (timer / lerpTime < 1f)
        {
            timer += Time.deltaTime;
            lerpPosition = Vector3.Lerp(initPosition, targetPosition, timer / lerpTime);
            // Height comes from the curve added to baseHeight, not from the lerp. At a ratio of
            // 0.5 the body is halfway along x and z and at baseHeight plus jumpCurve(0.5).
            lerpPosition.y = player.baseHeight + jumpCurve.Evaluate(timer / lerpTime);
            player.transform.position = lerpPosition;

            yield return null;
        }

        // Breaks only after landing, when the target has a block object (a replayed power's row may be
        // gone). The first argument is true only when this is the local player, so a remote replay is
        // set apart from it.
        if (lastTargetBlock.mBlock != null)
        {
            lastTargetBlock.mBlock.BreakBlock(PlayersManager.instance.player == player, BREAK_TYPE.CHARACTER, BREAK_SIZE.MEDIUM, BREAK_FORCE.ALL_OBSTACLES_AND_ALL_ENEMIES, range: 1.5f, doEffect: true);
        }
    }
}
