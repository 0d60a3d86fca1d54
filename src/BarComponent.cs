/*
 * Drives a loop power that lifts the player, carries them toward lastTargetBlock and sets them
 * back down. ExecuteKame locks input and collision, picks the target, sends it online when needed,
 * runs CommonRoutine, then reopens swipe, finishes and resets. CommonRoutine detaches the loop
 * renderer, plays start_Attack, jumps the player up and sideways, walks with WalkSomeDistance,
 * then lerps down to the saved height. ResetPower reattaches the loop, disables it and restores
 * collision and idle.
 */
using System.Collections;
using UnityEngine;

public class BarComponent : ControlledHabilitie {
  public AnimationCurve flyCurve;

  public MeshRenderer loop;

  private float lastBaseHeight;

  private AnimationCurve curCurve;

  /// <summary>
  /// Recorded in OnEnable and used to put the loop back after CommonRoutine detaches it.
  /// </summary>
  private Vector3 loopingLocalPosition;

  private void OnEnable() {
    loopingLocalPosition = loop.transform.localPosition;
  }

  /// <summary>
  /// Allowed only while the current block's x is below 8. For example, x 7 passes and x 8 fails.
  /// </summary>
  public override bool CheckCanExecute() {
    if (player.currentBlockInfo.x < 8) {
      return true;
    }

    return false;
  }

  public override void ResetPower() {
    if (loop.transform.parent == null) {
      loop.transform.parent = transform;
      loop.transform.localPosition = loopingLocalPosition;
    }

    loop.enabled = false;
    StopAllCoroutines();
    player.scaring = false;
    player.GetComponent<Collider>().enabled = true;
    StartCoroutine("ResetAnimation");
    base.ResetPower();
  }

  public override void OnStartPower() {
    // Moves the player's block one x to the right and two z forward, the same offset CommonRoutine
    // applies to the opponent's currentPowerBlockInfo.
    player.currentBlockInfo = CrossyUtilities.GetBlock(player.currentBlockInfo.x + 1, player.currentBlockInfo.z + 2);
    currentPowerBlockInfo = player.currentBlockInfo;
  }

  public IEnumerator ExecuteKame() {
    player.sideArrowActive = false;
    HUDController.instance.ShowSideArrow(false);
    player.canswipe = false;
    player.scaring = true;
    player.GetComponent<Collider>().enabled = false;
    // The online send and WalkSomeDistance both read lastTargetBlock after this call.
    GetAvailableBlockInForward(player.currentBlockInfo, 0);
    if (VariablesGenerales.gameType == GameType.OnlineChallenge) {
      OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
    }

    yield return StartCoroutine("CommonRoutine");
    yield return new WaitForSeconds(0.25f);
    // Swipe is reopened here because this class's ResetPower does not change canswipe.
    player.canswipe = true;
    OnFinishedPower();
    ResetPower();
  }

  public IEnumerator ResetAnimation() {
    yield return new WaitForSeconds(0.01f);
    GetComponent<Animation>().Play("idle");
  }

  public override void ReceiveExecutePower() {
    StartCoroutine("CommonRoutine");
    base.ReceiveExecutePower();
  }

  public IEnumerator CommonRoutine() {
    if (player.lastLookDirection != CrossyDirectionController.SwipeDirection.Up) {
      player.FaceNewDirection(CrossyDirectionController.SwipeDirection.Up);
      yield return new WaitForSeconds(0.25f);
    }

    // This saved height is the level the player is lowered back to at the end.
    lastBaseHeight = player.baseHeight;
    Vector3 lastLocalPos = transform.GetChild(0).localPosition;
    // On the opponent's copy, currentPowerBlockInfo gets the same +1 x, +2 z block as
    // OnStartPower, but the player's own block is left unchanged.
    if (PlayersManager.instance.opponent == player) {
      currentPowerBlockInfo = CrossyUtilities.GetBlock(player.currentBlockInfo.x + 1, player.currentBlockInfo.z + 2);
    }

    loop.enabled = true;
    // The loop is detached so it stays in place in the world while the player moves.
    loop.transform.parent = null;
    AudioManager.instance.PlayClip("Characters", "skate");
    GetComponent<Animation>().Play("start_Attack");
    float waitTime = GetComponent<Animation>()["start_Attack"].length;
    // Together, the two waits cover the full start_Attack clip.
    yield return new WaitForSeconds(waitTime / 2f);
    yield return new WaitForSeconds(waitTime / 2f);
    // Jumps 2 forward, 1 right and 1.5 up, and baseHeight then follows the raised y.
    player.transform.position += Vector3.forward * 2f + Vector3.right + Vector3.up * 1.5f;
    transform.localPosition = Vector3.zero;
    transform.GetChild(0).localPosition = lastLocalPos;
    player.baseHeight = player.transform.position.y;
    GetComponent<Animation>().Play("idle_Attack");
    yield return StartCoroutine(WalkSomeDistance(lastTargetBlock, 0.12f));
    GetComponent<Animation>().Play("end_Attack");
    // The descent takes half of end_Attack; a 0.8 s clip gives 0.4 s. Only y changes, down to
    // lastBaseHeight.
    float lerpTime = GetComponent<Animation>()["end_Attack"].length / 2f;
    Vector3 lerpPosition = Vector3.zero;
    Vector3 initPosition = player.transform.position;
    Vector3 finalPosition = new Vector3(initPosition.x, lastBaseHeight, initPosition.z);
    float timer = 0f;
    while (timer / lerpTime < 1f) {
      timer += Time.deltaTime;
      lerpPosition = Vector3.Lerp(initPosition, finalPosition, timer / lerpTime);
      player.transform.position = lerpPosition;
      yield return null;
    }

    // A saved height of zero skips the restore.
    if (lastBaseHeight != 0f) {
      player.baseHeight = lastBaseHeight;
    }

    if (loop.transform.parent == null) {
      loop.transform.parent = transform;
      loop.transform.localPosition = loopingLocalPosition;
    }

    loop.enabled = false;
  }
}
