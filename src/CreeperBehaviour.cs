/*
 * Drives one pooled creeper enemy on the block grid: Initialize resets it on a block and starts
 * two MEC loops. One loop picks steps toward the player or to a random free side; the other checks
 * the fuse, the player's distance and any trunk being ridden, every frame. A step goes
 * MoveCharacter → MoveRoutine → MoveTo, and block ownership (mBlock.creeper) moves before the
 * animation plays. Whether the creeper explodes, is crushed by AplastarCreeper or drifts off on a
 * trunk, it ends in RemoveCreeper, which kills its routines, unregisters it from CreeperManager
 * and returns it to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MEC;
using UnityEngine.SocialPlatforms;
using System;
using GooglePlayGames;

/// <summary>
/// NONE is the value CreeperManager holds before any creeper has exploded; Explode records one of
/// the other reasons there.
/// </summary>
public enum CREEPER_EXPLODE_REASON
{
	NEAR_PLAYER = 0,
	COLLISION,
	CHARACTER_ATTACK,
	CREEPER_ATTACK,
	NONE
}

public class CreeperBehaviour : CrossyBehaviour {

	/// <summary>
	/// Moving is set only while a step is under way. The fuse check in CreeperLife and the random
	/// fallback in the behaviour loop both wait for None, and Dead turns Explode into a no-op.
	/// </summary>
	public enum CreeperState {None = 0, Moving, Dead, Other};

	public AnimationCurve jumpCurve;
	public bool isHuge;
	public bool scared;
	public Material creeperWhiteMaterial;
	public CreeperState cState = CreeperState.None;
	public Color startAlpha;
	public Color finishAlpha;
	/// <summary>
	/// Time.time at which PrepareForExplode lit the fuse; CreeperLife explodes the creeper once
	/// more than 2 seconds have passed.
	/// </summary>
	public float explodeStartTime;
	public bool _exploding;
	/// <summary>
	/// Pause before each decision in CreeperBehaviourRoutine. Moves rewrite it: 0.75–1.25 s after a
	/// step starts, 0.25 s when the next block is refused, and 0.1 s when trapped or when no trunk
	/// is reachable.
	/// </summary>
	private float thinkTime = 0f;
	public float creeperExplodeDistance = 3.00f;
	public SkinnedMeshRenderer mesh;
	public bool aplastado = false;
	public LookAtCharacter creeperHeadController;
	public CrossyDirectionController.SwipeDirection wishDirection = CrossyDirectionController.SwipeDirection.None;	// The wish direction of the character
	public CrossyDirectionController.SwipeDirection lastDirection = CrossyDirectionController.SwipeDirection.None;	// The last direction of the character
	/// <summary>
	/// Both loops wait this long after Initialize, so a fresh creeper neither moves nor lights its
	/// fuse for 1.25 s.
	/// </summary>
	private float initDelay = 1.25f;
	public Transform target;
	/// <summary>
	/// These are MEC handles, and StopAllCoroutines does not reach MEC routines, so StopMyRoutines
	/// must kill each one by handle.
	/// </summary>
	CoroutineHandle behaviourRoutine, lifeRoutine, moveRoutine, moveToRoutine, crunchRoutine, explodeRoutine, rotateRoutine;

	public bool exploding{
		get{
			return _exploding;
		}
		set{
			_exploding = value;
		}
	}

	/// <summary>
	/// Runs on every spawn from the pool, so each per-life value is reset here. Tweens from a
	/// previous life are killed, the scale a crush flattened is undone, the flags are cleared and
	/// the collider is re-enabled.
	/// </summary>
	public void Initialize(BlockInfo targetCube){
		this.transform.DOKill();
		mesh.materials [1].DOKill();
		mTrans = this.transform;
		mesh.materials [1].color = startAlpha;
		mesh.materials [1].color = new Color (0, 0, 0, 0);
		GetComponent<CreeperTerrain> ().UpdateMesh ();
		target = PlayersManager.instance.player.transform;
		currentBlockInfo = targetCube;
		transform.position = currentBlockInfo.playerPosition;
		if (!isHuge) {
			transform.localScale = Vector3.one;
		} else {
			transform.localScale = Vector3.one * 2;
		}
		aplastado = exploding = scared = false;
		creeperHeadController.canLook = true;
		this.GetComponent<Collider> ().enabled = true;
		cState = CreeperState.None;
		wishDirection = CrossyDirectionController.SwipeDirection.None;
		lastDirection = CrossyDirectionController.SwipeDirection.None;
		_groundState = CrossyControllerGroundState.None;
		// The loops start only after the state above is set, because both read target,
		// currentBlockInfo and the flags.
		behaviourRoutine = Timing.RunCoroutine (CreeperBehaviourRoutine ());
		lifeRoutine = Timing.RunCoroutine (CreeperLife ());
	}

	/// <summary>
	/// Runs while exploding is true and flashes the flash material in and out every 0.5 seconds.
	/// </summary>
	public IEnumerator<float> ExplodingMaterial(){
		mesh.materials [1].color = startAlpha;
		while (exploding) {
			// Each tween goes to finishAlpha and back in 0.25 s each way, which makes 0.5 s per
			// cycle and matches the wait, so the flashes do not overlap.
			mesh.materials [1].DOColor (finishAlpha, 0.25f).SetLoops (2, LoopType.Yoyo);
			yield return Timing.WaitForSeconds (0.5f);
		}
	}

	public void MoveCharacterRoutine(CrossyDirectionController.SwipeDirection direction){
		moveRoutine = Timing.RunCoroutine (MoveCharacter (direction));
	}

	/// <summary>
	/// Decision loop: every thinkTime seconds it steers toward target and, if still idle, tries a
	/// random free side. It never ends by itself and stops only through StopMyRoutines.
	/// </summary>
	public IEnumerator<float> CreeperBehaviourRoutine(){
		yield return Timing.WaitForSeconds (initDelay);
		thinkTime = UnityEngine.Random.Range (0.1f, 0.8f);
		while(true){
			yield return Timing.WaitForSeconds (thinkTime);
			Vector3 targetDir = target.position - this.transform.position;
			// Waits frame by frame while the player is within 1.25 units, so the creeper holds
			// still when it is right next to the player.
			while (targetDir.magnitude <= 1.25f) {
				targetDir = target.position - this.transform.position;
				yield return Timing.WaitForOneFrame;
			}
			bool foundWay = false;
			// X takes priority over z: for targetDir (2, 0, -3) the wish is Right, and Down or Up
			// is chosen only when x is exactly zero. If both x and z are zero, wishDirection keeps
			// its previous value.
			if (targetDir.x > 0) {
				wishDirection = CrossyDirectionController.SwipeDirection.Right;
			} else if (targetDir.x < 0) {
				wishDirection = CrossyDirectionController.SwipeDirection.Left;
			} else if (targetDir.z < 0) {
				wishDirection = CrossyDirectionController.SwipeDirection.Down;
			} else if (targetDir.z > 0) {
				wishDirection = CrossyDirectionController.SwipeDirection.Up;
			}

			// The wished step is tried only if a block exists that way and it is not an obstacle;
			// MoveCharacter then applies its own finer checks.
			if (CrossyUtilities.IsBlockAvailable (wishDirection, currentBlockInfo) && CrossyUtilities.GetNextBlockInDirection (wishDirection, currentBlockInfo).type != TerrainBlockType.OBSTACLE) {
				MoveCharacterRoutine (wishDirection);
			}

			// Fallback when the creeper is not moving: the three other sides are tested the same
			// way, and one free side is picked at random.
			if (cState == CreeperState.None) {
				List<CrossyDirectionController.SwipeDirection> freeDirections = new List<CrossyDirectionController.SwipeDirection> ();
				List<CrossyDirectionController.SwipeDirection> allDirections = new List<CrossyDirectionController.SwipeDirection> ();
				allDirections.Add (CrossyDirectionController.SwipeDirection.Up);
				allDirections.Add (CrossyDirectionController.SwipeDirection.Right);
				allDirections.Add (CrossyDirectionController.SwipeDirection.Left);
				allDirections.Add (CrossyDirectionController.SwipeDirection.Down);
				allDirections.Remove (wishDirection);
				foreach (CrossyDirectionController.SwipeDirection candidate in allDirections) {
					if (CrossyUtilities.IsBlockAvailable (candidate, currentBlockInfo) && CrossyUtilities.GetNextBlockInDirection (candidate, currentBlockInfo).type != TerrainBlockType.OBSTACLE) {
						freeDirections.Add (candidate);
					}
				}
				if (freeDirections.Count > 0) {
					CrossyDirectionController.SwipeDirection randomDirection = freeDirections [UnityEngine.Random.Range (0, freeDirections.Count)];
					MoveCharacterRoutine (randomDirection);
				} else {
					// With no other side free, the loop retries every 0.1 s, and on plain terrain
					// it also lights the fuse. The wished side is not part of this test and may
					// still be open.
					thinkTime = 0.1f;
					if (!exploding && freeDirections.Count == 0 && currentBlockInfo.type == TerrainBlockType.TERRAIN) {
						PrepareForExplode ();
					}
				}
			}
		}
	}

	/// <summary>
	/// Lights the fuse by setting exploding, starting the flashing and the sound, and stamping
	/// explodeStartTime. The blast itself comes from CreeperLife's 2-second check.
	/// </summary>
	public void PrepareForExplode(){
		exploding = true;
		explodeRoutine = Timing.RunCoroutine (ExplodingMaterial ());
		AudioManager.instance.PlayClipAtPoint ("Characters", "CreeperMecha", transform.position, 1, 2f, 4);
		explodeStartTime = Time.time;
	}

	public IEnumerator<float> CreeperLife(){
		yield return Timing.WaitForSeconds (initDelay);
		while(true){
			// Fuse logic runs only while the player is not flying, invisible or in placaje.
			// Otherwise a fuse neither starts nor fires, though one that is already lit keeps
			// flashing.
			if (!PlayersManager.instance.player.flying && !PlayersManager.instance.player.isInvisible && !PlayersManager.instance.player.isPlacaje) {
				if (!exploding && Vector3.Distance(PlayersManager.instance.player.transform.position, mTrans.position) < creeperExplodeDistance) {
					PrepareForExplode ();
				}

				// The blast waits for the creeper to be idle: a fuse lit at 10.0 s fires on the
				// first frame after 12.0 s in which cState is None.
				if (exploding && cState == CreeperState.None && Time.time - explodeStartTime > 2 ) {
					Explode (CREEPER_EXPLODE_REASON.NEAR_PLAYER);
				}
			}
			// While the creeper rides a trunk on water, its grid cell follows the trunk's
			// blockIndex, so block ownership stays with the cell under it.
			if (currentTrunk != null && currentBlockInfo.type == TerrainBlockType.WATER) {
				int blockX = currentTrunk.blockIndex;
				if (blockX != currentBlockInfo.x) {
					if (CrossyUtilities.InsideLimits (blockX)) {
						beforeBlockInfo = currentBlockInfo;
						currentBlockInfo = CrossyUtilities.GetBlock (blockX, currentBlockInfo.z);
						beforeBlockInfo.mBlock.creeper = null;
						currentBlockInfo.mBlock.creeper = this;
					}
				}
				// A trunk carried past x -1.5 or 9.5 takes the creeper with it, and the creeper is
				// removed without exploding.
				if (currentTrunk.transform.position.x < -1.5f || currentTrunk.transform.position.x > 9.5f) {
					if (cState != CreeperState.Dead) {
						RemoveCreeper ();
					}
				}
			}
			yield return Timing.WaitForOneFrame;
		}
	}

	public void StopMyRoutines(){
		Timing.KillCoroutines (behaviourRoutine);
		Timing.KillCoroutines (moveRoutine);
		Timing.KillCoroutines (lifeRoutine);
		Timing.KillCoroutines (moveToRoutine);
		Timing.KillCoroutines (crunchRoutine);
		Timing.KillCoroutines (explodeRoutine);
		Timing.KillCoroutines (rotateRoutine);
	}

	/// <summary>
	/// Common exit for every ending. It clears block ownership only if the block still points at
	/// this creeper, stops both kinds of coroutine, detaches from any trunk parent, and hands the
	/// object back to CreeperManager and the pool. Initialize must run before the object is used
	/// again.
	/// </summary>
	public void RemoveCreeper(){
		if (currentBlockInfo.mBlock != null && currentBlockInfo.mBlock.creeper == this) {
			currentBlockInfo.mBlock.creeper = null;
		}
		StopMyRoutines ();
		StopAllCoroutines ();
		transform.parent = null; 
		GetComponent<Collider> ().enabled = false;
		currentTrunk = null;
		CreeperManager.instance.OnRemoveCreeper (this);
		GetComponent<PoolItem> ().Recycle ();
	}

	/// <summary>
	/// The Dead guard turns a second call, such as two triggers in one frame, into a no-op, so
	/// achievements, defeats and the block break happen only once.
	/// </summary>
	public void Explode(CREEPER_EXPLODE_REASON reason){
		if (cState == CreeperState.Dead)
			return;
		ReportCreeperExplode ();
		AudioManager.instance.PlayClipAtPoint ("Characters", "CreeperExplode", transform.position, 1, 2f, 4);
		cState = CreeperState.Dead;
		CameraMovement.instance.Shake ();
		CreeperManager.instance.lastExplodedCreeperReason = reason;
		// Huge creepers break a larger area (BREAK_SIZE.CREEPER) than normal ones (ONE).
		currentBlockInfo.mBlock.BreakBlock (true, BREAK_TYPE.CREEPER, isHuge ? BREAK_SIZE.CREEPER : BREAK_SIZE.ONE, BREAK_FORCE.ALL_AND_HOLES, 1.5f, true);
		// Only player-caused blasts count as defeats; vehicle hits and enemy shots do not.
		if(reason == CREEPER_EXPLODE_REASON.NEAR_PLAYER || reason == CREEPER_EXPLODE_REASON.CHARACTER_ATTACK){
			HistoryManager.instance.OnNewCreeperDefeated ();
		}
		RemoveCreeper ();
	}

	/// <summary>
	/// Adds one step to each of three Play Games achievements. Nothing is sent when the local user
	/// is not signed in, and the callbacks ignore the result.
	/// </summary>
	public void ReportCreeperExplode(){
		if (!Social.localUser.authenticated)
			return;
		PlayGamesPlatform.Instance.IncrementAchievement ("YOUR_ACHIEVEMENT_ID_1", 1, (success) => {
		});
		PlayGamesPlatform.Instance.IncrementAchievement ("YOUR_ACHIEVEMENT_ID_2", 1, (success) => {
		});
		PlayGamesPlatform.Instance.IncrementAchievement ("YOUR_ACHIEVEMENT_ID_3", 1, (success) => {
		});
	}

	public void FaceNewDirection(CrossyDirectionController.SwipeDirection newDirection){
		rotateRoutine = Timing.RunCoroutine (RotateToFaceDirection (newDirection));
	}

	public IEnumerator<float> RotateToFaceDirection(CrossyDirectionController.SwipeDirection newDirection){
		float rotTimer = 0;
		float lerpRotateTime = 1 / rotateVelocity;
		Quaternion initRotation = mTrans.rotation;
		lastLookDirection = newDirection;
		rotating = true;
		Vector3 moveVector = GetMoveVector (newDirection);
		// stepFinishPosition is set one step ahead here, and its offset from the current position
		// is the facing target.
		stepFinishPosition = mTrans.position + moveVector;
		Vector3 mDirection = stepFinishPosition - mTrans.position;
		while ((rotTimer / lerpRotateTime) < 1) {
			rotTimer += Time.deltaTime;
			// The duration is re-read each frame: with rotateVelocity 10, the turn takes 0.1 s
			// while moving and 0.2 s otherwise.
			lerpRotateTime = cState == CreeperState.Moving ? 1f / rotateVelocity : 2f / rotateVelocity;
			Quaternion nextRot = Quaternion.Lerp (initRotation, Quaternion.LookRotation (mDirection), rotTimer / lerpRotateTime);
			mTrans.rotation = nextRot;
			// Keeps only the yaw, so the model stays upright during the lerp.
			mTrans.eulerAngles = new Vector3 (0, mTrans.eulerAngles.y, 0);
			yield return Timing.WaitForOneFrame;
		}
		rotating = false;
	}

	/// <summary>
	/// One grid step. State changes only after every check passes, so a refused step leaves
	/// position, block and trunk untouched and only shortens thinkTime.
	/// </summary>
	public IEnumerator<float> MoveCharacter(CrossyDirectionController.SwipeDirection direction){
		BlockInfo nextBlock = CrossyUtilities.GetNextBlockInDirection (direction, currentBlockInfo); 
		// The step needs a block that exists, is free, has an mBlock that is not a hole, and is
		// not the block the player stands on.
		if (nextBlock != null && nextBlock.isFree && nextBlock.mBlock != null && !nextBlock.mBlock.isHole && PlayersManager.instance.player.currentBlockInfo != nextBlock) {
			movingDirection = direction;
			if (nextBlock.type == TerrainBlockType.WATER) {
				// For water, currentBlockInfo and beforeTrunk take their post-move values only for
				// the IsTrunkAvailable query and are restored before anything else reads them.
				BlockInfo tempBlock = currentBlockInfo;
				currentBlockInfo = nextBlock;
				PlatformBlockBehaviour tempBeforeTrunk = beforeTrunk;
				beforeTrunk = currentTrunk;
				float tempX = transform.position.x;
				int trunkID = beforeTrunk != null ? beforeTrunk.blockIndex : nextBlock.x;
				bool isAvailable = ((TrunksRow)(nextBlock.row)).controller.IsTrunkAvailable (tempX, trunkID, this);
				currentBlockInfo = tempBlock;
				beforeTrunk = tempBeforeTrunk;
				if (!isAvailable) {
					thinkTime = 0.1f;
					yield break;
				}
			}
			FaceNewDirection (direction);
			thinkTime = UnityEngine.Random.Range (0.75f, 1.25f);
			cState = CreeperState.Moving;
			// Ownership moves to the new block before the animation starts, so the cell counts as
			// taken while the creeper is still on its way.
			beforeBlockInfo = currentBlockInfo;
			currentBlockInfo = nextBlock;
			beforeTrunk = currentTrunk;
			currentTrunk = null;
			if (beforeBlockInfo.mBlock != null) {
				beforeBlockInfo.mBlock.creeper = null;
			}
			if (currentBlockInfo.mBlock != null) {
				currentBlockInfo.mBlock.creeper = this;
			}
			yield return Timing.WaitUntilDone (Timing.RunCoroutine (MoveRoutine ()));
		} else {
			thinkTime = 0.25f;
			yield return Timing.WaitForOneFrame;
		}
		// Only Moving is reverted to None; if the creeper died mid-step, Dead is kept.
		if (cState == CreeperState.Moving) {
			cState = CreeperState.None;
		}
	}

	/// <summary>
	/// On a water row, the landing trunk is looked up from the current x and from the trunk being
	/// left (or the target cell's x if none). Its transform becomes MoveTo's target, so the step
	/// follows the drifting trunk.
	/// </summary>
	public IEnumerator<float> MoveRoutine(){	
		Transform trunkTarget = null;
		int trunkID = 0;
		if (currentBlockInfo.row.type == TerrainRowType.WATER) {
			float xPos = transform.position.x;
			int blockX = beforeTrunk != null ? beforeTrunk.blockIndex : currentBlockInfo.x;
			if (((TrunksRow)(currentBlockInfo.row)).controller.IsTrunkAvailable (xPos, blockX, this)) {
				PlatformBlockBehaviour referenceTrunk = ((TrunksRow)(currentBlockInfo.row)).controller.GetTrunkByPosition (xPos, blockX, this);
				trunkID = ((TrunksRow)(currentBlockInfo.row)).controller.GetTrunkIDByPosition (xPos, blockX, this);
				currentTrunk = referenceTrunk;
				trunkTarget = currentTrunk.transform;
			} 
		}
		transform.GetChild (0).GetComponent<Animation> ().Play ("Andar");
		moveToRoutine = Timing.RunCoroutine (MoveTo (mTrans.position, currentBlockInfo.pos, trunkTarget));
		yield return Timing.WaitUntilDone (moveToRoutine);
		transform.GetChild (0).GetComponent<Animation> ().Play ("Idle");
	}

	public IEnumerator<float> MoveTo(Vector3 startPosition, Vector3 endPosition, Transform target = null){
		// Unparented so that a moving trunk does not shift the world-space lerp.
		mTrans.parent = null;
		Vector3 lerpPosition = Vector3.zero;
		float currentBaseHeight = baseHeight; 
		Vector3 initPosition = mTrans.position;
		float timer = 0; 
		// A default step lasts 1/moveVelocity; onto a platform it scales with distance, so
		// moveVelocity 4 over a distance of 2 gives 0.5 s.
		float lerpTime = (1f / moveVelocity);

		if (target != null) {
			if (target.GetComponent<PlatformBlockBehaviour> ()) {
				currentBaseHeight = target.transform.position.y + target.GetComponent<PlatformBlockBehaviour> ().baseHeight; 
				float tempDis = Vector3.Distance (startPosition, endPosition);
				lerpTime = tempDis / moveVelocity;  
			} else {
				currentBaseHeight = 0.25f;
			}
		} 

		while ((timer / lerpTime) < 1) {
			timer += Time.deltaTime; 
			// With a target, the end point is re-read every frame so the creeper follows it.
			endPosition = target != null ? target.transform.position : endPosition;
			lerpPosition = Vector3.Lerp (initPosition, endPosition, timer / lerpTime);
			// The jump arc applies only when landing on a target while moving Up or Down; sideways
			// moves along a trunk stay flat.
			float height = (target != null && movingDirection != CrossyDirectionController.SwipeDirection.Left && movingDirection != CrossyDirectionController.SwipeDirection.Right) ? jumpCurve.Evaluate (timer / lerpTime) : 0;
			lerpPosition.y = (currentBaseHeight + height);
			mTrans.position = lerpPosition;
			yield return Timing.WaitForOneFrame;
		}

		// After landing, the creeper is parented to the trunk's parent so it rides along, and the
		// platform is told of the landing through OnJump(false).
		if(target != null){
			mTrans.SetParent (target.transform.parent);
			target.transform.parent.parent.GetComponent<PlatformBehaviour> ().OnJump (false);
		}
	}

	/// <summary>
	/// Vehicles explode the creeper as COLLISION and dinosaurs and trains crush it. Shots explode
	/// it and are returned to their pools. The player crushes it while breaking and explodes it
	/// while in placaje.
	/// </summary>
	void OnTriggerEnter (Collider col){
		if (col.tag == "vehicle") {
			Explode (CREEPER_EXPLODE_REASON.COLLISION);
		}
		if (col.tag == "dinosaur" || col.tag == "Train") {
			if (!aplastado)
				AplastarCreeperRoutine ();
		}
		if (col.tag == "kameha" || col.tag == "shoot" || col.tag == "EnemieShoot") {
			if (_currentBlockInfo != null) {
				currentTrunk = null;
			}
			if (col.tag == "shoot") {
				if (col.GetComponent<PoolItem> ()) {
					// A shot whose parent is pooled is recycled through the parent; otherwise the
					// shot is recycled on its own.
					if (col.transform.parent != null && col.transform.parent.GetComponent<PoolItem>()) {
						col.transform.parent.GetComponent<PoolItem> ().Recycle ();
					} else {
						col.GetComponent<PoolItem> ().Recycle ();
					}
				}
			}
			if (col.tag == "EnemieShoot") {
				if (col.GetComponent<PoolItem> ()) {
					col.GetComponent<PoolItem> ().Recycle ();
				}
			}
			Explode (col.tag == "EnemieShoot" ? CREEPER_EXPLODE_REASON.CREEPER_ATTACK : CREEPER_EXPLODE_REASON.CHARACTER_ATTACK);
		}
		if (col.tag == "Player") {
			if (PlayersManager.instance.player.isBreaking) {
				// A crush bypasses Explode, so the defeat is counted here directly.
				HistoryManager.instance.OnNewCreeperDefeated ();
				AplastarCreeperRoutine ();
			}
			if (PlayersManager.instance.player.isPlacaje) {
				Explode (CREEPER_EXPLODE_REASON.CHARACTER_ATTACK);
			}
		}
	}

	/// <summary>
	/// Both Unity and MEC coroutines are stopped first, so the behaviour and life loops can neither
	/// move nor explode the creeper during the crush.
	/// </summary>
	public void AplastarCreeperRoutine(){
		StopAllCoroutines ();
		StopMyRoutines ();
		crunchRoutine = Timing.RunCoroutine (AplastarCreeper ());
	}

	public IEnumerator<float> AplastarCreeper(){
		// The collider is turned off and aplastado is set, so no later trigger starts another
		// ending.
		this.GetComponent<Collider> ().enabled = false;
		aplastado = true;
		float lerpTime = 0.2f;
		float timer = 0;
		creeperHeadController.canLook = false;
		transform.GetChild (0).GetComponent<Animation> ().Play ("Idle");
		transform.GetChild (0).GetComponent<Animation> ().Stop ();
		// Snapped to 0.55 above the block's y before being flattened to a height of 0.02.
		transform.position = new Vector3 (transform.position.x, currentBlockInfo.pos.y + 0.55f, transform.position.z);
		Vector3 scaleFinal = new Vector3 (1.4f, 0.02f, 1.4f);
		if (isHuge)
			scaleFinal = new Vector3 (3.0f, 0.02f, 3.0f);
		AudioManager.instance.PlayClip ("Effects", "crunch");
		// The block and the trunk are released now, 2.2 s before RemoveCreeper runs.
		if (_currentBlockInfo != null) {
			_currentBlockInfo.mBlock.creeper = null;
			currentTrunk = null;
		}
		transform.DOScale (scaleFinal, 0.2f).SetEase (Ease.OutCubic);
		// The wait counts from the start of the 0.2 s squash, so the flattened body stays visible
		// for about 2 s.
		yield return Timing.WaitForSeconds (2.2f);
		RemoveCreeper ();
	}
}
