/*
 * A scare-jump power: the player becomes invisible, turns toward a nearby creeper ahead, leaps
 * onto its block along jumpCurve and removes it. CheckCanExecute and ShinigamiRoutine use the same
 * filter, but creepers can change between the two calls. ExecuteKame hides the player, turns off
 * its collider and swaps the skin to powerMaterial, then waits for ShinigamiRoutine. ResetPower
 * undoes each of these, and the routine calls it itself when it ends early.
 */
using System.Collections;
using UnityEngine;

public class ShinigamiComponent : ControlledHabilitie
{
    public AnimationCurve jumpCurve;

    public Material powerMaterial;

    public SkinnedMeshRenderer skinMesh;

    /// <summary>
    /// A creeper qualifies when it is more than 2 and less than 7 units away, stands on a later row
    /// than the player, is not on water, and is neither exploding nor aplastado; the first match
    /// returns true.
    /// </summary>
    public override bool CheckCanExecute()
    {
        foreach (CreeperBehaviour creep in CreeperManager.instance.currentCreepers)
        {
            if (Vector3.Distance(creep.mTrans.position, transform.position) < 7 && Vector3.Distance(creep.mTrans.position, transform.position) > 2)
            {
                if (creep.currentBlockInfo != null)
                {
                    int pPositionInGrid = player.currentBlockInfo.z;
                    int cPositionInGrid = creep.currentBlockInfo.z;
                    if (cPositionInGrid > pPositionInGrid)
                    {
                        if (creep.currentBlockInfo.type != TerrainBlockType.WATER && !creep._exploding && !creep.aplastado)
                        {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    public override void ResetPower()
    {
        StopAllCoroutines();

        skinMesh.material = MarketController.instance.GetItemByID(player.skinID).diffuseMaterial;

        player.scaring = false;

        player.canswipe = true;

        player.isInvisible = false;
        player.GetComponent<Collider>().enabled = true;

        // Idle plays from a coroutine started after StopAllCoroutines, so the stop above does not
        // cancel it.
        StartCoroutine("ResetAnimation");
    }

    public IEnumerator ExecuteKame()
    {
        player.sideArrowActive = false;
        HUDController.instance.ShowSideArrow(false);

        player.canswipe = false;

        player.isInvisible = true;
        player.GetComponent<Collider>().enabled = false;

        skinMesh.material = powerMaterial;

        yield return StartCoroutine("ShinigamiRoutine");

        OnFinishedPower();

        ResetPower();
    }

    public IEnumerator ResetAnimation()
    {
        GetComponent<Animation>().Play("idle");
        yield return null;
    }

    public IEnumerator ShinigamiRoutine()
    {
        CreeperBehaviour creep = null;
        BlockInfo nextCube = null;
        bool found = false;

        // Takes the first creeper in list order that passes the CheckCanExecute test and remembers
        // its block as the jump target.
        foreach (CreeperBehaviour currentCreep in CreeperManager.instance.currentCreepers)
        {
            if (Vector3.Distance(currentCreep.mTrans.position, transform.position) < 7 && Vector3.Distance(currentCreep.mTrans.position, transform.position) > 2)
            {
                if (currentCreep.currentBlockInfo != null)
                {
                    int pPositionInGrid = player.currentBlockInfo.z;
                    int cPositionInGrid = currentCreep.currentBlockInfo.z;

                    if (cPositionInGrid > pPositionInGrid)
                    {
                        if (currentCreep.currentBlockInfo.type != TerrainBlockType.WATER && !currentCreep._exploding && !currentCreep.aplastado)
                        {
                            creep = currentCreep;
                            nextCube = creep.currentBlockInfo;
                            found = true;
                            break;
                        }
                    }
                }
            }
        }

        if(!found)
        {
            OnFinishedPower();

            ResetPower();
            yield break;
        }

        float timer = 0;
        float lerpTime = 0.5f;
        Quaternion startRotation = player.transform.rotation;           

        bool wasMoving = creep.cState == CreeperBehaviour.CreeperState.Moving;

        // && binds tighter than ||, so the loop runs while the creeper keeps moving without
        // exploding, or until 0.5 s pass, whichever is longer. The turn divides by lerpTime / 2,
        // so at timer 0.1 the blend is 0.4, and Quaternion.Lerp clamps it at 1 from 0.25 s on.
        while(creep != null && creep.cState == CreeperBehaviour.CreeperState.Moving && !creep.exploding || (timer / lerpTime) < 1)
        {
            timer += Time.deltaTime;
            Quaternion rot = Quaternion.Lerp(startRotation, Quaternion.LookRotation(nextCube.pos - player.transform.position), (timer / (lerpTime / 2)));

            Vector3 euler = player.transform.eulerAngles;
            euler.y = rot.eulerAngles.y;
            player.transform.eulerAngles = euler;

            yield return null;
        }

        // If the creeper is gone or has begun exploding during the turn, the player faces up again
        // and the power ends without jumping.
        if (creep == null || (creep != null && creep.exploding))
        {
            player.FaceNewDirection(CrossyDirectionController.SwipeDirection.Up);
            OnFinishedPower();
            ResetPower();
            yield break;
        }


        // A creeper that was moving may now be on another block, so the target is taken again from
        // where it stands.
        if(wasMoving)
        {
            nextCube = creep.currentBlockInfo;
        }      

        player.scaring = true;

        creep.transform.GetChild(0).GetComponent<Animation>().Play("scare");

        yield return new WaitForSeconds(0.25f);

        int distance = nextCube.z - player.currentBlockInfo.z;
        Vector3 initPosition = player.transform.position;

        timer = 0;
        lerpTime = 0.5f;

        Vector3 lerpPosition = Vector3.zero;

        AudioManager.instance.PlayClip("Effects", "scare");

        // The jump takes 0.5 s: x and z blend linearly to the target, and y is baseHeight plus
        // jumpCurve at the same progress, so at timer 0.25 the player is halfway across at
        // baseHeight + jumpCurve(0.5).
        while ((timer / lerpTime) < 1)
        {
            timer += Time.deltaTime;
            lerpPosition = Vector3.Lerp(initPosition, nextCube.pos, (timer / lerpTime));
            lerpPosition.y = player.baseHeight + jumpCurve.Evaluate((timer / lerpTime));
            player.transform.position = lerpPosition;
            yield return null;
        }
        // The creeper is removed only if it still occupies the landing block and is neither
        // exploding nor aplastado, so one that moved away during the jump survives.
        if(!creep.exploding && !creep.aplastado && creep.currentBlockInfo == nextCube)
        {
            creep.RemoveCreeper();
        }

        yield return new WaitForSeconds(0.15f);

        // The grid position changes only after landing, so during the jump the hero still belongs
        // to the starting block. OnFinishedPower then snaps to lastTargetBlock, so it names it too.
        player.currentBlockInfo = lastTargetBlock = nextCube;

        player.FaceNewDirection(CrossyDirectionController.SwipeDirection.Up);

        yield return new WaitForSeconds(0.25f);
    }
}
