/*
 * Carries the character forward on a group of fans. fansGroup is parented to this transform when
 * idle and is detached and slid in from behind while the player is lifted. It is then reattached
 * so it moves with the player during the walk, and finally detached to slide ahead and be hidden.
 * ExecuteKame locks swiping, sets scaring and isPlacaje, picks the target, sends it in
 * OnlineChallenge games, waits on CommonRoutine, and then ends and resets the power. ResetPower
 * hides and reattaches the group, so an interrupted run leaves it on the character.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class YoutuberComponent : ControlledHabilitie
{
    public Transform fansGroup;

    public override void ResetPower()
    {

        fansGroup.gameObject.SetActive(false);
        fansGroup.transform.parent = transform;
        player.scaring = false;
        player.isPlacaje = false;
        player.canswipe = true;
        StopAllCoroutines();

        base.ResetPower();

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

    public IEnumerator CommonRoutine()
    {
        fansGroup.transform.localEulerAngles = new Vector3(0, -90, 0);
        fansGroup.transform.localPosition = Vector3.zero;

        var lastDir = player.lastLookDirection;

        if (lastDir != CrossyDirectionController.SwipeDirection.Up)
        {
            player.FaceNewDirection(CrossyDirectionController.SwipeDirection.Up);
            yield return new WaitForSeconds(0.25f);
        }

        Vector3 currentPos = player.transform.position;
        currentPos.y -= 0.5f;
        // The group starts 0.5 below the player and 7 units behind on Z.
        fansGroup.position = currentPos - Vector3.forward * 7;

        fansGroup.gameObject.SetActive(true);
        fansGroup.transform.parent = null;

        float height = 1.2f;

        player.transform.DOMove(currentPos + Vector3.up * height, 0.15f).SetDelay(0.75f); //lifts the player onto the fans

        // The returned wait object is not yielded, so the 1 s slide runs while the routine keeps
        // its own timers. The waits of 0.4 + 0.45 + 0.15 s also add up to 1 s, so the group
        // arrives as it is reattached. The lift (0.75 s delay, 0.15 s long) finishes at 0.9 s.
        fansGroup.DOMove(currentPos, 1).SetEase(Ease.Linear).WaitForCompletion(); 

        yield return new WaitForSeconds(0.4f);

        AudioManager.instance.PlayClip(ClipCategoryName.ambient.ToString(), ClipClips.crowd.ToString());

        yield return new WaitForSeconds(0.45f);

        GetComponent<Animation>().Play("sentado");

        yield return new WaitForSeconds(0.15f);

        fansGroup.transform.parent = transform;

        yield return StartCoroutine(WalkSomeDistance(lastTargetBlock, 0.12f));

        fansGroup.transform.parent = null;

        // The player drops to baseHeight over 0.15 s while the detached group slides 8 units
        // forward, 0.5 above that height.
        currentPos = player.transform.position;
        currentPos.y = player.baseHeight;
        player.transform.DOMove(currentPos, 0.15f);
        currentPos.y += 0.5f;
        fansGroup.DOMove(currentPos + Vector3.forward * 8, 0.8f).SetEase(Ease.Linear);

        yield return new WaitForSeconds(0.15f);

        GetComponent<Animation>().Play("idle");

        yield return new WaitForSeconds(0.5f);

        fansGroup.gameObject.SetActive(false);
        fansGroup.transform.parent = transform;
    }

    public override void ReceiveExecutePower()
    {
        StartCoroutine("CommonRoutine");

        base.ReceiveExecutePower();
    }

    /// <summary>
    /// Tweens only world Z to the block's z over a fixed 0.12 s and leaves X and Y alone, so a
    /// raised Y stays raised.
    /// </summary>
    public override IEnumerator MoveToBlock(BlockInfo moveBlock, float duration)
    {
        yield return player.transform.DOMoveZ(moveBlock.z, 0.12f).WaitForCompletion();
    }
}
