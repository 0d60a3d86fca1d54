/*
 * Jumps the character along jumpCurve to the target block. Partway through, it drops a TNT object
 * on a terrain block beneath the jump, which later breaks that block and plays an explosion.
 * ExecuteKame locks swiping and the collider, sets scaring, picks lastTargetBlock, reports it
 * online and waits for CommonRoutine before calling OnFinishedPower and ResetPower. The TNT drop
 * schedules OnExplodeTNT with Invoke, and that method shares tntBlock with CommonRoutine.
 * ResetPower puts the TNT back under this transform and hides it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PiggieKingComponent : ControlledHabilitie
{
    public AnimationCurve jumpCurve;

    /// <summary>
    /// The TNT is a child of this transform while unused. It is detached while dropped, so it stays
    /// still as the character moves.
    /// </summary>
    public GameObject tntObject;

    private BlockInfo tntBlock;

    public override void OnInitCharacter()
    {
        // The first child's mesh takes the material of the market item for the player's skinID, so
        // the TNT matches the current skin.
        tntObject.transform.GetChild(0).GetComponent<MeshRenderer>().material = MarketController.instance.GetItemByID(this.player.skinID).diffuseMaterial;
        tntObject.SetActive(false);

        base.OnInitCharacter();
    }

    public override void ResetPower()
    {
        // A power stopped after the drop would leave the TNT detached and visible, so this puts it
        // back. Invoke is not a coroutine, so StopAllCoroutines does not cancel a pending
        // OnExplodeTNT.
        tntObject.transform.SetParent(this.transform);
        tntObject.SetActive(false);
        StopAllCoroutines();
        player.canswipe = true;
        player.scaring = false;
        player.GetComponent<Collider>().enabled = true;

        base.ResetPower();
    }

    public IEnumerator ExecuteKame()
    {
        player.sideArrowActive = false;
        player.canswipe = false;
        player.scaring = true;
        HUDController.instance.ShowSideArrow(false);

        player.GetComponent<Collider>().enabled = false;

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
        if (player.lastLookDirection != CrossyDirectionController.SwipeDirection.Up)
        {
            player.FaceNewDirection(CrossyDirectionController.SwipeDirection.Up);
            yield return new WaitForSeconds(.25f);
        }

        Vector3 initPosition = player.transform.position;
        float timer = 0f;
        GetComponent<Animation>().Play("attack");
        yield return new WaitForSeconds(0.3f);
        float lerpTime = GetComponent<Animation>()["attack"].length - .5f;
        Vector3 lerpPosition = Vector3.zero;
        bool dropTNT = false;
        // Cleared on each run so that a block from an earlier jump is not reused.
        tntBlock = null;
        while (timer / lerpTime < 1f)
        {
            timer += Time.deltaTime;
            lerpPosition = Vector3.Lerp(initPosition, lastTargetBlock.playerPosition, timer / lerpTime);
            lerpPosition.y = player.baseHeight + jumpCurve.Evaluate(timer / lerpTime);
            player.transform.position = lerpPosition;

            // Past 35% of the jump, each frame checks the block in the target's column at the
            // rounded current z, until one is terrain. Going from z 10 to z 13, at a ratio of 0.4
            // the body is at z 11.2, so block z 11 is tested. If none is terrain, no TNT drops and
            // no explosion is scheduled.
            if (!dropTNT && (timer / lerpTime) > 0.35f)
            {
                int tntZ = Mathf.RoundToInt(player.transform.position.z);
                tntBlock = CrossyUtilities.GetBlock(lastTargetBlock.x, tntZ);
                if (tntBlock.type == TerrainBlockType.TERRAIN)
                {
                    dropTNT = true;
                    tntObject.SetActive(true);
                    Animation anim = tntObject.GetComponentInChildren<Animation>();
                    tntObject.transform.SetParent(null);
                    tntObject.transform.position = tntBlock.playerPosition + Vector3.up * .35f;
                    anim.Play();
                    // The explosion fires when the TNT's clip ends, whatever the jump is doing by
                    // then.
                    Invoke("OnExplodeTNT", anim.clip.length);
                }
            }
            yield return null;
        }

        yield return new WaitForSeconds(.5f);

        GetComponent<Animation>()["attack"].normalizedTime = 0;
        GetComponent<Animation>()["idle"].speed = 0;
        GetComponent<Animation>().Play("idle");
    }

    public void OnExplodeTNT()
    {
        // The block under the TNT is broken, not the landing block.
        if (tntBlock != null && tntBlock.mBlock != null)
        {
            tntBlock.mBlock.BreakBlock(PlayersManager.instance.player == player, BREAK_TYPE.CHARACTER, BREAK_SIZE.MEDIUM, BREAK_FORCE.ALL_OBSTACLES_AND_ALL_ENEMIES, range: 1.5f, doEffect: true);
        }

        tntObject.SetActive(false);
        tntObject.transform.SetParent(this.transform);
        PoolManager.Spawn("explosion_effect", tntBlock.playerPosition + Vector3.up * .1f);

        AudioManager.instance.PlayClipAtPoint("Characters", "CreeperExplode", tntBlock.playerPosition, 1f, 2f, 4f);
    }

    public override void ReceiveExecutePower()
    {
        StartCoroutine("CommonRoutine");
        base.ReceiveExecutePower();
    }
}
