/*
 * Runs a forward charge power that can only start from columns 1 to 7. The renderer switches to
 * brightMat and the "StartPower" clip plays with an explosion and an area break. The character
 * then walks to the target with "WalkPower", breaking each block passed to BeforeMoveToNewBlock,
 * and ends with a bigExplosion and the skin material restored. ExecuteKame locks swiping, picks
 * lastTargetBlock, sends it in OnlineChallenge games, waits on CommonRoutine, and then ends and
 * resets the power. ReceiveExecutePower runs only CommonRoutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PrinceComponent : ControlledHabilitie
{
    public Material brightMat;

    public Material normalMat;
    public Renderer renderer;

    public override void OnInitCharacter()
    {
        // Replaces any inspector value with the current skin's diffuse material, which
        // CommonRoutine puts back after the bright phase.
        normalMat = MarketController.instance.GetItemByID(player.skinID).diffuseMaterial;

        base.OnInitCharacter();
    }

    public override bool CheckCanExecute()
    {
        // Column 0 and columns 8 and above are rejected; e.g. x = 1 passes, x = 0 fails.
        if(player.currentBlockInfo.x < 8 && player.currentBlockInfo.x > 0)
        {
             return true;
        }

        return false;
    }

    

    public override void ResetPower()
    {
        player.canswipe = true;
        StopAllCoroutines();

        base.ResetPower();
    }

    public IEnumerator ExecuteKame()
    {
        player.sideArrowActive = false;
        HUDController.instance.ShowSideArrow(false);
        player.canswipe = false;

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
        // isPlacaje is set here rather than in ExecuteKame, so a received power also sets and
        // clears it.
        player.isPlacaje = true;

        if (player.lastLookDirection != CrossyDirectionController.SwipeDirection.Up)
        {
            player.FaceNewDirection(CrossyDirectionController.SwipeDirection.Up);
            yield return new WaitForSeconds(0.25f);
        }

        GetComponent<Animation>().Play("StartPower");

        PoolItem piE = PoolManager.Spawn("miniExplosion");
        piE.trans.position = transform.position;

        renderer.material = brightMat;

        yield return new WaitForSeconds(0.5f);

        AudioManager.instance.PlayClip(ClipCategoryName.Characters.ToString(), ClipClips.apeGrow.ToString());
        BreakAroundObjects(player.currentBlockInfo.playerPosition, 3);

        // Together with the 0.5 s above, this waits out the whole StartPower clip; e.g. a 1.2 s
        // clip gives 0.5 s and then 0.7 s.
        yield return new WaitForSeconds(GetComponent<Animation>()["StartPower"].length - 0.5f);

        GetComponent<Animation>().Play("WalkPower");

        yield return StartCoroutine(WalkSomeDistance(lastTargetBlock, 0.1f));

        PoolItem piE2 = PoolManager.Spawn("bigExplosion");
        piE2.trans.position = transform.position;

        yield return new WaitForSeconds(0.3f);

        renderer.material = normalMat;

        player.isPlacaje = false;
        GetComponent<Animation>().Play("StartPower");

        yield return new WaitForSeconds(0.01f);
        GetComponent<Animation>().Play("idle");
    }

    public override void ReceiveExecutePower()
    {
        StartCoroutine("CommonRoutine");

        base.ReceiveExecutePower();
    }

    public void OnStep()
    {
        AudioManager.instance.PlayClip(ClipCategoryName.Characters.ToString(), ClipClips.apeStep.ToString());
    }

    /// <summary>
    /// Overrides without calling the base. It breaks the given block with BREAK_SIZE.MEDIUM and
    /// force 1.5, but only when the block has an mBlock.
    /// </summary>
    public override void BeforeMoveToNewBlock(BlockInfo newBlock)
    {
        if (newBlock.mBlock != null)
        {
            newBlock.mBlock.BreakBlock(PlayersManager.instance.player == player, BREAK_TYPE.CHARACTER, BREAK_SIZE.MEDIUM, BREAK_FORCE.ALL_OBSTACLES_AND_ALL_ENEMIES, 1.5f, true);
        }
    }
}
