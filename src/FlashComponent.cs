/*
 * Runs a sprint power: ExecuteKame disables the collider and swiping, picks a forward target at a
 * randomly chosen distance, moves the camera, sends the target over the socket in online
 * challenges and awaits CommonRoutine. CommonRoutine attaches a pooled electric effect to the
 * character and walks it to the target, with MoveToBlock overridden so each step slides with a
 * random sideways offset. The effect is kept in currentEffect so ResetPower can also recycle it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FlashComponent : ControlledHabilitie {

    PoolItem currentEffect;

    public override void ResetPower()
    {
        base.ResetPower();

        player.canswipe = true;
        player.scaring = false;
        player.GetComponent<Collider>().enabled = true;
        StopAllCoroutines();

        if(currentEffect != null)
        {
            currentEffect.trans.parent = null;
            currentEffect.Recycle();
        }
    }

    public IEnumerator ExecuteKame()
    {
        player.sideArrowActive = false;
        HUDController.instance.ShowSideArrow(false);

        player.GetComponent<Collider>().enabled = false;
        player.canswipe = false;
        player.scaring = true;

        var currentZ = currentPowerBlockInfo.z;
        var skinDistance = MarketController.instance.GetItemByID(player.skinID).walkMinDistance;
        // Half the time the run uses the skin's walkMinDistance, otherwise five less; for example
        // 25 gives 25 or 20.
        var newDistance = (Random.value > 0.5f)? skinDistance:skinDistance - 5;

        GetAvailableBlockInForward(player.currentBlockInfo, newDistance);
        
        var distance = lastTargetBlock.z - currentZ;

        float cameraDelay = 0;
        if(player.lastLookDirection != CrossyDirectionController.SwipeDirection.Up)
        {
            cameraDelay += 0.25f;
        }
        // The camera stops two rows short of the target, and its time uses the same 0.045 factor
        // as the WalkSomeDistance call: a target 20 rows ahead gives 0.9 s.
        CameraMovement.instance.StartCoroutine(CameraMovement.instance.MoveToFocus(lastTargetBlock.z-2, 0.045f*distance, cameraDelay));

        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            OnlineManager.instance.SendStartPowerBySocket(lastTargetBlock);
        }

        yield return StartCoroutine("CommonRoutine");

        // After the walk the character is snapped to its current block's position, half a unit up.
        player.transform.position = player.currentBlockInfo.pos + Vector3.up* 0.5f;

        OnFinishedPower();
        ResetPower();
        currentEffect = null;
    }

    public IEnumerator CommonRoutine()
    {
        AudioManager.instance.PlayClip("Effects", "rayo");
        PoolItem piE = PoolManager.Spawn("electricFlash");
        piE.trans.position = transform.position;
        piE.trans.parent = transform;
        currentEffect = piE;
        

        if (player.lastLookDirection != CrossyDirectionController.SwipeDirection.Up)
        {
            player.FaceNewDirection(CrossyDirectionController.SwipeDirection.Up);
            yield return new WaitForSeconds(0.25f);
        }
        
        yield return StartCoroutine(WalkSomeDistance(lastTargetBlock, 0.045f));

        if (currentEffect != null)
        {
            currentEffect.trans.parent = null;
            currentEffect.Recycle();
        }
        currentEffect = null;
    }

    public override IEnumerator MoveToBlock(BlockInfo moveBlock, float duration)
    {
        Vector3 initPosition = player.transform.position;
        float timer = 0f;
        float lerpTime = duration;
        Vector3 lerpPosition = Vector3.zero;
        // Each step ends up to 1.5 units left or right of the block's player position, with the
        // height held at baseHeight.
        Vector3 nextPos = moveBlock.playerPosition + Vector3.right * Random.Range(-1.5f, 1.5f);
        while (timer/lerpTime < 1f)
        {
            timer += Time.deltaTime;

            // Lerp clamps t to 1, so the frame that overshoots still lands exactly on nextPos.
            lerpPosition = Vector3.Lerp(initPosition, nextPos, timer/ lerpTime);
            lerpPosition.y = player.baseHeight;
            player.transform.position = lerpPosition;
            yield return null;
        }


        currentPowerBlockInfo = moveBlock;
    }

    public override void ReceiveExecutePower()
    {
        StartCoroutine("CommonRoutine");
        base.ReceiveExecutePower();
    }

    public override void BeforeMoveToNewBlock(BlockInfo newBlock)
    {
    }
}
