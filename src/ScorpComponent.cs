/*
 * Runs a forward attack configured in the inspector. It uses clipName for the sound, attackDelay
 * before the hit, attackDistance for its reach and stackBreaks as an option. OnInitCharacter
 * caches the Animation that CommonRoutine uses. CommonRoutine plays the attack clip, hits after
 * the delay, waits for the clip to end and returns to idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScorpComponent : ControlledHabilitie
{
    public int attackDistance;
    private Animation animation;
    public string clipName;
    public float attackDelay = 1f;
    public bool stackBreaks = true;

    public override void OnInitCharacter()
    {
        // CommonRoutine depends on this cached Animation, so this must run before the power is
        // used.
        animation = GetComponent<Animation>();
    }

    public override void ResetPower()
    {
        player.isBreaking = false;
        player.canswipe = true;
        StopAllCoroutines();
        base.ResetPower();
    }

    public IEnumerator ExecuteKame()
    {
        player.isBreaking = true;
        player.canswipe = false;
        lastTargetBlock = player.currentBlockInfo;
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
        animation.Play("attack");
        // The sound is optional; an empty clipName plays nothing.
        if (!string.IsNullOrEmpty(clipName))
        {
            AudioManager.instance.PlayClip("Characters", clipName);
        }
        yield return new WaitForSeconds(attackDelay);
        ForwardAttack(player.lastLookDirection, attackDistance, 0, stackBreaks);
        // If the clip is shorter than attackDelay, this loop ends at once.
        while (animation.IsPlaying("attack"))
        {
            yield return null;
        }
        animation.Play("idle");
    }

    public override void ReceiveExecutePower()
    {
        base.ReceiveExecutePower();
        StartCoroutine("CommonRoutine");
    }
}
