/*
 * Drives a slingshot power that launches the player forward onto a target block. ExecuteKame locks
 * input and collision, picks the target, sends it online when needed, then runs CommonRoutine,
 * which flies the player along a lerp with jumpCurve added to the height. ReceiveExecutePower runs
 * only CommonRoutine, so the lock, finish and reset steps happen only on the ExecuteKame path.
 * ResetPower undoes the input and collision changes, puts the slingshot back and plays idle.
 */
using System.Collections;
using UnityEngine;

public class ABComponent : ControlledHabilitie {
  public enum BirdType {
    Yellow = 0,
    Red = 1
  }

  public GameObject slingshoot;

  /// <summary>
  /// Set only in ExecuteKame, so on the ReceiveExecutePower path it keeps its earlier value, and
  /// its zero default skips the restore at landing.
  /// </summary>
  private float lastBaseHeight;

  private Vector3 slingShootLocalPosition;

  public AnimationCurve jumpCurve;

  public BirdType type;

  /// <summary>
  /// The local position is recorded here so the slingshot can be reparented and placed back after
  /// CommonRoutine detaches it into world space.
  /// </summary>
  private void OnEnable() {
    slingShootLocalPosition = slingshoot.transform.localPosition;
  }

  public override void OnInitCharacter() {
    // Gives the slingshot the current skin's material so that it matches the character.
    MarketController.instance.SetMaterialToCharacter(slingshoot.gameObject, MarketController.instance.GetItemByID(player.skinID).diffuseMaterial, false);
    base.OnInitCharacter();
  }

  /// <summary>
  /// Shows or hides each object, and gives any object with a SkinnedMeshRenderer the current skin's
  /// material. An empty array does nothing.
  /// </summary>
  public void SetObjects(bool set, GameObject[] list) {
    foreach (GameObject part in list) {
      part.SetActive(set);
      if (part.GetComponent<SkinnedMeshRenderer>()) {
        part.GetComponent<SkinnedMeshRenderer>().material = MarketController.instance.GetItemByID(player.skinID).diffuseMaterial;
      }
    }
  }

  public override void ResetPower() {
    // The slingshot can still be detached if the reset comes in the middle of a flight, so it is
    // reattached at its saved local position.
    if (slingshoot.transform.parent == null) {
      slingshoot.transform.parent = transform;
      slingshoot.transform.localPosition = slingShootLocalPosition;
    }

    slingshoot.SetActive(false);
    // When ExecuteKame calls this as its last step, stopping it here loses nothing.
    StopAllCoroutines();
    player.canswipe = true;
    player.scaring = false;
    player.GetComponent<Collider>().enabled = true;
    // Idle plays through ResetAnimation after a 0.01 s delay. It is started after
    // StopAllCoroutines so that call does not cancel it.
    StartCoroutine("ResetAnimation");
    base.ResetPower();
  }

  public IEnumerator ResetAnimation() {
    yield return new WaitForSeconds(0.01f);
    GetComponent<Animation>().Play("idle");
  }

  public IEnumerator ExecuteKame() {
    lastBaseHeight = player.baseHeight;
    player.sideArrowActive = false;
    HUDController.instance.ShowSideArrow(false);
    player.canswipe = false;
    player.scaring = true;
    player.GetComponent<Collider>().enabled = false;
    // The send and the flight below both read lastTargetBlock, so the target has to be chosen
    // first.
    GetAvailableBlockInForward();
    if (VariablesGenerales.gameType == GameType.OnlineChallenge) {
      OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
    }

    yield return StartCoroutine("CommonRoutine");
    yield return new WaitForSeconds(0.25f);
    OnFinishedPower();
    ResetPower();
  }

  public override void ReceiveExecutePower() {
    StartCoroutine("CommonRoutine");
    base.ReceiveExecutePower();
  }

  public IEnumerator CommonRoutine() {
    // If the player is not already facing up, they turn up and wait 0.25 s before the launch.
    if (player.lastLookDirection != CrossyDirectionController.SwipeDirection.Up) {
      player.FaceNewDirection(CrossyDirectionController.SwipeDirection.Up);
      yield return new WaitForSeconds(0.25f);
    }

    slingshoot.SetActive(true);
    GetComponent<Animation>().Play("attack_start");
    // The child's offset is saved so the Yellow branch can restore it after moving the root.
    Vector3 lastLocalPos = transform.GetChild(0).localPosition;
    yield return new WaitForSeconds(GetComponent<Animation>()["attack_start"].length);
    slingshoot.transform.parent = null;
    // Yellow steps the player one unit forward and zeroes this object's local offset, so the model
    // stays on the moved player.
    if (type == BirdType.Yellow) {
      player.transform.position += Vector3.forward;
      transform.localPosition = Vector3.zero;
      transform.GetChild(0).localPosition = lastLocalPos;
    }

    player.baseHeight = player.transform.position.y;
    AudioManager.instance.PlayClip("Characters", "slingshot");
    GetComponent<Animation>().Play("attack_finish");
    // The flight lasts the attack_finish clip minus 0.25 s. For example, a 1.0 s clip gives a 0.75
    // s flight.
    float lerpTime = GetComponent<Animation>()["attack_finish"].length - 0.25f;
    Vector3 initPosition = player.transform.position;
    float timer = 0f;
    Vector3 lerpPosition = Vector3.zero;
    Vector3 targetPosition = lastTargetBlock.playerPosition;
    // The fraction timer/lerpTime runs from 0 to 1. Lerp moves x and z straight to the target,
    // while y is baseHeight plus jumpCurve at that fraction: at 0.5 it is baseHeight +
    // jumpCurve(0.5).
    while (timer / lerpTime < 1f) {
      timer += Time.deltaTime;
      lerpPosition = Vector3.Lerp(initPosition, targetPosition, timer / lerpTime);
      lerpPosition.y = player.baseHeight + jumpCurve.Evaluate(timer / lerpTime);
      player.transform.position = lerpPosition;
      yield return null;
    }

    // On landing, the target becomes the player's current block.
    player.currentBlockInfo = lastTargetBlock;
    // A saved height of zero leaves baseHeight at the launch height.
    if (lastBaseHeight != 0f) {
      player.baseHeight = lastBaseHeight;
    }

    if (slingshoot.transform.parent == null) {
      slingshoot.transform.parent = transform;
      slingshoot.transform.localPosition = slingShootLocalPosition;
    }

    slingshoot.SetActive(false);
  }
}
