/*
 * Gives a timed break power with an attack pose. CommonRoutine sets isBreaking, shakes, plays
 * attack_start then attack_idle, opens swipe for powerDurationValue seconds, then closes it,
 * shakes again and returns to idle. While breaking, walking plays attack_end and idle plays
 * attack_idle, any jump is allowed, and blocks are broken or have their obstacle removed.
 * ExecuteKame hides the side arrow, locks swipe, sends the current block online when needed, runs
 * CommonRoutine, then finishes and resets.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class ShrekComponent : ControlledHabilitie {
  public Collider maza;

  public override void ResetPower() {
    // Sets the power state directly: the maza collider off, swipe open, isBreaking cleared and
    // coroutines stopped.
    maza.enabled = false;
    player.canswipe = true;
    player.isBreaking = false;
    StopAllCoroutines();
  }

  public override void PlayWalkAnimation() {
    if (player.isBreaking) {
      GetComponent<Animation>().Play("attack_end");
    }
    else {
      player.currentCharacter.GetComponent<Animation>().Play("andar");
    }
  }

  public override void PlayIdleAnimation() {
    if (player.isBreaking) {
      GetComponent<Animation>().Play("attack_idle");
    }
    else {
      player.currentCharacter.GetComponent<Animation>().Play("idle");
    }
  }

  public IEnumerator ExecuteKame() {
    HUDController.instance.ShowSideArrow(false);
    player.canswipe = false;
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
    if (player.isBreaking) {
      return true;
    }

    return base.CanJumpToBlock();
  }

  public override void OnJumpToBlock(BlockInfo block) {
    // Acts only while breaking and only on a block with an mBlock. An obstacle is removed 0.1 s
    // later; otherwise the block breaks at once.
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
    // Breaks the target block without checking for an obstacle.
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
    var pi = PoolManager.Spawn("miniExplosion");
    pi.trans.position = transform.position + Vector3.up;
    // A 0.25 s shake, half the length used by FrisComponent, runs before the attack starts.
    yield return transform.DOShakePosition(0.25f, 0.7f, 40, 90f, false, true).WaitForCompletion();
    GetComponent<Animation>().Play("attack_start");
    yield return new WaitForSeconds(GetComponent<Animation>()["attack_start"].length);
    GetComponent<Animation>().Play("attack_idle");
    // Swipe is open only during the attack_idle phase.
    player.canswipe = true;
    AudioManager.instance.PlayClip("Effects", "bitTransform");
    yield return new WaitForSeconds(MarketController.instance.GetItemByID(player.skinID).powerDurationValue);
    // Swipe closes for the closing shake; ResetPower reopens it after ExecuteKame.
    player.canswipe = false;
    var pi2 = PoolManager.Spawn("miniExplosion");
    pi2.trans.position = transform.position + Vector3.up;
    yield return transform.DOShakePosition(0.25f, 0.7f, 40, 90f, false, true).WaitForCompletion();
    AudioManager.instance.PlayClip("Effects", "bitTransform");
    GetComponent<Animation>().Play("idle");
    player.isBreaking = false;
  }

  public void AplastarObstaculo() {
    Invoke("CreateEffect", 0.1f);
  }

  private void CreateEffect() {
    // Reads the player's current block when the delayed call fires, and removes its obstacle
    // through OnRemoveObstacle(true).
    if (player.currentBlockInfo.mBlock != null && player.currentBlockInfo.mBlock.hasObstacle) {
      player.currentBlockInfo.mBlock.OnRemoveObstacle(true);
    }
  }
}
