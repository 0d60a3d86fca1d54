/*
 * Moves one player character over a grid of terrain blocks and keeps its per-round state. Config
 * places the character on a block and resets it, and CreateSelectedCharacter swaps in the visual
 * model and registers its power. Input reaches it through FaceNewDirection and
 * MoveCharacterRoutine, and a move runs MoveCharacter, then MoveRoutine, then MoveTo. MoveTo and
 * the fall and trigger hooks are virtual and do little or nothing here. The shared mState field
 * gates input: CrossyDirectionController only turns or moves the player while it is None.
 * UpdateForward runs each frame after Config and turns the z position into distance and score
 * updates.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static CrossyDirectionController;

public class CrossyController : CrossyBehaviour
{
    /// <summary>
    /// Only one state holds at a time. isPlacaje, isDead, isFalling and inShock all read this
    /// single field, so entering Shock or Falling ends any other state.
    /// </summary>
    public enum CrossyControllerState
    { 
        None,
        Placaje,
        Moving,
        Water,
        Dead,
        Falling,
        Shock,
        Finished
    }
    public bool isPlacaje
    {
        get
        {
            return mState == CrossyControllerState.Placaje;
        }
        // Setting false writes None whatever the current state is, so it also clears Dead, Falling
        // or Shock.
        set
        {
            mState = (value ?  CrossyControllerState.Placaje : CrossyControllerState.None);
        }
    }
    public bool isDead
    { get { return mState == CrossyControllerState.Dead; } }
    public bool isFalling
    { get { return mState == CrossyControllerState.Falling; } }
    public bool inShock
    { get { return mState == CrossyControllerState.Shock; } }
    /// <summary>
    /// Copied from the character prefab's CharacterInformation each time CreateSelectedCharacter
    /// runs.
    /// </summary>
    public AnimationCurve jumpCurve;

    public int skinID;
    /// <summary>
    /// Public because CrossyDirectionController reads it: turning and moving start only while this
    /// is None.
    /// </summary>
    public CrossyControllerState mState;
    public CrossyDirectionController.SwipeState swipeState;

    public float stepDistance = 5f;
    public bool addedMovement = false;
    public bool scaring = false;
    public bool canswipe = true;
    public GameObject currentCharacter;
    float timeWithoutMove = 0f;
    public bool sideArrowActive = false;
    public int currentTopRecord = 0;
    public bool flying = false;
    /// <summary>
    /// MoveRoutine plays this clip on every jump. It is "jump" unless a normal skin's
    /// CharacterInformation gives a non-empty walkSoundName.
    /// </summary>
    string jumpSoundName = string.Empty;
    public bool onCatapult = false;
    public bool hasAnimation = false;
    public bool isInvisible = false;
    public bool isBreaking = false;
    public VehicleBehaviour currentVehicle;
    /// <summary>
    /// Holds the MoveTo enumerator of the jump MoveRoutine is running.
    /// </summary>
    public IEnumerator moveToRoutine = null;
    public bool catapultFiring = false;

    /// <summary>
    /// Counts failed moves in a row and goes back to 0 on a successful one. The third failure into
    /// an obstacle block shows a hint hand.
    /// </summary>
    int jumpTries = 0;
    /// <summary>
    /// Recomputed every frame by UpdateForward. maxForwardDistance only grows, and Config sets both
    /// back to 0.
    /// </summary>
    public int forwardDistance = 0;
    public int maxForwardDistance = 0;

    public Vector3[] gizmoPositions;
    public Vector3[] gizmoOriginPositions;

    public GameObject crashTrainParent;

    private void Awake()
    {
        // Cached here because Config and every move use mTrans, so Awake must run before
        // Initialize or Config.
        mTrans = transform;
    }

    public void Initialize(MarketItemInfo mii, int z, int x)
    {
        skinID = mii.id;
        // Config positions the object at row z, column x before the model is built as its child.
        Config(z, x);
        CreateSelectedCharacter(mii);
    }

    /// <summary>
    /// Puts the player back at block (x, z) with every flag, tween, parent and distance counter
    /// reset. The UpdateForward loop of an earlier call is stopped before a new one starts.
    /// </summary>
    public void Config(int z, int x)
    {
        isInvisible = false;
        flying = false;
        scaring = false;
        canswipe = true;
        onCatapult = false;

        catapultFiring = false;
        isBreaking = false;
        // Tweens are killed without completing, which can leave a half-done squash. That is why
        // localScale is set back to one below.
        mTrans.DOKill(false);

        baseHeight = 0.5f;
        lastLookDirection = SwipeDirection.Up;
        mTrans.rotation = Quaternion.identity;
        mState = CrossyControllerState.None;
        _groundState = CrossyControllerGroundState.None;
        movingDirection = SwipeDirection.None;

        // Unparent first, in case the player rode a trunk or a catapult, so the world position set
        // below is not offset by a parent.
        transform.parent = null;

        currentBlockInfo = TerrainGenerator.instance.RowInZ(z).BlockInfoInX(x);
        beforeBlockInfo = currentBlockInfo;
        currentTrunk = null;
        beforeTrunk = null;
        currentVehicle = null;

        // The height is forced to baseHeight (0.5), whatever the block position's y is.
        Vector3 newPosition = currentBlockInfo.mBlock.mInfo.pos;
        newPosition.y = baseHeight;
        mTrans.position = newPosition;
        mTrans.localScale = Vector3.one;

        forwardDistance = 0;
        maxForwardDistance = 0;
        // The string form is needed: StopCoroutine by name only stops coroutines that were started
        // by name.
        StopCoroutine("UpdateForward");
        StartCoroutine("UpdateForward");
    }

    /// <summary>
    /// lastLookDirection changes at once, while the turn takes several frames. Callers stop a
    /// running RotateToFaceDirection before calling this.
    /// </summary>
    public void FaceNewDirection(SwipeDirection newDirection)
    {
        lastLookDirection = newDirection;
        StartCoroutine("RotateToFaceDirection", newDirection);
    }

    /// <summary>
    /// Blocks input for a fixed 3 seconds. The state then goes back to None only if it is still
    /// Shock, so a death or fall during the wait stands.
    /// </summary>
    public virtual IEnumerator GetInShock()
    {
        mState = CrossyControllerState.Shock;

        // The effect is placed as a child at the skin's uiHeight and then unparented. It appears
        // above the head but does not follow the player.
        GameObject tempEffect = PoolManager.Spawn("InShockEffect").gameObject;
        tempEffect.transform.parent = transform;
        tempEffect.transform.localPosition = MarketController.instance.GetItemByID(skinID).uiHeight;
        tempEffect.transform.parent = null;

        PoolItem eff = PoolManager.Spawn("attack_player_effect", mTrans.position + Vector3.one * 0.5f);
        eff.trans.eulerAngles = new Vector3(-90f, 0f, 0f);

        yield return new WaitForSeconds(3f);
        if (inShock)
            mState = CrossyControllerState.None;
    }

    /// <summary>
    /// Destroys any previous model, then instantiates a new one. A normal skin uses its own prefab;
    /// an edited skin uses the SkinEditor entry whose id matches meshType for the local player, or
    /// the opponent's meshID for anyone else. Such an entry must exist for the prefab access to
    /// succeed.
    /// </summary>
    public void CreateSelectedCharacter(MarketItemInfo mInfo)
    {
        if(currentCharacter != null)
        {
            Destroy(currentCharacter);
        }
        GetComponent<BoxCollider>().enabled = true;
        swipeState = CrossyDirectionController.SwipeState.none;
        transform.localScale = Vector3.one;

        GameObject pref;

        if (mInfo.type == MarketController.skinType.normal)
        {
            pref = Instantiate(mInfo.characterPrefab);
        }
        else
        {
            if (this == PlayersManager.instance.player)
                pref = Instantiate(SkinEditor.instance.editableSkinsData.Find(esd => esd.id == mInfo.meshType).skinPrefab);
            else
                pref = Instantiate(SkinEditor.instance.editableSkinsData.Find(esd => esd.id == OnlineManager.instance.opponentPlayer.meshID).skinPrefab);
        }

        pref.transform.parent = transform;
        // Jump curve, speed and the animation flag come from the model, so they change whenever
        // the skin changes.
        jumpCurve = pref.GetComponent<CharacterInformation>().jumpCurve;
        moveVelocity = pref.GetComponent<CharacterInformation>().moveVelocity;
        hasAnimation = pref.GetComponent<CharacterInformation>().hasAnim;
        pref.transform.localPosition = Vector3.zero;
        pref.transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
        currentCharacter = pref;

        // Reset on each call so a walk sound from the previous skin does not carry over.
        jumpSoundName = "jump";

        if (mInfo.type == MarketController.skinType.normal)
        {
            if (!pref.GetComponent<CharacterInformation>().walkSoundName.Equals(string.Empty))
            {
                jumpSoundName = pref.GetComponent<CharacterInformation>().walkSoundName;
            }
            // The player is set on the power before it is registered with
            // SpecialHabilitiesManager.
            currentCharacter.GetComponent<ControlledHabilitie>().SetPlayer(this);

            if (this == PlayersManager.instance.player)
            {
                SpecialHabilitiesManager.instance.OnPlayWithPower(currentCharacter.GetComponent<ControlledHabilitie>(), mInfo);
            }
            else
            {
                SpecialHabilitiesManager.instance.OnPlayWithPowerOpponent(currentCharacter.GetComponent<ControlledHabilitie>());
            }
            // After the registration, so that a skin without a power (Hulk) can switch it off.
            currentCharacter.GetComponent<ControlledHabilitie>().OnInitCharacter();

            MarketController.instance.SetMaterialToCharacter(currentCharacter, mInfo.diffuseMaterial, false);
        }
        else
        {
            // Edited skins are scaled uniformly by mInfo.height. Each renderer except particle
            // renderers gets the unlock texture, and .material gives each renderer its own
            // material copy.
            pref.transform.localScale = new Vector3(mInfo.height, mInfo.height, mInfo.height);
            Renderer[] meshes = pref.GetComponentsInChildren<Renderer>();

            for (int i = 0; i < meshes.Length; i++)
            {
                if (!meshes[i].gameObject.GetComponent<ParticleSystem>())
                {
                    meshes[i].material.mainTexture = mInfo.unlockMaterial.mainTexture;
                }
            }

            currentCharacter.GetComponent<EditedSkinPowersController>().PreparePower(mInfo, this == PlayersManager.instance.player);
        }

		// Only the local player refreshes the character shown on the skin shop button.
		if(this == PlayersManager.instance.player)
		{
			MarketController.instance.CreateCharacterAtParent (MarketController.instance.skinShopButtonParent, mInfo.id, true);
		}

        MarketController.instance.EnableShadows(currentCharacter, true);
    }

    /// <summary>
    /// The turn lasts 1/rotateVelocity while Moving and 2/rotateVelocity otherwise, re-read each
    /// frame, so a turn speeds up if a jump starts. With rotateVelocity 10 that is 0.1 s or 0.2 s.
    /// </summary>
    public IEnumerator RotateToFaceDirection(SwipeDirection newDirection)
    {
        lastLookDirection = newDirection;
        rotating = true;

        float rotTimer = 0f;
        float lerpRotateTime = 1f / rotateVelocity;

        Quaternion initRotation = mTrans.rotation;

        Vector3 moveVector = GetMoveVector(newDirection);
        // Overwrites stepFinishPosition as a side effect. Only the direction to it is used to aim
        // the rotation.
        stepFinishPosition = mTrans.position + moveVector;

        Vector3 mDirection = stepFinishPosition - mTrans.position;

        while (rotTimer / lerpRotateTime < 1f)
        {
            rotTimer += Time.deltaTime;
            lerpRotateTime = mState == CrossyControllerState.Moving ? 1f / rotateVelocity : 2f / rotateVelocity;
            Quaternion nextRot = Quaternion.Lerp(initRotation, Quaternion.LookRotation(mDirection), rotTimer / lerpRotateTime);
            mTrans.rotation = nextRot;

            // Pitch and roll are zeroed every frame so the character stays upright while it yaws.
            mTrans.eulerAngles = new Vector3(0f, mTrans.eulerAngles.y, 0f);

            yield return null;
        }

        rotating = false;
    }

    /// <summary>
    /// While the player rides a trunk on a water block, the current column follows the trunk's
    /// blockIndex, for example moving from block 3 to 4. A trunk carried past x -1.5 or 9.5 loses
    /// the game with OUTOFRIVER, unless the player is already dead or the game has finished.
    /// </summary>
    private void Update()
    {
        if (currentTrunk != null && currentBlockInfo.type == TerrainBlockType.WATER)
        {
            int xTrunk = currentTrunk.blockIndex;
            if(xTrunk != currentBlockInfo.x && CrossyUtilities.InsideLimits(xTrunk))
            {
                currentBlockInfo = CrossyUtilities.GetBlock(xTrunk, currentBlockInfo.z);
            }

            if (currentTrunk.transform.position.x < -1.5f || currentTrunk.transform.position.x > 9.5f)
            {
                if (mState != CrossyControllerState.Dead && GameController.instance.gState != GameController.GameState.Finished)
                    GameController.instance.OnLost(DieType.OUTOFRIVER);
            }
        }
    }

    /// <summary>
    /// Squashes to (1.2, 0.75, 1.2) over 0.15 s when the pointer goes down, and only while the
    /// state is None.
    /// </summary>
    public void ScaleBeforeJump()
    {
        if (GameController.instance.gState == GameController.GameState.WaitingToStart)
            return;

        if (mState == CrossyControllerState.None)
        {
            mTrans.DOScale(new Vector3(1.2f, .75f, 1.2f), 0.15f);
        }
    }

    /// <summary>
    /// MoveCharacter calls this before it sets Moving, so the squash from ScaleBeforeJump always
    /// eases back to one over 0.2 s as a jump starts.
    /// </summary>
    public void ResetScale()
    {
        if (mState != CrossyControllerState.Moving)
            mTrans.DOScale(Vector3.one, 0.2f);
    }

    public void MoveCharacterRoutine(SwipeDirection direction)
    {
        StartCoroutine("MoveCharacter", direction);
    }

    /// <summary>
    /// Up adds 1 to z and Down subtracts 1; Right adds 1 to x and Left subtracts 1. None leaves
    /// both unchanged.
    /// </summary>
    public void UpdateNextPos(SwipeDirection direction, ref int posZ, ref int posX)
    {
        if (direction == SwipeDirection.Down)
            posZ = posZ - 1;
        else if (direction == SwipeDirection.Up)
            posZ = posZ + 1;
        else if (direction == SwipeDirection.Right)
            posX = posX + 1;
        else if (direction == SwipeDirection.Left)
            posX = posX - 1;
    }

    public virtual void OnChangedCurrentBlock(int trunkID, int trunkBlockID)
    {

    }

    public IEnumerator MoveCharacter(SwipeDirection direction)
    {
        ResetScale();
        BlockInfo nextBlock = CrossyUtilities.GetNextBlockInDirection(direction, currentBlockInfo);

        // In the tutorial a backward move is dropped before the state changes, so the player stays
        // in None.
        if (HistoryManager.instance.tutorial && nextBlock != null && nextBlock.z < currentBlockInfo.z)
        {
            yield break;
        }

        mState = CrossyControllerState.Moving;

        // A null block means the move leaves the grid and counts as a failed try. A blocked block
        // can still be entered if the active power allows it.
        if (nextBlock != null && (nextBlock.isFree || (SpecialHabilitiesManager.instance.GetPower(this)).CanJumpToBlock()))
        {
            beforeBlockInfo = currentBlockInfo;
            currentBlockInfo = nextBlock;
            // The trunk is cleared so that MoveRoutine picks a new one. beforeTrunk's blockIndex
            // is its reference column.
            beforeTrunk = currentTrunk;
            currentTrunk = null;
            movingDirection = direction;
            jumpTries = 0;

            yield return StartCoroutine("MoveRoutine");
        }
        else
        {
            jumpTries++;

            // Outside the tutorial, the third failure in a row into an obstacle shows a hint.
            // Tries 1 and 2 show nothing. For Up, the hint is a right swipe when the right
            // neighbour exists and is not an obstacle, otherwise a left swipe; other directions
            // show a touch.
            if(!HistoryManager.instance.tutorial && nextBlock != null && nextBlock.mBlock != null && nextBlock.mBlock.hasObstacle && jumpTries > 2)
            {
                if (direction == SwipeDirection.Up)
                {
                    BlockInfo bInfo = CrossyUtilities.GetNextBlockInDirection(CrossyDirectionController.SwipeDirection.Right, currentBlockInfo);

                    if (bInfo == null)
                        TutorialHand.instance.SetHand(TutorialHand.handState.SWIPE_LEFT, HandPosition.CENTER);
                    else if (bInfo.type == TerrainBlockType.OBSTACLE)
                        TutorialHand.instance.SetHand(TutorialHand.handState.SWIPE_LEFT, HandPosition.CENTER);
                    else
                        TutorialHand.instance.SetHand(TutorialHand.handState.SWIPE_RIGHT, HandPosition.CENTER);
                }
                else
                    TutorialHand.instance.SetHand(TutorialHand.handState.TOUCH, HandPosition.CENTER);
            }
        }
       
        // Only a state still Moving goes back to None, so Dead, Falling or Shock set during the
        // jump stands.
        if (mState == CrossyControllerState.Moving)
        {
            mState = CrossyControllerState.None;
        }
	}

    /// <summary>
    /// Rides the catapult: the player is parented to its skinRoot at zero local pose, with swipes
    /// and shadows off.
    /// </summary>
    public void OnUseCatapult(CatapultController catapult)
    {
        MarketController.instance.EnableShadows(currentCharacter, false);

        canswipe = false;
        transform.parent = catapult.skinRoot;
        transform.localEulerAngles = Vector3.zero;
        transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// The collider is off and the state is Moving while the player, hidden 5 units below the
    /// target, waits 1.5 s. The local player also moves the camera during that time. It is then
    /// parented into the CatapultFinal animation until that finishes, and the spawned item is
    /// recycled.
    /// </summary>
    public IEnumerator OnCatapultDrop(BlockInfo targetBlock)
    {
        transform.localEulerAngles = Vector3.zero;
        GetComponent<Collider>().enabled = false;
        mState = CrossyControllerState.Moving;
        currentBlockInfo = targetBlock;
        transform.position = targetBlock.playerPosition - Vector3.up * 5f;

        if(PlayersManager.instance.player == this)
        {
            yield return StartCoroutine(CameraMovement.instance.MoveToFocus(targetBlock.z - 3, 1.5f, 0f));
        }
        else
        {
            yield return new WaitForSeconds(1.5f);
        }

        MarketController.instance.EnableShadows(currentCharacter, true);

        Transform finalAnimParent = PoolManager.Spawn("CatapultFinal", targetBlock.playerPosition).trans;

        transform.SetParent(finalAnimParent.GetChild(0));
        transform.localPosition = Vector3.zero;

        Animation anim = finalAnimParent.GetComponent<Animation>();
        anim.Play();

        while (anim.isPlaying)
        {
            yield return null;
        }

        transform.parent = null;
        finalAnimParent.GetComponent<PoolItem>().Recycle();
        GetComponent<Collider>().enabled = true;
        catapultFiring = false;

        // Only the local player gets None and swipes back. Both its own swipeState and the
        // direction controller's are cleared so that the next gesture starts fresh.
        if(PlayersManager.instance.player == this)
        {
            mState = CrossyControllerState.None;
            canswipe = true;
            swipeState = CrossyDirectionController.SwipeState.none;
            CrossyDirectionController.instance.swipeState = CrossyDirectionController.SwipeState.none;
        }
    }

    public IEnumerator UpdateForward()
    {
        while (true)
        {
            // RoundToInt(z - 5): z 5 gives 0, and z 10.4 gives 5.
            forwardDistance = Mathf.RoundToInt(transform.position.z - 5f);

            if(forwardDistance > maxForwardDistance)
            {
                maxForwardDistance = forwardDistance;
                ScoreManager.instance.UpdateUI();
                HistoryManager.instance.OnUpdateDistance();
                // Passes the local player's maximum distance, not this controller's.
                SkinChallengesController.instance.OnUpdatedQuestData(PlayersManager.instance.player.maxForwardDistance);

                // A maximum of 1 marks the first forward step. Powers start there, except in
                // online challenges, and the start hint is cancelled and hidden.
                if (maxForwardDistance == 1)
                {
					if (VariablesGenerales.gameType != GameType.OnlineChallenge) 
					{
						SpecialHabilitiesManager.instance.OnStartPlaying ();
					}

                    GameController.instance.CancelInvoke("ShowTutorialHandOnStart");
                    TutorialHand.instance.SetHand(TutorialHand.handState.HIDDEN, HandPosition.CENTER);
                }
            }

            yield return null;
        }
    }

    #region Gizmos Methods
    private void OnDrawGizmos()
    {
        if(beforeTrunk != null)
        {
            Gizmos.color = Color.white;
            Gizmos.DrawSphere(beforeTrunk.transform.position, 0.5f);
        }

        if (currentTrunk != null)
        {
            Gizmos.color = Color.white;
            Gizmos.DrawSphere(currentTrunk.transform.position, 0.5f);
        }

        if (beforeBlockInfo != null)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawCube(beforeBlockInfo.playerPosition, Vector3.one * 0.35f);
        }
    }
    #endregion

    public IEnumerator MoveRoutine()
    {
        AudioManager.instance.PlayClip("Characters", jumpSoundName);
        Transform target = null;
        TutorialHand.instance.SetHand(TutorialHand.handState.HIDDEN, HandPosition.CENTER);

        int trunkID = 0;

        // A trunk is looked up only on water rows when the player is neither flying nor invisible.
        // The reference column is beforeTrunk's blockIndex if there was one, else the block's x.
        // With no trunk, target stays null.
        if (currentBlockInfo.row.type == TerrainRowType.WATER && flying == false && isInvisible == false)
        {
            if (((TrunksRow)currentBlockInfo.row).controller.IsTrunkAvailable(transform.position.x, beforeTrunk != null ? beforeTrunk.blockIndex : currentBlockInfo.x, this))
            {
                PlatformBlockBehaviour t = ((TrunksRow)currentBlockInfo.row).controller.GetTrunkByPosition(transform.position.x, beforeTrunk != null ? beforeTrunk.blockIndex : currentBlockInfo.x, this);
                trunkID = ((TrunksRow)currentBlockInfo.row).controller.GetTrunkIDByPosition(transform.position.x, beforeTrunk != null ? beforeTrunk.blockIndex : currentBlockInfo.x, this);
                currentTrunk = t;
                target = currentTrunk.transform;

                // The platform id is read from the PlatformBehaviour two parents above the trunk.
                if(VariablesGenerales.gameType == GameType.OnlineChallenge)
                {
                    OnlineManager.instance.SendPlatformJumpBySocket(currentTrunk, currentTrunk.transform.parent.parent.GetComponent<PlatformBehaviour>().id);
                }
            }
        }
        else
        {
			// Position is sent whenever no trunk lookup happened: on a non-water row or while
			// flying or invisible.
			if (VariablesGenerales.gameType == GameType.OnlineChallenge) 
			{
				OnlineManager.instance.SendPositionBySocket ();
			}
        }

        (SpecialHabilitiesManager.instance.GetPower(this)).OnJumpToBlock(currentBlockInfo);
        moveToRoutine = MoveTo(mTrans.position, currentBlockInfo.pos, target);
        yield return StartCoroutine(moveToRoutine);

        yield break;
    }

    /// <summary>
    /// Only starts the walk animation, when the skin has one and is not flying, then waits one
    /// frame.
    /// </summary>
    public virtual IEnumerator MoveTo(Vector3 startPos, Vector3 endPos, Transform target = null)
    {
        if(hasAnimation && !flying)
            (SpecialHabilitiesManager.instance.GetPower(this)).PlayWalkAnimation();
        yield return null;
    }

    public IEnumerator FallHole()
    {
        return FallHole(DieType.FALLHOLE);
    }

    // A blast under the player (Block.OnBreakBlock) starts the fall with its own cause.
    public IEnumerator FallHole(DieType cause)
    {
        // Falling blocks further input. The OnFallHole hook runs once with the cause before the
        // drop.
        mState = CrossyControllerState.Falling;
        AudioManager.instance.PlayClip("Characters", "Fall");

        float timer = 0.4f;
        OnFallHole(cause);

        // Drops 15 units per second for 0.4 s, about 6 units, then unparents.
        while (timer > 0f)
        {
            timer -= Time.deltaTime;

            Vector3 fallPosition = transform.position + Vector3.down * Time.deltaTime * 15f;
            mTrans.position = fallPosition;

            yield return null;
        }

        transform.parent = null;
    }

    public IEnumerator FallWater()
    {
        // The splash is skipped in the FUTURISTIC world. Setting sharedMaterial changes the
        // texture for every renderer that uses that material.
        if(TerrainGenerator.instance.currentWorld.world != WorldType.FUTURISTIC)
        {
            PoolItem eff = PoolManager.Spawn("waterEffect", transform.position + Vector3.up * 1f);
            eff.trans.GetChild(0).GetComponent<ParticleSystemRenderer>().sharedMaterial.mainTexture = TerrainGenerator.instance.currentWorld.riverMaterial.mainTexture;
            eff.trans.GetChild(0).GetChild(0).GetComponent<ParticleSystemRenderer>().sharedMaterial.mainTexture = TerrainGenerator.instance.currentWorld.riverMaterial.mainTexture;
        }

        AudioManager.instance.PlayClip("Characters", ((WaterRowData)TerrainGenerator.instance.currentWorld.GetRowOfType(TerrainRowType.WATER)).fallRiverClipName);

        // Same 0.4 s drop as FallHole, but the state is not changed here; OnFallWater sets Dead.
        float timer = 0.4f;

        while (timer > 0f)
        {
            timer -= Time.deltaTime;

            Vector3 fallPosition = transform.position + Vector3.down * Time.deltaTime * 15f;
            mTrans.position = fallPosition;

            yield return null;
        }

        transform.parent = null;
    }
    public virtual void OnFallWater()
    {
        mTrans.parent = null;
        mState = CrossyControllerState.Dead;
    }

    void OnTriggerEnter(Collider col)
    {
        // Forwards to the virtual OnTriggerEntered, which does nothing here.
        OnTriggerEntered(col);
	}

    public virtual void OnTriggerEntered(Collider col)
    {
	}

    public virtual void OnCrunchWagon()
    { }

    public virtual void OnFallHole(DieType cause)
    { }
}
