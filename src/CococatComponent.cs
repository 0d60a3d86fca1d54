/*
 * Jumps the character to the target block along jumpCurve while the saltar clip plays, without
 * breaking any block. ExecuteKame locks swiping and the collider, sets scaring, picks
 * lastTargetBlock and reports it online in online challenges. It waits for CommonRoutine, then
 * calls OnFinishedPower and ResetPower, which gives the locks back. ReceiveExecutePower only
 * starts CommonRoutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CococatComponent : ControlledHabilitie
{
    public AnimationCurve jumpCurve;

    public override void ResetPower()
    {
        StopAllCoroutines();
        player.canswipe = true;
        player.scaring = false;
        player.GetComponent<Collider>().enabled = true;

        base.ResetPower();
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

    public IEnumerator CommonRoutine()
    {
        if (player.lastLookDirection != CrossyDirectionController.SwipeDirection.Up)
        {
            player.FaceNewDirection(CrossyDirectionController.SwipeDirection.Up);
            yield return new WaitForSeconds(.25f);
        }

        Vector3 initPosition = player.transform.position;
        float timer = 0f;
        GetComponent<Animation>().Play("saltar");
        yield return new WaitForSeconds(0.3f);
        // The jump starts 0.3 s into saltar and lasts the clip's length less 0.5 s, so a 1.5 s
        // clip gives a 1.0 s jump that ends 0.2 s before the clip does. saltar must run longer
        // than 0.5 s for the ratio to reach 1.
        float lerpTime = GetComponent<Animation>()["saltar"].length - .5f;
        Vector3 lerpPosition = Vector3.zero;
        while (timer / lerpTime < 1f)
        {
            timer += Time.deltaTime;
            // playerPosition is read every frame, so if the target moves during the jump the body
            // follows it.
            lerpPosition = Vector3.Lerp(initPosition, lastTargetBlock.playerPosition, timer / lerpTime);
            lerpPosition.y = player.baseHeight + jumpCurve.Evaluate(timer / lerpTime);
            player.transform.position = lerpPosition;

            yield return null;
        }

        yield return new WaitForSeconds(.25f);

        GetComponent<Animation>()["saltar"].normalizedTime = 0;
        GetComponent<Animation>()["idle"].speed = 0;
        GetComponent<Animation>().Play("idle");
    }

    public override void ReceiveExecutePower()
    {
        StartCoroutine("CommonRoutine");
        base.ReceiveExecutePower();
    }
}
