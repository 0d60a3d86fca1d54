/*
 * Gives the character its own walk and idle clips, and a power that leaps along jumpCurve to the
 * target block while especial_Prince plays. ExecuteKame locks swiping and the collider, picks
 * lastTargetBlock, reports it online and waits for CommonRoutine. It then calls OnFinishedPower
 * and ResetPower, which unlocks both. Unlike the other jumps here, it leaves scaring and the side
 * arrow untouched. ReceiveExecutePower only starts CommonRoutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PrinceOfPComponent : ControlledHabilitie
{
    public AnimationCurve jumpCurve;

    public override void OnInitCharacter()
    {
        base.OnInitCharacter();
    }

    public override void PlayWalkAnimation()
    {
        GetComponent<Animation>().Play("andar_Prince");
    }

    public override void PlayIdleAnimation()
    {
        GetComponent<Animation>().Play("idle");
    }

    public override void ResetPower()
    {
        player.canswipe = true;
        player.GetComponent<Collider>().enabled = true;

        StopAllCoroutines();

        base.ResetPower();
    }

    public IEnumerator ExecuteKame()
    {
        player.canswipe = false;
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

        // The end of this routine sets the speed to 0, so it must be put back to 1 before each
        // play.
        GetComponent<Animation>()["especial_Prince"].speed = 1.0f;
        GetComponent<Animation>().Play("especial_Prince");
        yield return new WaitForSeconds(0.3f);

        AudioManager.instance.PlayClip("Effects", "swoosh_01");
        yield return new WaitForSeconds(0.3f);

        Vector3 initPosition = player.transform.position;
        // The flight starts 0.6 s into the clip and lasts its length less 0.75 s. With the 0.25 s
        // tail, a 2.0 s clip takes 0.6 + 1.25 + 0.25 = 2.1 s. The clip must be longer than 0.75 s
        // for the loop to end.
        float lerpTime = GetComponent<Animation>()["especial_Prince"].length - .75f;
        Vector3 lerpPosition = Vector3.zero;

        float timer = 0f;
        while (timer / lerpTime < 1f)
        {
            timer += Time.deltaTime;
            lerpPosition = Vector3.Lerp(initPosition, lastTargetBlock.playerPosition, timer / lerpTime);
            lerpPosition.y = player.baseHeight + jumpCurve.Evaluate(timer / lerpTime);
            player.transform.position = lerpPosition;

            yield return null;
        }

        yield return new WaitForSeconds(0.25f);

        // Rewinds and freezes the clip, and stops every clip before idle plays.
        GetComponent<Animation>()["especial_Prince"].speed = 0.0f;
        GetComponent<Animation>()["especial_Prince"].normalizedTime = 0.0f;
        GetComponent<Animation>().Stop();
        GetComponent<Animation>().Play("idle");

    }

    public override void ReceiveExecutePower()
    {
        StartCoroutine("CommonRoutine");
        base.ReceiveExecutePower();
    }
}
