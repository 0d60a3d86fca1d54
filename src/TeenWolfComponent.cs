/*
 * Runs a leap power: ExecuteKame disables swiping and the collider, picks the block ahead, sends
 * it over the socket in online challenges and awaits CommonRoutine, while ReceiveExecutePower runs
 * only the routine. CommonRoutine plays the attack clip and, between two waits, moves the player
 * in a straight line to the target, adding jumpCurve's height over the normalized flight time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TeenWolfComponent : ControlledHabilitie {

    public AnimationCurve jumpCurve;

	public override void ResetPower()
	{
		StopAllCoroutines();
        player.scaring = false;
        player.GetComponent<Collider>().enabled = true;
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

        // ResetPower here leaves canswipe alone, so swiping is turned back on before it runs.
        player.canswipe = true;
        OnFinishedPower();
        ResetPower();
	}

	public IEnumerator CommonRoutine()
    {
        if (player.lastLookDirection != CrossyDirectionController.SwipeDirection.Up)
        {
            player.FaceNewDirection(CrossyDirectionController.SwipeDirection.Up);
            yield return new WaitForSeconds(0.25f);
        }
        Vector3 initPosition = player.transform.position;
        float timer = 0f;
		
		GetComponent<Animation>().Play("attack");

		yield return new WaitForSeconds(0.55f);

        // The flight sits inside the clip: 0.55 s before, length - 1.2 s in the air and 0.65 s
        // after add up to the clip length, so a 2 s clip flies for 0.8 s.
        float lerpTime = (GetComponent<Animation>()["attack"].length - 1.2f);
		
		Vector3 lerpPosition = Vector3.zero;
		while(timer/lerpTime < 1f)
		{
			timer += Time.deltaTime;
			
			lerpPosition = Vector3.Lerp(initPosition, lastTargetBlock.playerPosition, timer/ lerpTime);
			lerpPosition.y = player.baseHeight + jumpCurve.Evaluate(timer/lerpTime);
			player.transform.position = lerpPosition;
			yield return null;
		}

		yield return new WaitForSeconds(0.65f);
		GetComponent<Animation>()["attack"].normalizedTime = 0;
        GetComponent<Animation>()["idle"].speed = 0;
		GetComponent<Animation>().Play("idle");
	}

    public override void ReceiveExecutePower()
    {
        StartCoroutine("CommonRoutine");

        base.ReceiveExecutePower();
    }
}
