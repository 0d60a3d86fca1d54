/*
 * Flies the character forward as a power: it turns to face up, lifts the body 2 units, travels to
 * the target block while airborne, then descends to height 0.5 and settles into a still idle pose.
 * ExecuteKame is the local entry. It locks swiping and the collider, picks the target, reports it
 * online, runs CommonRoutine and then finishes and resets. ReceiveExecutePower only starts
 * CommonRoutine and does not wait for it. CommonRoutine keeps lastBaseHeight so that
 * player.baseHeight can be given back after the flight.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class BatmanComponent : ControlledHabilitie
{
    public AnimationCurve flyCurve;

    /// <summary>
    /// Holds player.baseHeight from before take-off; CommonRoutine writes it back as its last step.
    /// </summary>
    private float lastBaseHeight;

    private AnimationCurve curCurve;

    public override void ResetPower()
    {
        // StopAllCoroutines ends any flight still running on this component before the collider is
        // turned back on.
        StopAllCoroutines();
        player.GetComponent<Collider>().enabled = true;
        base.ResetPower();
    }

    public IEnumerator ExecuteKame()
    {
        player.sideArrowActive = false;
        HUDController.instance.ShowSideArrow(false);

        player.canswipe = false;
        player.GetComponent<Collider>().enabled = false;

        GetAvailableBlockInForward();

        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
        }

        yield return StartCoroutine("CommonRoutine");

        player.canswipe = true;

        OnFinishedPower();

        // ResetPower comes last because its StopAllCoroutines would also end this coroutine if it
        // runs on this component.
        ResetPower();
    }

    public IEnumerator ResetAnimation()
    {
        yield return new WaitForSeconds(.01f);
        GetComponent<Animation>().Play("idle");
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

        lastBaseHeight = player.baseHeight;

        AudioManager.instance.PlayClip("Characters", "fly_start_swoosh");
        GetComponent<Animation>().Play("fly_start");
        // Take-off starts 0.3 s before fly_start ends, so for a 1.0 s clip the wait is 0.7 s.
        yield return new WaitForSeconds(GetComponent<Animation>()["fly_start"].length - 0.3f);

        float lerpTime = 0.15f;
        Vector3 lerpPosition = Vector3.zero;
        Vector3 initPosition = player.transform.position;
        Vector3 finalPosition = initPosition + Vector3.up * 2.0f;
        float timer = 0;
        // Vector3.Lerp clamps its factor, so the frame that carries timer past lerpTime places the
        // body exactly 2 units up; with 0.05 s frames this takes three frames.
        while (timer / lerpTime < 1f)
        {
            timer += Time.deltaTime;
            lerpPosition = Vector3.Lerp(initPosition, finalPosition, timer / lerpTime);
            player.transform.position = lerpPosition;

            yield return null;
        }

        yield return new WaitForSeconds(.15f);

        // baseHeight follows the raised height while WalkSomeDistance runs, and is given back from
        // lastBaseHeight at the end.
        player.baseHeight = player.transform.position.y;

        GetComponent<Animation>().Play("fly_idle");
        yield return StartCoroutine(WalkSomeDistance(lastTargetBlock, 0.12f));

        GetComponent<Animation>().Play("fly_end");
        AudioManager.instance.PlayClip("Characters", "fly_end_swoosh");

        lerpTime = GetComponent<Animation>()["fly_end"].length;
        lerpPosition = Vector3.zero;
        initPosition = player.transform.position;
        // The descent keeps x and z, ends at height 0.5 and lasts as long as fly_end.
        finalPosition = new Vector3(initPosition.x, 0.5f, initPosition.z);
        timer = 0;
        while (timer / lerpTime < 1f)
        {
            timer += Time.deltaTime;
            lerpPosition = Vector3.Lerp(initPosition, finalPosition, timer / lerpTime);

            player.transform.position = lerpPosition;
            yield return null;
        }

        GetComponent<Animation>()["fly_start"].normalizedTime = 0;
        GetComponent<Animation>().Stop("fly_end");
        // With speed 0, idle holds one pose rather than looping.
        GetComponent<Animation>()["idle"].speed = 0;
        GetComponent<Animation>().Play("idle");

        player.baseHeight = lastBaseHeight;
    }
}
