/*
 * Replays the opponent's character in an online match from received moves, powers and death
 * messages, building on the local CrossyController behaviour. Each entry point turns the received
 * x and row z into a BlockInfo through TerrainGenerator.instance and BlockInfoInX. Hops run as
 * coroutines stored in moveToRoutine, so a new hop can stop the one in flight. A rejected hop is
 * shown as a false jump toward the target and back. Deaths are not detected here; ProcessDead
 * applies them by reading the die type from OnlineManager's opponent data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CrossyOnline : CrossyController {

    /// <summary>
    /// Name label that Update keeps 1.5 units above the character every frame, and that OnEnable
    /// and OnDisable show and hide along with it.
    /// </summary>
    public Transform nameObject;

    public IEnumerator JumpToBlock(CrossyDirectionController.SwipeDirection dir, float x, int z, bool canJump) {
        // A message may arrive while the object is hidden; it is shown again only while the game
        // state is Playing.
        if (!gameObject.activeSelf && GameController.instance._gameState == GameController.GameState.Playing) {
            gameObject.SetActive(true);
        }

        // An order for the block the character already stands on is ignored, which also leaves any
        // hop in flight running. The float x is compared directly here, while the lookup below
        // rounds it.
        if (currentBlockInfo.z == z && currentBlockInfo.x == x) {
            yield break;
        }
        if (moveToRoutine != null) {
            StopCoroutine(moveToRoutine);
        }

        // Blocks are looked up by integer column, so a received 2.6 resolves to column 3.
        int receivedX = Mathf.RoundToInt(x);

        BasicRow row = TerrainGenerator.instance.RowInZ(z);
        BlockInfo block = row.BlockInfoInX(receivedX);

        if (canJump) {
            // An accepted hop commits the target block before moving, so the power notified next
            // and the landing checks at the end of MoveTo see the new block.
            currentBlockInfo = block;

            FaceNewDirection(dir);
            moveToRoutine = MoveTo(mTrans.position, currentBlockInfo.pos);
            SpecialHabilitiesManager.instance.GetPower(this).OnJumpToBlock(currentBlockInfo);
            yield return StartCoroutine(moveToRoutine);

            // Landing on a plain block ends any trunk ride; MoveTo has already detached the
            // character, and with no target it does not reparent it.
            currentTrunk = null;
        } else {
            // A rejected hop leaves currentBlockInfo unchanged. The character hops toward the
            // target's player position, then back to the trunk it rides, following the trunk's
            // transform, or else to its own block.
            moveToRoutine = FalseMoveTo(mTrans.position, block.playerPosition);
            SpecialHabilitiesManager.instance.GetPower(this).OnFalseJumpToBlock(block);
            yield return StartCoroutine(moveToRoutine);

            if (currentTrunk != null) {
                moveToRoutine = FalseMoveTo(mTrans.position, currentBlockInfo.playerPosition, currentTrunk.transform);
                yield return StartCoroutine(moveToRoutine);
            } else {
                moveToRoutine = FalseMoveTo(mTrans.position, currentBlockInfo.playerPosition);
                yield return StartCoroutine(moveToRoutine);
            }
        }
        yield return null;
    }

    public IEnumerator JumpToTrunk(CrossyDirectionController.SwipeDirection dir, float x, int z, int trunkID, int tblock, bool canJump) {
        if (!gameObject.activeSelf && GameController.instance._gameState == GameController.GameState.Playing) {
            gameObject.SetActive(true);
        }

        int receivedX = Mathf.RoundToInt(x);

        // The cast assumes row z is a trunk row; the trunk and its block are found by the IDs sent
        // with the move.
        TrunksRow row = (TrunksRow)TerrainGenerator.instance.RowInZ(z);
        BlockInfo block = row.BlockInfoInX(receivedX);

        FaceNewDirection(dir);

        PlatformBehaviour platform = row.controller.GetTrunkByID(trunkID);

        if (platform != null) {
            PlatformBlockBehaviour pBlock = platform.blocks.Find(p => p.id == tblock);

            if (pBlock != null) {
                // The hop still animating is cancelled only by a hop that replaces it, not by a
                // repeated order to land on the trunk block it is already going to.
                if (moveToRoutine != null && !(canJump && currentTrunk == pBlock)) {
                    StopCoroutine(moveToRoutine);
                }

                if (canJump) {
                    // A duplicate order to land on the same trunk block ends here without moving
                    // the character, after the check above has left its hop running.
                    if (currentTrunk == pBlock) {
                        Debug.Log("le manda ponerse en un tronco en el que ya está!");
                        yield break;
                    }
                    currentBlockInfo = block;
                    currentTrunk = pBlock;
                    FaceNewDirection(dir);
                    // Passing the trunk transform makes MoveTo chase the trunk's moving position
                    // every frame and parent the character to it on landing.
                    moveToRoutine = MoveTo(mTrans.position, currentTrunk.transform.position, currentTrunk.transform);
                    yield return StartCoroutine(moveToRoutine);
                } else {
                    // A rejected hop onto a trunk bounces back onto the current trunk if the
                    // character's block is water, and onto its own block otherwise.
                    moveToRoutine = FalseMoveTo(mTrans.position, pBlock.transform.position, pBlock.transform);
                    yield return StartCoroutine(moveToRoutine);

                    if (currentBlockInfo.type == TerrainBlockType.WATER) {
                        moveToRoutine = FalseMoveTo(mTrans.position, currentTrunk.transform.position, currentTrunk.transform);
                        yield return StartCoroutine(moveToRoutine);
                    } else {
                        moveToRoutine = FalseMoveTo(mTrans.position, currentBlockInfo.playerPosition);
                        yield return StartCoroutine(moveToRoutine);
                    }
                }
            } else {
                Debug.Log("platform block es null");
            }
        } else {
            Debug.Log("platform es null");
        }
    }

    /// <summary>
    /// Starts the base hop as a separate coroutine running alongside this position animation, after
    /// detaching the character from any trunk. The duration is 1/moveVelocity, or
    /// distance/moveVelocity when landing on a platform block: with moveVelocity 4, a plain hop
    /// lasts 0.25 s and a 2-unit hop to a trunk 0.5 s. Targets that are not platform blocks use a
    /// fixed base height of 0.25.
    /// </summary>
    public override IEnumerator MoveTo(Vector3 startPosition, Vector3 endPosition, Transform target = null) {

        StartCoroutine(BaseMoveTo (startPosition, endPosition, target));
        mTrans.parent = null;

        Vector3 lerpPosition = Vector3.zero;

        float currentBaseHeight = baseHeight;
        Vector3 initPosition = mTrans.position;
        float timer = 0f;
        float lerpTime = 1 / moveVelocity;
        if (target != null) {
            if (target.GetComponent<PlatformBlockBehaviour>()) {
                currentBaseHeight = target.transform.position.y + target.GetComponent<PlatformBlockBehaviour>().baseHeight;

                float dist = Vector3.Distance(startPosition, endPosition);
                lerpTime = dist / moveVelocity;
            } else {
                currentBaseHeight = 0.25f;
            }
        }



        while (timer / lerpTime < 1f) {
            timer += Time.deltaTime;
            // Re-reading the target each frame keeps the hop aimed at a trunk that moves during
            // the jump.
            endPosition = target != null ? target.transform.position : endPosition;
            lerpPosition = Vector3.Lerp(initPosition, endPosition, timer / lerpTime);
            // Height is jumpCurve at the normalised time, added to the landing base height instead
            // of being lerped.
            float height = jumpCurve.Evaluate(timer / lerpTime);
            lerpPosition.y = currentBaseHeight + height;
            mTrans.position = lerpPosition;
            yield return null;
        }

        if (target != null) {

            // Ya no está.
            if (target.gameObject.activeSelf == false) {
                Debug.Log("Al acabar un salto a un tronco, iba a emparentarlo cuando se ha desactivado");
                // Stopping here skips the idle animation and the catapult and water checks below.
                yield break;

            } else {
                Debug.Log("Emparentar al jugador online en un tronco!");
                // The character is parented to the block's parent, and the PlatformBehaviour two
                // levels above the block is told about the jump.
                mTrans.SetParent(target.transform.parent);
                target.transform.parent.parent.GetComponent<PlatformBehaviour>().OnJump(true);
            }
        }

         if (hasAnimation && flying == false) {
            SpecialHabilitiesManager.instance.GetPower(this).PlayIdleAnimation();
        }

        // A catapult block with its own behaviour fires it. Otherwise the power's forward lookup
        // sets lastTargetBlock, which is passed to the OnCatapultDrop coroutine, started by name.
        if(!flying && !isInvisible && currentBlockInfo.type == TerrainBlockType.CATAPULT) {
            if(currentBlockInfo.mBlock != null) {
                currentBlockInfo.mBlock.catapult.UseCatapult(this);
            } else {
                SpecialHabilitiesManager.instance.GetPower(this).GetAvailableBlockInForward(currentBlockInfo, 15);
                StartCoroutine("OnCatapultDrop", SpecialHabilitiesManager.instance.GetPower(this).lastTargetBlock);
            }
        } else if(currentBlockInfo.row.type == TerrainRowType.WATER && currentTrunk == null && !flying && !isInvisible) {
            Debug.Log("Esperar a recibir señal de procesar muerte por el oponente.");
        }
    }

    /// <summary>
    /// Same hop animation as MoveTo, but it never notifies the platform and has no catapult or
    /// water handling. Toward a platform block the duration grows with horizontal distance: with
    /// moveVelocity 4, lerpTime is 0.25 plus 2 × 0.25 for a 2-unit gap, which gives 0.75 s.
    /// </summary>
    public IEnumerator FalseMoveTo(Vector3 startPosition, Vector3 endPosition, Transform target = null) {
        StartCoroutine(BaseMoveTo(startPosition, endPosition, target));
        mTrans.parent = null;

        Vector3 lerpPosition = Vector3.zero;

        float currentBaseHeight = baseHeight;
        Vector3 initPosition = mTrans.position;
        float timer = 0f;
        float lerpTime = 1 / moveVelocity;

        if (target != null) {

            if (target.GetComponent<PlatformBlockBehaviour>()) {
                currentBaseHeight = target.transform.position.y + target.GetComponent<PlatformBlockBehaviour>().baseHeight;
                float dist = Mathf.Abs(startPosition.x - endPosition.x);
                float offset = dist * lerpTime;
                lerpTime += offset;
            } else {
                currentBaseHeight = 0.25f;
            }
        }

        while (timer / lerpTime < 1f) {
            timer += Time.deltaTime;
                endPosition = target != null ? target.transform.position : endPosition;
            lerpPosition = Vector3.Lerp(initPosition, endPosition, timer / lerpTime);
            float height = jumpCurve.Evaluate(timer / lerpTime);
            lerpPosition.y = currentBaseHeight + height;
            mTrans.position = lerpPosition;
            yield return null;
        }

        if (target != null) {

            // Ya no está.
            if(target.gameObject.activeSelf == false) {
                Debug.Log("On False Jump: Al acabar un salto a un tronco, iba a emparentarlo cuando se ha desactivado");
                yield break;

            } else {
                Debug.Log("Emparentar al jugador online en un tronco!");
                mTrans.SetParent(target.transform.parent);
            }
        }

        if (hasAnimation && flying == false) {
            SpecialHabilitiesManager.instance.GetPower(this).PlayIdleAnimation();
        }
    }

    public void LookTo(CrossyDirectionController.SwipeDirection dir) {
        FaceNewDirection(dir);
    }

    /// <summary>
    /// Seeds the power with the character's current block as the origin and the received block as
    /// the target before it executes. The overload below also passes on a received block list.
    /// </summary>
    public void UsePower(int z, float x) {

        if (!gameObject.activeSelf && GameController.instance._gameState == GameController.GameState.Playing) {
            gameObject.SetActive(true);
        }

        int receivedX = Mathf.RoundToInt(x);

        BasicRow row = TerrainGenerator.instance.RowInZ(z);
        BlockInfo block = row.BlockInfoInX(receivedX);

        SpecialHabilitiesManager.instance.GetPower(this).currentPowerBlockInfo = currentBlockInfo;
        SpecialHabilitiesManager.instance.GetPower(this).lastTargetBlock = block;
        SpecialHabilitiesManager.instance.GetPower(this).ReceiveExecutePower();
    }

    public void UsePower(int z, float x, List<BlockInfo> blocks) {

        if (!gameObject.activeSelf && GameController.instance._gameState == GameController.GameState.Playing) {
            gameObject.SetActive(true);
        }

        int receivedX = Mathf.RoundToInt(x);
        BasicRow row = TerrainGenerator.instance.RowInZ(z);
        BlockInfo block = row.BlockInfoInX(receivedX);

        SpecialHabilitiesManager.instance.GetPower(this).currentPowerBlockInfo = currentBlockInfo;
        SpecialHabilitiesManager.instance.GetPower(this).lastTargetBlock = block;
        SpecialHabilitiesManager.instance.GetPower(this).ReceiveExecutePower(blocks);
    }

    public void FinishPower(int z, float x) {

        if (!gameObject.activeSelf && GameController.instance._gameState == GameController.GameState.Playing) {
            gameObject.SetActive(true);
        }

        int receivedX = Mathf.RoundToInt(x);

        BasicRow row = TerrainGenerator.instance.RowInZ(z);
        BlockInfo block = row.BlockInfoInX(receivedX);

        SpecialHabilitiesManager.instance.GetPower(this).ReceiveFinishPower(block);
    }

    public void FinishPower(int z, float x, List<BlockInfo> blocks) {

        if (!gameObject.activeSelf && GameController.instance._gameState == GameController.GameState.Playing) {
            gameObject.SetActive(true);
        }

        int receivedX = Mathf.RoundToInt(x);

        BasicRow row = TerrainGenerator.instance.RowInZ(z);
        BlockInfo block = row.BlockInfoInX(receivedX);

        // Both finish handlers run, first with the single block and then with the list.
        SpecialHabilitiesManager.instance.GetPower(this).ReceiveFinishPower(block);
        SpecialHabilitiesManager.instance.GetPower(this).ReceiveFinishPower(blocks);
    }

    public override IEnumerator GetInShock() {
        yield return StartCoroutine(BaseGetInShock ());
    }

    /// <summary>
    /// The position comes from OnlineManager's opponent data, using progress as the row z, rather
    /// than from arguments. The block is set before ProcessDead, and the trunk reference is cleared
    /// only afterwards.
    /// </summary>
    public void Die() {

        if (!gameObject.activeSelf && GameController.instance._gameState == GameController.GameState.Playing) {
            gameObject.SetActive(true);
        }

        int receivedX = Mathf.RoundToInt(OnlineManager.instance.opponentPlayer.x);

        BasicRow row = TerrainGenerator.instance.RowInZ(OnlineManager.instance.opponentPlayer.progress);
        BlockInfo block = row.BlockInfoInX(receivedX);

        currentBlockInfo = block;
        ProcessDead ();
        currentTrunk = null;
    }

    public void Update() {
        nameObject.transform.position = transform.position + Vector3.up * 1.5f;
    }

    public void OnDisable() {
        nameObject.gameObject.SetActive(false);
    }

    public void OnEnable() {
        nameObject.gameObject.SetActive(true);
    }

    /// <summary>
    /// This wrapper is not an iterator itself, so it returns the base class's hop iterator, which
    /// the override can start as a separate coroutine.
    /// </summary>
    IEnumerator BaseMoveTo (Vector3 startPos, Vector3 endPos, Transform target) {
       return base.MoveTo (startPos, endPos, target);
    }

    IEnumerator BaseGetInShock () {
       return base.GetInShock ();
    }

    public void ProcessDead() {
        // Every die type first tweens the character to height 0.51 over 0.2 s; a die type with no
        // case below gets only this.
        transform.DOMoveY(0.51f, 0.2f);


        switch (OnlineManager.instance.opponentPlayer.dieType) {
            case DieType.WAGON:

                mState = CrossyController.CrossyControllerState.Dead;

                float receivedX = OnlineManager.instance.opponentPlayer.x;

                // Wagon deaths apply only on a road row. The search uses the nearest vehicle to
                // the received float x.
                if (currentBlockInfo.row.type == TerrainRowType.ROAD) {
                    RoadRow row = (RoadRow)TerrainGenerator.instance.RowInZ(currentBlockInfo.row.zPosition);
                    DynamicObstacleBehaviour vehicleBehaviour = row.controller.NearestVehicle(receivedX);

                    if (vehicleBehaviour != null) {
                        // A wagon carries the character: coroutines stop and the character is
                        // pinned at the vehicle's origin. A vehicle of another type changes
                        // nothing beyond the Dead state.
                        if (((VehicleBehaviour)vehicleBehaviour).vehicleType == VehicleType.Wagon) {
                            Debug.Log("Emparentar al jugador online en un wagon!");

                            StopAllCoroutines();
                            transform.parent = vehicleBehaviour.transform;
                            transform.localPosition = Vector3.zero;

                            if (hasAnimation) {
                                SpecialHabilitiesManager.instance.GetPower(this).PlayIdleAnimation();
                            }

                            AudioManager.instance.PlayClip("Characters", "Atropello");
                        }

                    } else {
                        // With no vehicle found, the opponent's character object is hidden
                        // instead.
                        Debug.Log("NO HA ENCONTRADO VEHICULO. MUERTE STANDARD");
                        StopAllCoroutines();
                        transform.parent = null;

                        if (hasAnimation) {
                            SpecialHabilitiesManager.instance.GetPower(this).PlayIdleAnimation();
                        }

                        PlayersManager.instance.opponent.currentCharacter.SetActive(false);
                        AudioManager.instance.PlayClip("Effects", "crunch");
                    }
                }
                break;

            case DieType.FALLWATER:

                mState = CrossyController.CrossyControllerState.Dead;

                // Only a water row triggers the fall; on any other row the character is just
                // marked dead.
                if (currentBlockInfo.row.type == TerrainRowType.WATER) {
                    OnFallWater();
                }

                break;

            case DieType.TRAIN:

                mState = CrossyController.CrossyControllerState.Dead;

                Debug.Log("Aplastado jugador online por un tren!");
                // Stopping all coroutines cancels any hop still moving the character before it is
                // squashed flat over 0.2 s. The car, dinosaur and kraken cases repeat these steps.
                StopAllCoroutines();
                transform.parent = null;

                if (hasAnimation) {
                    SpecialHabilitiesManager.instance.GetPower(this).PlayIdleAnimation();
                }

                transform.DOScale(new Vector3(1.3f, 0.1f, 1.3f), 0.2f);

                AudioManager.instance.PlayClip("Effects", "crunch");

                break;

            case DieType.CAR:

                mState = CrossyController.CrossyControllerState.Dead;

                Debug.Log("Aplastado jugador online por un car!");
                StopAllCoroutines();
                transform.parent = null;

                if (hasAnimation) {
                    SpecialHabilitiesManager.instance.GetPower(this).PlayIdleAnimation();
                }

                transform.DOScale(new Vector3(1.3f, 0.1f, 1.3f), 0.2f);

                AudioManager.instance.PlayClip("Effects", "crunch");

                break;

            case DieType.DINOSAUR:

                mState = CrossyController.CrossyControllerState.Dead;

                Debug.Log("Aplastado jugador online por un dinosaur!");
                StopAllCoroutines();
                transform.parent = null;

                if (hasAnimation) {
                    SpecialHabilitiesManager.instance.GetPower(this).PlayIdleAnimation();
                }

                transform.DOScale(new Vector3(1.3f, 0.1f, 1.3f), 0.2f);

                AudioManager.instance.PlayClip("Effects", "crunch");

                break;

            case DieType.KRAKEN:

                mState = CrossyController.CrossyControllerState.Dead;

                Debug.Log("Aplastado jugador online por un kraken!");
                StopAllCoroutines();
                transform.parent = null;

                if (hasAnimation) {
                    SpecialHabilitiesManager.instance.GetPower(this).PlayIdleAnimation();
                }

                transform.DOScale(new Vector3(1.3f, 0.1f, 1.3f), 0.2f);

                AudioManager.instance.PlayClip("Effects", "crunch");

                break;

            case DieType.OVNI:

                mState = CrossyController.CrossyControllerState.Dead;
                receivedX = OnlineManager.instance.opponentPlayer.x;
                transform.parent = null;

                // Abduction applies only on an enemy row. The nearest enemy to x is treated as an
                // OvniBehaviour and its DoAttack coroutine is started on the opponent; with no
                // enemy found, the character is stopped and moved to the world origin.
                if (currentBlockInfo.row.type == TerrainRowType.ENEMIE) {

                    EnemieRow row = (EnemieRow)TerrainGenerator.instance.RowInZ(currentBlockInfo.row.zPosition);
                    EnemieBehaviour ovnibh = row.controller.NearestEnemie(receivedX);

                    if (ovnibh != null) {

                        Debug.Log("Abducir por ovni.");

                        if (hasAnimation) {
                            SpecialHabilitiesManager.instance.GetPower(this).PlayIdleAnimation();
                        }

                        OvniBehaviour bh = (OvniBehaviour)ovnibh;
                        bh.StartCoroutine("DoAttack", PlayersManager.instance.opponent);

                    } else {
                        Debug.Log("NO HA ENCONTRADO OVNI. MUERTE STANDARD");
                        StopAllCoroutines();
                        transform.position = Vector3.zero;
                    }
                }

                break;
        }
    }

    public override void OnFallWater() {
        // The FallWater coroutine is started by name before the base handling runs.
        StartCoroutine("FallWater");
        base.OnFallWater();
    }
}
