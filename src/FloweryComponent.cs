/*
 * Runs a forward charge power that can only start from columns 1 to 7. The character grows 1.9
 * times, plays "attack" with a particle effect, and walks to the block picked by
 * GetAvailableBlockInForward; BeforeMoveToNewBlock breaks blocks and obstacles around each step.
 * ExecuteKame locks swiping, sets the scaring and isPlacaje flags, sends the target in
 * OnlineChallenge games, then waits on CommonRoutine; ReceiveExecutePower runs CommonRoutine
 * alone. The scale saved in OnInitCharacter is the value that CommonRoutine and ResetPower
 * restore.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloweryComponent : ControlledHabilitie
{
    public ParticleSystem effect;

    Vector3 localScale;

    public override void OnInitCharacter()
    {
        // Saved once at init. Restoring this value instead of dividing by 1.9 keeps an interrupted
        // or repeated run from compounding the scale.
        localScale = transform.localScale;

        base.OnInitCharacter();
    }

    public override bool CheckCanExecute()
    {
        // Column 0 and columns 8 and above are rejected; e.g. x = 7 passes, x = 8 fails.
        if (player.currentBlockInfo.x < 8 && player.currentBlockInfo.x > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public override void ResetPower()
    {
        player.scaring = false;
        player.isPlacaje = false;
        player.canswipe = true;
        transform.localScale = localScale;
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

        player.canswipe = true;

        OnFinishedPower();
        ResetPower();
    }

    public IEnumerator ResetAnimation()
    {
        GetComponent<Animation>().Play("attack");
        yield return new WaitForSeconds(0.01f);
        GetComponent<Animation>().Play("idle");

    }

    public void OnStep()
    {
        AudioManager.instance.PlayClip(ClipCategoryName.Characters.ToString(), ClipClips.apeStep.ToString());
    }

    public override void ReceiveExecutePower()
    {
        StartCoroutine("CommonRoutine");

        base.ReceiveExecutePower();
    }


    public IEnumerator CommonRoutine()
    {
        // The character turns Down while lastLookDirection is set to Up, so code that reads the
        // look direction sees Up during the charge.
        player.FaceNewDirection(CrossyDirectionController.SwipeDirection.Down);
        player.lastLookDirection = CrossyDirectionController.SwipeDirection.Up;

        transform.localScale *= 1.9f;
        GetComponent<Animation>().Play("attack");

        yield return new WaitForSeconds(0.5f);

        effect.Clear();
        var main = effect.main;
        GetComponent<Animation>()["attack"].speed = 1.4f;
        // The particle run lasts the attack clip's length less the 0.5 s already waited; e.g. a 2
        // s clip gives 1.5 s.
        main.duration = GetComponent<Animation>()["attack"].length - 0.5f;
        effect.Play();

        yield return StartCoroutine(WalkSomeDistance(lastTargetBlock, 0.15f));

        // Polls every frame until the attack clip stops, which can be later than the end of the
        // walk.
        while (GetComponent<Animation>().IsPlaying("attack"))
            yield return null;

        yield return new WaitForSeconds(0.25f);

        player.FaceNewDirection(CrossyDirectionController.SwipeDirection.Up);

        yield return new WaitForSeconds(0.2f);
        transform.localScale = localScale;

        yield return StartCoroutine("ResetAnimation");
    }

    public override void BeforeMoveToNewBlock(BlockInfo newBlock)
    {
        int x;
        BasicRow row = TerrainGenerator.instance.RowInZ(newBlock.z);


        // Both loops use the player's current column, not newBlock's, and their upper bound is
        // exclusive. At x = 4 the entered row breaks columns 3 and 4, and the row three behind
        // breaks columns 2 to 5. At x = 0 only column 0 is broken in the first row.
        x = Mathf.Clamp(player.currentBlockInfo.x - 1, 0, 9);

        for (int i = x; i < Mathf.Clamp(player.currentBlockInfo.x + 1, 0, 9); i++)
        {
            BlockInfo newb = row.BlockInfoInX(i);

            if (newb.mBlock != null)
            {
                newb.mBlock.BreakBlock(PlayersManager.instance.player == player, BREAK_TYPE.CHARACTER, BREAK_SIZE.BLOCK, BREAK_FORCE.ALL_OBSTACLES_AND_ALL_ENEMIES, 1, true);
            }
        }

        row = TerrainGenerator.instance.RowInZ(newBlock.z - 3);

        x = Mathf.Clamp(player.currentBlockInfo.x - 2, 0, 9);

        for (int i = x; i < Mathf.Clamp(player.currentBlockInfo.x + 2, 0, 9); i++)
        {
            BlockInfo newb = row.BlockInfoInX(i);

            if (newb.mBlock != null)
            {
                newb.mBlock.BreakBlock(PlayersManager.instance.player == player, BREAK_TYPE.CHARACTER, BREAK_SIZE.BLOCK, BREAK_FORCE.ALL_OBSTACLES_AND_ALL_ENEMIES, 1, true);
            }
        }

        // Two area breaks follow: one centred three units behind the player on Z, and one at the
        // player.
        CrossyUtilities.BreakOtherObstacles(transform.position - Vector3.forward * 3, 3, BREAK_TYPE.CHARACTER, BREAK_FORCE.ALL_OBSTACLES_AND_ALL_ENEMIES, false);
        CrossyUtilities.BreakOtherObstacles(transform.position, 2, BREAK_TYPE.CHARACTER, BREAK_FORCE.ALL_OBSTACLES_AND_ALL_ENEMIES, false);
    }


}
