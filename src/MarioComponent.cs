/*
 * Gives a timed shiny break power. CommonRoutine turns on particles, sets the skin material to
 * shinyShader, sets isBreaking, and ping-pongs the material colour toward yellow for about
 * powerDurationValue seconds before switching back. While breaking, any jump is allowed, and
 * blocks are broken or have their obstacle removed. ExecuteKame sends currentPowerBlockInfo online
 * when needed, runs CommonRoutine, then finishes and resets.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class MarioComponent : ControlledHabilitie {
  public Shader shinyShader;

  public Shader normalShader;

  public ParticleSystem particles;

  public override void ResetPower() {
    StopAllCoroutines();
    // EmissionModule is a struct handle, yet setting enabled on it still changes the particle
    // system.
    ParticleSystem.EmissionModule eModule = particles.emission;
    eModule.enabled = false;
    player.isBreaking = false;
    player.canswipe = true;
    // Kills the tween on the shared skin material, completing it first, before normalShader is put
    // back.
    MarketController.instance.GetItemByID(player.skinID).diffuseMaterial.DOKill(true);
    MarketController.instance.GetItemByID(player.skinID).diffuseMaterial.shader = normalShader;
    base.ResetPower();
  }

  public IEnumerator ExecuteKame() {
    if (VariablesGenerales.gameType == GameType.OnlineChallenge) {
      OnlineManager.instance.SendStartPowerBySocket(currentPowerBlockInfo);
    }

    yield return StartCoroutine("CommonRoutine");
    OnFinishedPower();
    ResetPower();
  }

  public IEnumerator CommonRoutine() {
    ParticleSystem.EmissionModule eModule = particles.emission;
    eModule.enabled = true;
    // The shader is changed on the skin item's material itself; ResetPower and the end of this
    // routine set normalShader back.
    MarketController.instance.GetItemByID(player.skinID).diffuseMaterial.shader = shinyShader;
    player.canswipe = false;
    player.isBreaking = true;
    AudioManager.instance.PlayClip("Effects", "bitTransform");
    // Swipe is blocked only for the first 0.2 s.
    yield return new WaitForSeconds(0.2f);
    player.canswipe = true;
    Material shinyMaterial = MarketController.instance.GetItemByID(player.skinID).diffuseMaterial;
    // The loop count is duration / 0.5, rounded: 5 s gives 10 loops of 0.5 s. With Yoyo, an even
    // count ends on the starting colour and an odd count ends yellow.
    yield return shinyMaterial.DOColor(Color.yellow, 0.5f).SetLoops(Mathf.RoundToInt(MarketController.instance.GetItemByID(player.skinID).powerDurationValue / 0.5f), LoopType.Yoyo).WaitForCompletion();
    AudioManager.instance.PlayClip("Effects", "bitTransform");
    eModule.enabled = false;
    player.isBreaking = false;
    MarketController.instance.GetItemByID(player.skinID).diffuseMaterial.DOKill();
    MarketController.instance.GetItemByID(player.skinID).diffuseMaterial.shader = normalShader;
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
