/*
 * Makes a configurable jump power: the clip name and the delays around the flight are set per
 * character, and the body follows jumpCurve to the target block. ExecuteKame locks swiping, sets
 * scaring, hides the side arrow, picks lastTargetBlock and reports it online. It waits for
 * CommonRoutine before calling OnFinishedPower and ResetPower. CommonRoutine turns the collider
 * off and back on itself, so the ReceiveExecutePower path, which only starts it, does the same.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SimpleJumpComponent : ControlledHabilitie
{
    public AnimationCurve jumpCurve;

    public string jumpAnimationName = "saltar";

    /// <summary>
    /// Seconds of the clip that pass before the body leaves the ground; endJumpDelay is the time
    /// spent after landing.
    /// </summary>
    public float startJumpDelay = 0.5f;
    public float endJumpDelay = 0.25f;

    public override void ResetPower()
    {
        StopAllCoroutines();
        player.canswipe = true;
        player.scaring = false;

        base.ResetPower();
    }

    public IEnumerator ExecuteKame()
    {
        player.sideArrowActive = false;
        player.canswipe = false;
        player.scaring = true;
        HUDController.instance.ShowSideArrow(false);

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

    public IEnumerator CommonRoutine()
    {
        player.GetComponent<Collider>().enabled = false;

        if (player.lastLookDirection != CrossyDirectionController.SwipeDirection.Up)
        {
            player.FaceNewDirection(CrossyDirectionController.SwipeDirection.Up);
            yield return new WaitForSeconds(.25f);
        }

        GetComponent<Animation>().Play(jumpAnimationName);
        yield return new WaitForSeconds(startJumpDelay);
        // The flight fills the clip between the two delays, so with the defaults a 1.75 s clip
        // gives a 1.0 s flight. The clip must be longer than the two delays together for the loop
        // to end.
        float lerpTime = GetComponent<Animation>()[jumpAnimationName].length - (startJumpDelay + endJumpDelay);

        Vector3 initPosition = player.transform.position;
        float timer = 0f;
        Vector3 lerpPosition = Vector3.zero;
        Vector3 targetPosition = lastTargetBlock.playerPosition;
        while (timer / lerpTime < 1f)
        {
            timer += Time.deltaTime;
            lerpPosition = Vector3.Lerp(initPosition, targetPosition, timer / lerpTime);
            lerpPosition.y = player.baseHeight + jumpCurve.Evaluate(timer / lerpTime);
            player.transform.position = lerpPosition;

            yield return null;
        }

        yield return new WaitForSeconds(endJumpDelay);
        player.GetComponent<Collider>().enabled = true;

        // Briefly plays the jump clip and then idle to leave the jump pose.
        GetComponent<Animation>().Play(jumpAnimationName);
        yield return new WaitForSeconds(.01f);
        GetComponent<Animation>().Play("idle");
    }
}
