/*
 * Runs a configurable forward dash power. Inspector fields choose the start and end clips, how
 * long to wait on each, whether to face backwards, the sound, the walk clip and the time per
 * block. ExecuteKame locks swiping, sets scaring and isPlacaje, picks lastTargetBlock with
 * GetAvailableBlockInForward, and sends it in OnlineChallenge games. It then waits on
 * CommonRoutine and afterwards ends and resets the power. ReceiveExecutePower starts the same
 * CommonRoutine sequence for a received power.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlacajeComponent : ControlledHabilitie
{
    [Header("Start animation")]
    public string startAnimationName;               //animation name to play at start
    public float startAnimationDelay;               //time delay between animations
    public bool waitStartAnimation;                 //wait for animation to end before continue?

    [Header("End animation")]
    public string endAnimationName;                 //animation name to play at end
    public float endAnimationDelay;                 //same as startDelay
    public bool waitEndAnimation;                   //same

    public bool isWalkLoopAnimation;                //should the walk animation loop?
    public bool lookBack;                           //should the character look back when performing the attack?

    /// <summary>
    /// Extra wait after any turn, before the sound and the start clip.
    /// </summary>
    public float attackStartDelay = 0.1f;
    public string soundClipName = "rasenganAttack"; // clip name to play when CommonRoutine starts
    [Header("Duracion de movimiento por bloque")]
    public float stepDuration = 0.12f;

    [Header("Walk animation")]
    public string walkAnimation = "andar";

    public override void ResetPower()
    {
        player.scaring = false;
        player.isPlacaje = false;
        player.canswipe = true;
        StopAllCoroutines();

        base.ResetPower();
    }

    public IEnumerator ResetAnimation()
    {
        // Briefly replays the start clip for 0.01 s before going idle; with no start clip set it
        // just waits and goes idle.
        if (!string.IsNullOrEmpty(startAnimationName))
        {
            GetComponent<Animation>().Play(startAnimationName);
        }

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

        yield return StartCoroutine("CommonRoutine");

        OnFinishedPower();
        ResetPower();
    }

    public override void BeforeMoveToNewBlock(BlockInfo newBlock)
    {
        if (!isWalkLoopAnimation && !string.IsNullOrEmpty(walkAnimation)) GetComponent<Animation>().Play(walkAnimation); // without a looping walk animation, the walk animation is replayed on every step

        base.BeforeMoveToNewBlock(newBlock);
    }

    public IEnumerator CommonRoutine()
    {
        if (lookBack)
        {
            // With lookBack, the character turns Down but the recorded look direction is then set
            // to Up. This happens only when it was not already looking Down.
            if (player.lastLookDirection != CrossyDirectionController.SwipeDirection.Down)
            {
                player.FaceNewDirection(CrossyDirectionController.SwipeDirection.Down);
                yield return new WaitForSeconds(0.25f);
                player.lastLookDirection = CrossyDirectionController.SwipeDirection.Up;
            }
        }
        else
        {
            if (player.lastLookDirection != CrossyDirectionController.SwipeDirection.Up)
            {
                player.FaceNewDirection(CrossyDirectionController.SwipeDirection.Up);
                yield return new WaitForSeconds(0.25f);
            }
        }

        yield return new WaitForSeconds(attackStartDelay);

        if (!string.IsNullOrEmpty(soundClipName))
        {
            AudioManager.instance.PlayClip(ClipCategoryName.Effects.ToString(), soundClipName);
        }

        if (!string.IsNullOrEmpty(startAnimationName))
        {
            AnimationClip clip = GetComponent<Animation>()[startAnimationName].clip;
            if (clip != null)
            {
                GetComponent<Animation>().Play(clip.name);

                // Example: a 0.8 s start clip waits 0.8 s when waitStartAnimation is true,
                // otherwise startAnimationDelay. A clip that is null skips the clip and its wait
                // entirely.
                yield return new WaitForSeconds(waitStartAnimation ? clip.length : startAnimationDelay);
            }
        }

        // A looping walk clip is started once here; otherwise BeforeMoveToNewBlock replays it on
        // each step.
        if (isWalkLoopAnimation)
        {
            GetComponent<Animation>().Play(walkAnimation);
        }

        // stepDuration is passed to WalkSomeDistance as the time per block.
        yield return StartCoroutine(WalkSomeDistance(lastTargetBlock, stepDuration));

        if (!string.IsNullOrEmpty(endAnimationName))
        {
            AnimationClip clip = GetComponent<Animation>()[endAnimationName].clip;
            if (clip != null)
            {
                GetComponent<Animation>().Play(clip.name);

                yield return new WaitForSeconds(waitEndAnimation ? clip.length : endAnimationDelay);
            }
        }

        // With lookBack, the character is turned back Up after the end clip, with a 0.25 s wait
        // for the turn.
        if(lookBack)
        {
            player.FaceNewDirection(CrossyDirectionController.SwipeDirection.Up);
            yield return new WaitForSeconds(0.25f);
        }

        yield return StartCoroutine("ResetAnimation");
    }

    public override void ReceiveExecutePower()
    {
        StartCoroutine("CommonRoutine");

        base.ReceiveExecutePower();
    }
}
