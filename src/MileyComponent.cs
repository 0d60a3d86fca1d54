/*
 * Runs a forward dash power with a visible ball. CommonRoutine turns the character Up if needed,
 * shows the ball, plays "powerStart", then "powerExecution" during the walk to lastTargetBlock,
 * then "powerEnd", and finally idle. ExecuteKame sets the lock flags, picks the target with
 * GetAvailableBlockInForward, and sends it in OnlineChallenge games; after the routine it ends and
 * resets the power. ReceiveExecutePower runs only CommonRoutine.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MileyComponent : ControlledHabilitie
{
    public GameObject ball;

    public override void ResetPower()
    {
        player.scaring = false;
        player.isPlacaje = false;
        player.canswipe = true;
        StopAllCoroutines();
        ball.SetActive(false);

        base.ResetPower();
    }

    public IEnumerator ResetAnimation()
    {
        yield return new WaitForSeconds(0.01f);
        GetComponent<Animation>().Play("idle");

    }

    public IEnumerator ExecuteKame()
    {
        player.sideArrowActive = false;
        HUDController.instance.ShowSideArrow(false);
        player.canswipe = false;
        player.scaring = true;
        player.isPlacaje = true;

        GetAvailableBlockInForward();

        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
        }

        // ResetPower runs after the routine, so ball is already hidden by CommonRoutine; ResetPower
        // hides it when the routine was stopped early.
        yield return StartCoroutine("CommonRoutine");

        player.canswipe = true;

        OnFinishedPower();
        ResetPower();
    }

    public IEnumerator CommonRoutine()
    {
        // The 0.25 s turn wait is spent only when the character is not already looking Up.
        if (player.lastLookDirection != CrossyDirectionController.SwipeDirection.Up)
        {
            player.FaceNewDirection(CrossyDirectionController.SwipeDirection.Up);
            yield return new WaitForSeconds(0.25f);
        }

        ball.SetActive(true);

        GetComponent<Animation>().Play("powerStart");
        AudioManager.instance.PlayClip(ClipCategoryName.Effects.ToString(), ClipClips.rasenganAttack.ToString());

        // Waits the full powerStart clip length, so the dash begins when the start animation ends.
        yield return new WaitForSeconds(GetComponent<Animation>()["powerStart"].length);

        GetComponent<Animation>().Play("powerExecution");

        // Each block of the walk is given 0.12 s.
        yield return StartCoroutine(WalkSomeDistance(lastTargetBlock, 0.12f));

        GetComponent<Animation>().Play("powerEnd");

        yield return new WaitForSeconds(GetComponent<Animation>()["powerEnd"].length);

        yield return StartCoroutine("ResetAnimation");

        ball.SetActive(false);
    }

    public override void ReceiveExecutePower()
    {
        StartCoroutine("CommonRoutine");

        base.ReceiveExecutePower();
    }
}
