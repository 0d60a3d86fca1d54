/*
 * Gives a timed break power. While player.isBreaking is set, any jump is allowed, and each block
 * jumped onto is broken or has its obstacle crushed. CommonRoutine sets the flag, can enlarge the
 * model and swap the jump curve, spawns explosions at start and end, and waits the skin's
 * powerDurationValue before undoing these changes. ExecuteKame sends the current block online when
 * needed, runs CommonRoutine, then finishes and resets. The walk and idle overrides pick the
 * attack clips while breaking.
 */
using System.Collections;
using UnityEngine;

public class BreakComponent : ControlledHabilitie {
  public bool useJumpCurve;

  public AnimationCurve jumpCurve;

  public bool scaleForPower;

  public string idleAttackName;

  public string walkAttackName;

  /// <summary>
  /// Recorded at character init. ResetPower and the end of CommonRoutine set the scale back to it.
  /// </summary>
  public Vector3 lastScale;

  public float scaleFactor = 2f;

  public override void PlayWalkAnimation() {
    // While breaking with no walkAttackName set, no clip plays at all.
    if (player.isBreaking && !string.IsNullOrEmpty(walkAttackName)) {
      GetComponent<Animation>().Play(walkAttackName);
    }
    else if (!player.isBreaking) {
      player.currentCharacter.GetComponent<Animation>().Play("andar");
    }
  }

  public override void PlayIdleAnimation() {
    if (player.isBreaking && !string.IsNullOrEmpty(idleAttackName)) {
      GetComponent<Animation>().Play(idleAttackName);
    }
    else if (!player.isBreaking) {
      player.currentCharacter.GetComponent<Animation>().Play("idle");
    }
  }

  public override void ResetPower() {
    // Restores the scale before stopping the routine, in case it is stopped while enlarged.
    if (scaleForPower) {
      transform.localScale = lastScale;
    }
    StopAllCoroutines();
    base.ResetPower();
  }

  public override void OnInitCharacter() {
    lastScale = transform.localScale;
    base.OnInitCharacter();
  }

  public IEnumerator ExecuteKame() {
    lastTargetBlock = player.currentBlockInfo;
    if (VariablesGenerales.gameType == GameType.OnlineChallenge) {
      OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
    }

    yield return StartCoroutine("CommonRoutine");
    OnFinishedPower();
    ResetPower();
  }

  public override void ReceiveExecutePower() {
    base.ReceiveExecutePower();
    StartCoroutine("CommonRoutine");
  }

  public override bool CanJumpToBlock() {
    // While breaking, any jump is allowed; otherwise the base rules apply.
    if (player.isBreaking) {
      return true;
    }

    return base.CanJumpToBlock();
  }

  public override void OnJumpToBlock(BlockInfo block) {
    // Acts only while breaking and only on a block with an mBlock. An obstacle is crushed 0.1 s
    // later through AplastarObstaculo; otherwise the block breaks at once. The last flag is true
    // for the local player.
    if (!player.isBreaking || block.mBlock == null) {
      return;
    }

    lastTargetBlock = block;
    if (block.mBlock.hasObstacle) {
      AplastarObstaculo();
    }
    else {
      lastTargetBlock.mBlock.OnBreakBlock(BREAK_TYPE.CHARACTER, BREAK_FORCE.OBSTACLES, PlayersManager.instance.player == player);
    }
  }

  public override void OnFalseJumpToBlock(BlockInfo block) {
    // Breaks the block with no obstacle branch, while the same guard as OnJumpToBlock applies.
    if (!player.isBreaking || block.mBlock == null) {
      return;
    }

    lastTargetBlock = block;
    if (lastTargetBlock.mBlock != null) {
      lastTargetBlock.mBlock.OnBreakBlock(BREAK_TYPE.CHARACTER, BREAK_FORCE.OBSTACLES, PlayersManager.instance.player == player);
    }
  }

  public IEnumerator CommonRoutine() {
    player.isBreaking = true;
    if (scaleForPower) {
      // Sets an absolute scale: a scaleFactor of 2 gives (2,2,2), not double the current scale.
      transform.localScale = Vector3.one * scaleFactor;
    }

    if (useJumpCurve) {
      player.jumpCurve = jumpCurve;
    }

    var pi = PoolManager.Spawn("miniExplosion");
    pi.trans.position = player.currentBlockInfo.pos + Vector3.up;
    yield return new WaitForSeconds(0.1f);
    if (!string.IsNullOrEmpty(idleAttackName)) {
      GetComponent<Animation>().Play(idleAttackName);
    }

    // The power lasts the current skin's powerDurationValue, in seconds.
    yield return new WaitForSeconds(MarketController.instance.GetItemByID(player.skinID).powerDurationValue);
    var pi2 = PoolManager.Spawn("miniExplosion");
    pi2.trans.position = player.currentBlockInfo.pos + Vector3.up;
    yield return new WaitForSeconds(0.1f);
    GetComponent<Animation>().Play("idle");
    if (scaleForPower) {
      transform.localScale = lastScale;
    }

    player.isBreaking = false;
    if (useJumpCurve) {
      // The jump curve is taken again from the character's CharacterInformation, not from a saved
      // copy.
      player.jumpCurve = player.currentCharacter.GetComponent<CharacterInformation>().jumpCurve;
    }
  }

  public void AplastarObstaculo() {
    Invoke("CreateEffect", 0.1f);
  }

  private void CreateEffect() {
    // Checks the player's current block when this fires, not the jumped block. If the obstacle is
    // gone by then, nothing happens.
    if (player.currentBlockInfo.mBlock != null && player.currentBlockInfo.mBlock.hasObstacle) {
      player.currentBlockInfo.mBlock.OnBreakBlock(BREAK_TYPE.CHARACTER, BREAK_FORCE.OBSTACLES, PlayersManager.instance.player == player);
    }
  }
}
