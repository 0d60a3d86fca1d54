/*
 * Runs a melee power whose timing, sounds, reach and stacking are set in the inspector.
 * ExecuteKame sets the breaking flag, locks swiping, reports the start block in online challenges
 * and waits for CommonRoutine. It then calls OnFinishedPower and ResetPower. ReceiveExecutePower
 * runs CommonRoutine alone. OnInitCharacter has to run before either path, because CommonRoutine
 * uses the Animation it caches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FastShootComponent : ControlledHabilitie
{
    [Header("Acumular bloques para romper")]
    public bool stackBreaks = true;

    public float attackSoundDelay;
    public float attackDelay = 1f;

    public int attackDistance;
    public int attackRange;

    new Animation animation;

    public string clipName;

    public string attackClipName;

    public override void OnInitCharacter()
    {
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
        if(VariablesGenerales.gameType == GameType.OnlineChallenge)
            OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
        yield return StartCoroutine("CommonRoutine");
        OnFinishedPower();
        ResetPower();
    }

    public IEnumerator CommonRoutine()
    {
        animation.Play("attack");
        if (!string.IsNullOrEmpty(clipName))
            AudioManager.instance.PlayClip("Characters", clipName);

        // The two waits add up to attackDelay, so the hit lands attackDelay seconds after the
        // start. With attackDelay 1 and attackSoundDelay 0.3, the second clip plays at 0.3 s and
        // ForwardAttack runs at 1 s.
        yield return new WaitForSeconds(attackSoundDelay);
        if (!string.IsNullOrEmpty(attackClipName))
            AudioManager.instance.PlayClip("Characters", attackClipName);
        yield return new WaitForSeconds(attackDelay - attackSoundDelay);

        ForwardAttack(player.lastLookDirection, attackDistance, attackRange, stackBreaks);
        // Idle is played only after the attack clip has finished, so this routine never cuts the
        // attack short.
        while(animation.IsPlaying("attack"))
            yield return null;

        animation.Play("idle");
    }

    public override void ReceiveExecutePower()
    {
        base.ReceiveExecutePower();
        StartCoroutine("CommonRoutine");
    }
}
