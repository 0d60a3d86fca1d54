/*
 * Jumps the character along jumpCurve to the target block while saltar plays. ExecuteKame locks
 * swiping and the collider, sets scaring, picks lastTargetBlock and reports it online. It waits
 * for CommonRoutine, then calls OnFinishedPower and ResetPower. ReceiveExecutePower only starts
 * CommonRoutine. CommonRoutine leaves the pose as it ends, and ResetPower's ResetAnimation brings
 * back idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PatoComponent : ControlledHabilitie
{
    public AnimationCurve jumpCurve;

    public override void ResetPower()
    {
        StopAllCoroutines();
        player.canswipe = true;
        player.scaring = false;
        player.GetComponent<Collider>().enabled = true;

        // This must follow StopAllCoroutines, which would otherwise stop it.
        StartCoroutine("ResetAnimation");
        base.ResetPower();
    }

    public IEnumerator ResetAnimation()
    {
        GetComponent<Animation>().Play("saltar");
        yield return new WaitForSeconds(.01f);
        GetComponent<Animation>().Play("idle");
    }

    public IEnumerator ExecuteKame()
    {
        player.sideArrowActive = false;
        player.canswipe = false;
        player.scaring = true;
        HUDController.instance.ShowSideArrow(false);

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

    public IEnumerator CommonRoutine()
    {
        if (player.lastLookDirection != CrossyDirectionController.SwipeDirection.Up)
        {
            player.FaceNewDirection(CrossyDirectionController.SwipeDirection.Up);
            yield return new WaitForSeconds(.25f);
        }

        GetComponent<Animation>().Play("saltar");
        yield return new WaitForSeconds(.5f);
        // The 0.5 s lead, this flight and the 0.25 s tail add up to the clip length: for a 2.0 s
        // saltar, 0.5 + 1.25 + 0.25 = 2.0 s. saltar must be longer than 0.75 s for the loop to
        // end.
        float lerpTime = GetComponent<Animation>()["saltar"].length - .75f;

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

        yield return new WaitForSeconds(.25f);
    }
}
