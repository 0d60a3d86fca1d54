/*
 * Swaps the character to a second model while the power runs. CommonRoutine shakes the transform,
 * hides frisParts, shows chara, sets isChara and player.isBreaking, waits powerDurationValue, then
 * shakes chara and swaps back. isChara sends the walk and idle clips to chara's Animation. While
 * breaking, any jump is allowed, and blocks are broken or have their obstacle removed. ExecuteKame
 * hides the side arrow, locks swipe, sends online when needed, runs CommonRoutine, then reopens
 * swipe and resets.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class FrisComponent : ControlledHabilitie {
  public GameObject chara;

  public GameObject[] frisParts;

  public bool isChara;

  public override void OnInitCharacter() {
    // Gives chara the current skin's material so both models match.
    MarketController.instance.SetMaterialToCharacter(chara, MarketController.instance.GetItemByID(player.skinID).diffuseMaterial, false);
    base.OnInitCharacter();
  }

  public override void ResetPower() {
    // Only stops coroutines; the model swap is undone by the end steps of CommonRoutine.
    StopAllCoroutines();
    base.ResetPower();
  }

  public override void PlayWalkAnimation() {
    if (isChara) {
      chara.GetComponent<Animation>().Play("andar");
    }
    else {
      player.currentCharacter.GetComponent<Animation>().Play("andar");
    }
  }

  public override void PlayIdleAnimation() {
    if (isChara) {
      chara.GetComponent<Animation>().Play("idle");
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
    player.canswipe = true;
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
    var pi = PoolManager.Spawn("miniExplosion");
    pi.trans.position = transform.position + Vector3.up;
    // Waits for a 0.5 s shake of strength 0.7 with 40 vibrations before the swap.
    yield return transform.DOShakePosition(0.5f, 0.7f, 40, 90f, false, true).WaitForCompletion();
    // Only the local player's swipe is reopened; ExecuteKame closed it first.
    if (PlayersManager.instance.player == player) {
      player.canswipe = true;
    }

    foreach (GameObject part in frisParts) {
      part.SetActive(false);
    }

    AudioManager.instance.PlayClip("Effects", "bitTransform");
    chara.SetActive(true);
    isChara = true;
    player.isBreaking = true;
    yield return new WaitForSeconds(MarketController.instance.GetItemByID(player.skinID).powerDurationValue);
    // Swipe closes again for the closing shake, and ExecuteKame reopens it afterwards.
    if (PlayersManager.instance.player == player) {
      player.canswipe = false;
    }

    var pi2 = PoolManager.Spawn("miniExplosion");
    pi2.trans.position = transform.position + Vector3.up;
    // The closing shake moves chara, since that is the visible model now.
    yield return chara.transform.DOShakePosition(0.5f, 0.7f, 40, 90f, false, true).WaitForCompletion();
    AudioManager.instance.PlayClip("Effects", "bitTransform");
    chara.SetActive(false);
    foreach (GameObject part in frisParts) {
      part.SetActive(true);
    }

    player.isBreaking = false;
    isChara = false;
  }

  public void AplastarObstaculo() {
    Invoke("CreateEffect", 0.1f);
  }

  private void CreateEffect() {
    if (player.currentBlockInfo.mBlock != null && player.currentBlockInfo.mBlock.hasObstacle) {
      // Removes the obstacle through OnRemoveObstacle(true) rather than breaking the block the way
      // BreakComponent does.
      player.currentBlockInfo.mBlock.OnRemoveObstacle(true);
    }
  }
}
