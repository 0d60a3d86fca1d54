/*
 * Animates and resolves the hops of the locally controlled character and handles what it collides
 * with. MoveTo runs next to the base MoveTo coroutine and keeps its routine in moveToRoutine, so
 * DoingFalseJump can stop a hop and send the character back to beforeBlockInfo, or to beforeTrunk
 * on water. When a hop lands, currentBlockInfo decides whether the character is launched by a
 * catapult, drowns or falls into a hole, and in the tutorial which hand hint is shown. A deadly
 * collision stops all coroutines, sets mState to Dead, squashes the character with DOTween and
 * reports a DieType to GameController.OnLost.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class CrossyLocal : CrossyController
{

    /// <summary>
    /// Set on the first tutorial landing, so the "1Tap" tutorial step is sent only once per
    /// instance.
    /// </summary>
    private bool firstJump;

    #region Public Functions

    public void FalseJump()
    {
        StartCoroutine("DoingFalseJump");
    }

    public IEnumerator DoingFalseJump()
    {
        // Stops the forward hop that is still running, so two MoveTo loops don't both write
        // mTrans.position.
        if (moveToRoutine != null)
            StopCoroutine(moveToRoutine);
        // The landing checks in MoveTo read currentBlockInfo, so restoring it first makes them
        // test the block the character returns to.
        currentBlockInfo = beforeBlockInfo;
        if (currentBlockInfo.row.type == TerrainRowType.WATER)
        {
            if (beforeTrunk != null)
            {
                currentTrunk = beforeTrunk;
                // Passing the trunk as target makes MoveTo follow the moving trunk each frame and
                // parent the character to it on arrival.
                moveToRoutine = MoveTo(mTrans.position, currentTrunk.transform.position, currentTrunk.transform);
                yield return StartCoroutine(moveToRoutine);
            }
            else
            {
                Debug.LogError("Tenia que volver a un tronco y es current Trunk es NULL");
            }
        }
        else
        {
            moveToRoutine = MoveTo(mTrans.position, currentBlockInfo.pos, null);
            yield return StartCoroutine(moveToRoutine);
        }
        // mState goes back to None only after the return hop has finished, or right away if no
        // trunk was found.
        mState = CrossyControllerState.None;
    }

    public override IEnumerator MoveTo(Vector3 startPosition, Vector3 endPosition, Transform target = null)
    {
        StartCoroutine(base.MoveTo(startPosition, endPosition, target));
        // Unparents the character so a trunk or platform no longer carries it during the hop.
        mTrans.parent = null;

        Vector3 lerpPosition = Vector3.zero;

        float currentBaseHeight = baseHeight;
        var initPosition = mTrans.position;

        float timer = 0f;
        // The default hop lasts 1 / moveVelocity seconds whatever the distance; for example
        // moveVelocity 5 gives 0.2 s.
        float lerpTime = 1f / moveVelocity;

        if (target != null)
        {
            if (target.GetComponent<PlatformBlockBehaviour>())
            {
                // On a platform, the landing height is the platform's y plus its own baseHeight,
                // and the time scales with distance; for example distance 2 at moveVelocity 5
                // gives 0.4 s.
                currentBaseHeight = target.transform.position.y + target.GetComponent<PlatformBlockBehaviour>().baseHeight;
                var dist = Vector3.Distance(startPosition, endPosition);
                lerpTime = dist / moveVelocity;
            }
            else
            {
                // Any other target, such as a trunk, lands at a fixed base height of 0.25.
                currentBaseHeight = 0.25f;
            }
        }

        // timer grows by frame time, so the last ratio can pass 1; Vector3.Lerp clamps it, which
        // leaves the character exactly on endPosition.
        while (timer / lerpTime < 1)
        {
            timer += Time.deltaTime;
            // Reading the target's position again each frame lets the hop follow a target that
            // moves.
            endPosition = target != null ? target.transform.position : endPosition;
            lerpPosition = Vector3.Lerp(initPosition, endPosition, timer / lerpTime);

            var height = jumpCurve.Evaluate(timer / lerpTime);
            // jumpCurve gives only the arc above the base height, so the curve's values at 0 and 1
            // set the take-off and landing offsets.
            lerpPosition.y = currentBaseHeight + height;
            mTrans.position = lerpPosition;
            yield return null;
        }

        if (target != null)
        {
            // Parenting to the target's parent lets the moving row carry the character; the next
            // line expects a PlatformBehaviour two levels above the target.
            mTrans.SetParent(target.transform.parent);
            target.transform.parent.parent.GetComponent<PlatformBehaviour>().OnJump(true);
        }
        
        if (hasAnimation && !flying)
        {
            SpecialHabilitiesManager.instance.GetPower(this).PlayIdleAnimation();
        }


        // The landing results are checked in order: catapult, then water with no trunk, then a
        // hole. A flying or invisible character skips all three.
        if (!flying && !isInvisible && currentBlockInfo.type == TerrainBlockType.CATAPULT)
        {
            currentBlockInfo.mBlock.catapult.UseCatapult(this);
        }
        else if (currentBlockInfo.row.type == TerrainRowType.WATER && currentTrunk == null && !flying && !isInvisible)
        {
            OnFallWater();
        }
        else if (currentBlockInfo.mBlock != null && currentBlockInfo.mBlock.isHole && !flying && !isInvisible)
        {
            StartCoroutine("FallHole");
        }

        if (HistoryManager.instance.tutorial == true)
        {
            if (firstJump == false)
            {
                firstJump = true;
                SpecialHabilitiesManager.instance.firstJump = true;
                GAController.instance.OnTutorialStep(1, "1Tap");
            }

            // Tutorial hints: row z 22 turns on the power button. Otherwise, if up is blocked, the
            // hint is swipe left when right is also blocked and swipe right when it isn't, and in
            // every other case a tap.
            if (currentBlockInfo.playerPosition.z == 22)
            {
                SpecialHabilitiesManager.instance.ActivateButton();
                TutorialHand.instance.SetHand(TutorialHand.handState.TOUCH, HandPosition.POWER_BUTTON);
            }
            else if (CrossyUtilities.GetNextBlockInDirection(CrossyDirectionController.SwipeDirection.Up, currentBlockInfo).type == TerrainBlockType.OBSTACLE)
            {
                if (CrossyUtilities.GetNextBlockInDirection(CrossyDirectionController.SwipeDirection.Right, currentBlockInfo).type == TerrainBlockType.OBSTACLE)
                {
                    TutorialHand.instance.SetHand(TutorialHand.handState.SWIPE_LEFT, HandPosition.CENTER);
                }
                else
                {
                    TutorialHand.instance.SetHand(TutorialHand.handState.SWIPE_RIGHT, HandPosition.CENTER);
                }
            }
            else
            {
                TutorialHand.instance.SetHand(TutorialHand.handState.TOUCH, HandPosition.CENTER);
            }
        }
    }

    public override void OnTriggerEntered(Collider col)
    {
        // Collisions are ignored unless the game is in the Playing state.
        if (GameController.instance.gState != GameController.GameState.Playing)
            return;

        // While tackling or breaking, vehicles are blown up and sent back to the pool instead of
        // killing. Every collision in this state returns before the base handler.
        if (isPlacaje || isBreaking)
        {
            if (col.tag == "vehicle")
            {
                PoolItem explosion = PoolManager.Spawn("miniExplosion");
                explosion.trans.position = col.transform.position;
                AudioManager.instance.PlayClip("Characters", "destroyObstacle");

                col.GetComponent<Collider>().GetComponent<PoolItem>().Recycle();
            }

            return;
        }

        if (!isDead && !isFalling)
        {
            // In an online challenge, sword and shot hits cause shock unless the power is
            // attacking or the character is already in shock. A "shoot" projectile is recycled
            // from its own PoolItem or its parent's.
            if (VariablesGenerales.gameType == GameType.OnlineChallenge)
            {
                if (col.tag == "espada")
                {
                    AudioManager.instance.PlayClip("Effects", "electricExplode1");
                    if (! SpecialHabilitiesManager.instance.GetPower(this).attacking && !inShock)
                    {
                        StartCoroutine(GetInShock());
                    }
                }
                else if (col.tag == "shoot")
                {
                    if (col.GetComponent<PoolItem>())
                        col.GetComponent<PoolItem>().Recycle();
                    else if (col.transform.parent != null)
                    {
                        if(col.transform.parent.GetComponent<PoolItem>())
                            col.transform.parent.GetComponent<PoolItem>().Recycle();
                    }

                    if (!SpecialHabilitiesManager.instance.GetPower(this).attacking && !inShock)
                    {
                        StartCoroutine(GetInShock());
                    }
                }
                else if (col.tag == "other_shoot")
                {
                    if (!SpecialHabilitiesManager.instance.GetPower(this).attacking && !inShock)
                    {
                        StartCoroutine(GetInShock());
                    }
                }
            }


            // An enemy shot doesn't kill directly; it breaks the current block with holes, and
            // that can make the character fall.
            if (col.tag == "EnemieShoot")
            {
                if (col.GetComponent<PoolItem>())
                    col.GetComponent<PoolItem>().Recycle();

                if(currentBlockInfo != null && !isBreaking)
                {
                    currentBlockInfo.mBlock.BreakBlock(true, BREAK_TYPE.ENEMIE_SHOOT, BREAK_SIZE.LITTLE, BREAK_FORCE.ALL_AND_HOLES, 1.5f, true);           
                }
            }
            else if (col.tag == "vehicle")
            {
                // A vehicle kills only when its lane zPos equals the character's row, so triggers
                // from the next lane are ignored.
                if (col.GetComponent<VehicleBehaviour>().zPos == currentBlockInfo.z){
                    // Stopping all coroutines cancels a hop in progress, so MoveTo's landing
                    // checks can't run after death.
                    StopAllCoroutines();
                    mState = CrossyControllerState.Dead;

                    currentVehicle = col.GetComponent<VehicleBehaviour>();
                    if (currentVehicle.vehicleType == VehicleType.Wagon)
                    {
                        // A wagon takes the character along by moving it onto the wagon and
                        // parenting it there.
                        transform.position = col.transform.position;

                        transform.parent = col.transform;

                        if (hasAnimation)
                        {
                            SpecialHabilitiesManager.instance.GetPower(this).PlayIdleAnimation();
                        }

                        if (flying)
                        {
                            transform.GetChild(1).GetComponent<Animation>().Play("flyIdle");
                        }
                        AudioManager.instance.PlayClip("Characters", "Atropello");

                        GameController.instance.OnLost(DieType.WAGON);
                    }
                    else if (currentVehicle.vehicleType == VehicleType.Car)
                    {
                        if (hasAnimation)
                        {
                            SpecialHabilitiesManager.instance.GetPower(this).PlayIdleAnimation();
                        }

                        AudioManager.instance.PlayClip("Effects", "crashTrain");

                        // The squash flattens the character to height 0.5 and scale 1.3 × 0.15 ×
                        // 1.3 over 0.2 seconds.
                        transform.DOMove(new Vector3(transform.position.x, 0.5f, transform.position.z), 0.2f);
                        transform.DOScale(new Vector3(1.3f, 0.15f, 1.3f), 0.2f);

                        GameController.instance.OnLost(DieType.CAR);
                    }
                }
            }
            else if (col.tag == "TrainFront")
            {
                // The train's front collider is a child object, so its lane comes from the
                // parent's VehicleBehaviour.
                if (col.transform.parent.GetComponent<VehicleBehaviour>().zPos == currentBlockInfo.z){
                    StopAllCoroutines();
                    mState = CrossyControllerState.Dead;
                    
                    AudioManager.instance.PlayClip("Effects", "crashTrain");

                    transform.DOMove(new Vector3(transform.position.x, 0.5f, transform.position.z), 0.2f);
                    transform.DOScale(new Vector3(1.3f, 0.15f, 1.3f), 0.2f);

                    GameController.instance.OnLost(DieType.TRAIN);
                }
            }
            else if (col.tag == "Train")
            {
                if (col.GetComponent<VehicleBehaviour>().zPos == currentBlockInfo.z){
                    StopAllCoroutines();
                    mState = CrossyControllerState.Dead;
                   
                    AudioManager.instance.PlayClip("Effects", "crashTrain");

                    transform.DOMove(new Vector3(transform.position.x, 0.5f, transform.position.z), 0.2f);
                    transform.DOScale(new Vector3(1.3f, 0.15f, 1.3f), 0.2f);

                    GameController.instance.OnLost(DieType.TRAIN);
                }
            }
            else if (col.tag == "dinosaur")
            {


                // Uses the dinosaur's lane when it has a DynamicObstacleBehaviour, and otherwise
                // its rounded z; for example z 9.6 gives 10.
                var rexZ = col.GetComponent<DynamicObstacleBehaviour>() ? col.GetComponent<DynamicObstacleBehaviour>().zPos : Mathf.RoundToInt(col.transform.position.z);


                // The dinosaur kills within one row on either side; rexZ 10 hits characters on
                // rows 9, 10 and 11.
                if (rexZ == currentBlockInfo.z || rexZ == currentBlockInfo.z+1 || rexZ == currentBlockInfo.z-1){
                    StopAllCoroutines();
                    mState = CrossyControllerState.Dead;

                    transform.DOMove(new Vector3(transform.position.x, 0.5f, transform.position.z), 0.2f);
                    transform.DOScale(new Vector3(1.3f, 0.15f, 1.3f), 0.2f);       

                    GameController.instance.OnLost(DieType.DINOSAUR);
                }
                
            }


        }

        // Every collision that isn't returned early above also reaches the base handler, including
        // ones that just killed the character.
        base.OnTriggerEntered(col);
    }

    public override IEnumerator GetInShock()
    {
        // The camera stops and swiping is blocked for as long as the base shock runs, and both are
        // restored afterwards.
        CameraMovement.instance.stop = true;
        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            // In an online challenge the shock is sent out before it plays locally.
            OnlineManager.instance.SendGetInShock();
        }
        canswipe = false;
        yield return StartCoroutine(base.GetInShock());
        canswipe = true;
        CameraMovement.instance.stop = false;
    }

    public override void OnFallWater()
    {
        // The loss is reported before the base water handling and the FallWater coroutine start.
        GameController.instance.OnLost(DieType.FALLWATER);
        base.OnFallWater();
        StartCoroutine("FallWater");
    }

    public override void OnFallHole(DieType cause)
    {
        // Reports the DieType given by the caller rather than a fixed one, then runs the base hole
        // handling.
        GameController.instance.OnLost(cause);
        base.OnFallHole(cause);
    }

    #endregion

}
