/*
 * A configurable form of the block-breaking sword power: the animation, the sound clip and both
 * delays are inspector fields, and the break lands attackDelay seconds after the clip starts.
 * OnInitCharacter gives the listed renderers the diffuse material of the player's skin from
 * MarketController. ExecuteKame locks input, then records the current block and, in online
 * challenges, sends it. It runs CommonRoutine to the end and then finishes and resets.
 * ReceiveExecutePower replays only CommonRoutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BreakAroundPowerComponent : ControlledHabilitie
{
    public List<MeshRenderer> items;

    public string attackAnimation = "atackEdited";
    public string attackClipSoundName = "sword_gyro";

    public float attackDelay = 0.5f;
    public float afterAttackDelay = 0.75f;

    public override void OnInitCharacter()
    {
        // A null or empty list skips the retinting, but base initialisation still runs.
        if (items != null && items.Count > 0)
        {
            foreach (var item in items)
            {
                // Can change the material to special skins
                item.material = MarketController.instance.GetItemByID(player.skinID).diffuseMaterial;
            }
        }

        base.OnInitCharacter();
    }

    public override void ResetPower()
    {
        player.canswipe = true;
        player.isBreaking = false;

        StopAllCoroutines();

        base.ResetPower();
    }

    public IEnumerator ExecuteKame()
    {
        player.sideArrowActive = false;
        HUDController.instance.ShowSideArrow(false);

        player.canswipe = false;
        player.isBreaking = true;

        lastTargetBlock = player.currentBlockInfo;

        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
        }

        yield return StartCoroutine("CommonRoutine");

        OnFinishedPower();

        ResetPower();
    }

    public override void ReceiveExecutePower()
    {
        StartCoroutine("CommonRoutine");
        base.ReceiveExecutePower();
    }

    public IEnumerator CommonRoutine()
    {
        // An empty animation or clip name skips only that step; the delays and the break still
        // happen.
        if (!string.IsNullOrEmpty(attackAnimation))
        {
            GetComponent<Animation>().Play(attackAnimation);
        }

        if (!string.IsNullOrEmpty(attackClipSoundName))
        {
            AudioManager.instance.PlayClip("Characters", attackClipSoundName);
        }

        // With the defaults of 0.5 and 0.75, the break comes at 0.5 s and idle returns at 1.25 s.
        yield return new WaitForSeconds(attackDelay);

        player.currentBlockInfo.mBlock.BreakBlock(PlayersManager.instance.player == player, BREAK_TYPE.CHARACTER, BREAK_SIZE.MEDIUM, BREAK_FORCE.ALL_OBSTACLES_AND_ALL_ENEMIES, 1.5f, false);

        yield return new WaitForSeconds(afterAttackDelay);

        GetComponent<Animation>().Play("idle");
    }
}
