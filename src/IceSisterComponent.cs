/*
 * Slides the character to the target block after a short freeze animation, using the startPower
 * and DoPower clips and a straight lerp with no arc. ExecuteKame locks swiping and the collider,
 * sets scaring, picks lastTargetBlock and reports it online. It waits for CommonRoutine before
 * calling OnFinishedPower and ResetPower. CommonRoutine gives swiping and the collider back at its
 * own end, so the ReceiveExecutePower path, which only starts it, also ends with them restored.
 * ResetPower only clears scaring.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class IceSisterComponent : ControlledHabilitie
{
    public override void OnInitCharacter()
    {
        base.OnInitCharacter();
    }

    public override void ResetPower()
    {
        player.scaring = false;

        StopAllCoroutines();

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

        // The collider is turned off here as well, because ReceiveExecutePower runs this routine
        // without ExecuteKame's setup.
        player.GetComponent<Collider>().enabled = false;
        AudioManager.instance.PlayClip("Effects", "frozen");
        GetComponent<Animation>().Play("startPower");
        yield return new WaitForSeconds(0.3f);

        GetComponent<Animation>().Play("DoPower");
        yield return new WaitForSeconds(0.65f);

        float timer = 0;
        Vector3 initPosition = player.transform.position;
        // After facing up, the timeline is 0.3 + 0.65 s of animation, a 0.55 s slide, then 0.5 +
        // 0.3 + 0.01 s before control returns. That is about 2.31 s, or 2.56 s with the turn.
        float lerpTime = 0.55f;
        Vector3 lerpPosition = Vector3.zero;
        while (timer / lerpTime < 1f)
        {
            timer += Time.deltaTime;
            // With no curve, y also moves straight to the height of the target's playerPosition.
            lerpPosition = Vector3.Lerp(initPosition, lastTargetBlock.playerPosition, timer / lerpTime);
            player.transform.position = lerpPosition;

            yield return null;
        }

        yield return new WaitForSeconds(0.5f);

        AudioManager.instance.PlayClip("Characters", "childJump");
        yield return new WaitForSeconds(0.3f);

        GetComponent<Animation>().Play("startPower");
        yield return new WaitForSeconds(.01f);
        GetComponent<Animation>().Play("idle");

        player.canswipe = true;
        player.GetComponent<Collider>().enabled = true;
    }

    public override void ReceiveExecutePower()
    {
        StartCoroutine("CommonRoutine");
        base.ReceiveExecutePower();
    }
}
