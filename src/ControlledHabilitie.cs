/*
 * Base class for character powers. It holds the owning CrossyController, the block where a power
 * starts and the block where it ends, plus shared helpers. ExecutePower marks the power as
 * attacking, calls OnStartPower to set both lastTargetBlock and currentPowerBlockInfo to the
 * player's block, and starts the subclass coroutine named "ExecuteKame". Subclasses end with
 * OnFinishedPower, which commits lastTargetBlock as the player's block, and then ResetPower. The
 * helpers break bands of blocks, walk the player step by step through MoveRoutine and MoveToBlock,
 * and choose landing blocks ahead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ControlledHabilitie : MonoBehaviour
{
	public float timeToFullPower;
	public bool canAttack;
	public bool attacking;
	public bool passiveDestroy;
	public CrossyController player;
	public BlockInfo lastTargetBlock;
	public BlockInfo currentPowerBlockInfo;
	public void SetPlayer(CrossyController p)
	{
		// A null player is only logged; it is assigned anyway.
		if (p==null) {
			Debug.Log ("set player null");
		}
		player = p;
	}
	public virtual void OnInitCharacter()
	{
		
	}
	public virtual bool CanJumpToBlock()
	{
		return false;
	}
	public virtual void OnJumpToBlock(BlockInfo block)
	{
	}
	public virtual void OnFalseJumpToBlock(BlockInfo block)
	{

	}
	public virtual void PlayWalkAnimation()
	{
		player.currentCharacter.GetComponent<Animation> ().Play ("andar");
	}
	public virtual void PlayIdleAnimation()
	{
		player.currentCharacter.GetComponent<Animation> ().Play ("idle");
	}
	public virtual void OnStartPower()
	{
		lastTargetBlock = (player.currentBlockInfo);
		currentPowerBlockInfo = (player.currentBlockInfo);
	}
    /// <summary>
    /// Remote entry point: it skips OnStartPower and ExecuteKame, and subclasses start their own
    /// CommonRoutine.
    /// </summary>
    public virtual void ReceiveExecutePower ()
    {
        player.transform.localScale = Vector3.one;
        attacking = true;
    }
    public virtual void ReceiveExecutePower(List<BlockInfo>blocks)
    {
        player.transform.localScale = Vector3.one;
        attacking = true;
    }
    public virtual void ResetPower ()
    {
        // Puts the swipe controller back into its none state.
        CrossyDirectionController.instance.swipeState = (CrossyDirectionController.SwipeState.none);
    }
    public void ExecutePower ()
    {
        player.transform.localScale = Vector3.one;
        attacking = true;
        player.sideArrowActive = false;
        HUDController.instance.ShowSideArrow (false);
        OnStartPower ();
        // Started by name, so every subclass needs a coroutine method called exactly ExecuteKame.
        StartCoroutine ("ExecuteKame");
    }
    public virtual bool CheckCanExecute ()
    {
        return true;
    }
    public virtual void ReceiveFinishPower (BlockInfo finishBlock)
    {

    }
    public virtual void ReceiveFinishPower (List<BlockInfo> blocks)
    {

    }
	public void OnFinishedPower()
    {
        // Whatever block the power chose becomes the player's block, so a moving power must set
        // lastTargetBlock before this call.
        player.currentBlockInfo = (lastTargetBlock);
		attacking = false;
		SpecialHabilitiesManager.instance.OnFinishedPower ();
		// Landing on a catapult block fires it at once. The mBlock check guards block data that
		// has no object.
		if (player.currentBlockInfo.type == TerrainBlockType.CATAPULT&&player.currentBlockInfo.mBlock!=null) {
			player.currentBlockInfo.mBlock.catapult.UseCatapult (player);
		}
	}
	/// <summary>
	/// Collects a band of blocks distance long and 2*range+1 wide in the given direction, then
	/// breaks them in the order collected.
	/// </summary>
	public void ForwardAttack(CrossyDirectionController.SwipeDirection direction,int distance,int range,bool stackBreaks=true)
	{
		List<BlockInfo> affectedBlocks = new List<BlockInfo>();
		int totalDistance = distance;
		if (direction == CrossyDirectionController.SwipeDirection.Down || direction == CrossyDirectionController.SwipeDirection.Up) {
			int incWay = (direction == CrossyDirectionController.SwipeDirection.Down) ? (-1) : 1;
			int z = player.currentBlockInfo.z;

			// Up from z 10 with distance 6 covers rows 10 to 15, including the player's row. Down
			// from z 10 runs from row 10 down to row 5.
			int firstCoord = Mathf.Min (z, (z + totalDistance*incWay));
			int lastCoord = Mathf.Max (z, (z + totalDistance*incWay));

			if (direction == CrossyDirectionController.SwipeDirection.Up) {
				for (int i = firstCoord; i < lastCoord; i++) {
					for (int j = player.currentBlockInfo.x-range; j <= player.currentBlockInfo.x+range; j++) {
						// Columns outside the board are dropped: x 0 with range 1 keeps only
						// columns 0 and 1.
						if (CrossyUtilities.InsideLimits (j)) {
							affectedBlocks.Add (CrossyUtilities.GetBlock (j, i));
						}
					}
				}
			} else 
            {
				for (int i = lastCoord; i > firstCoord; i--) {
					for (int j = player.currentBlockInfo.x-range; j <= player.currentBlockInfo.x+range; j++) {
						if (CrossyUtilities.InsideLimits (j)) {
							affectedBlocks.Add (CrossyUtilities.GetBlock (j, i));
						}
					}
				}
			}

		}
		else if (direction == CrossyDirectionController.SwipeDirection.Left || direction == CrossyDirectionController.SwipeDirection.Right) {
			int incWay = (direction == CrossyDirectionController.SwipeDirection.Left) ? (-1) : 1;
			int x = player.currentBlockInfo.x;
			// Right from x 3 covers columns 3 to 8. Left from x 3 counts down from 3 to -3, seven
			// columns, and InsideLimits drops the negative ones.
			int firstCoord = Mathf.Min (x, (x + totalDistance*incWay));
			int lastCoord = Mathf.Max (x, (x + totalDistance*incWay));

			if (direction == CrossyDirectionController.SwipeDirection.Right) {
				for (int i = firstCoord; i < lastCoord; i++) {
					for (int j = player.currentBlockInfo.z-range; j <= player.currentBlockInfo.z+range; j++) {
						if (CrossyUtilities.InsideLimits (i)) {
							affectedBlocks.Add (CrossyUtilities.GetBlock (i, j));
						}
					}
				}
			} else if (direction == CrossyDirectionController.SwipeDirection.Left)
            {
				for (int i = lastCoord; i >=firstCoord; i--) {
					for (int j = player.currentBlockInfo.z-range; j <= player.currentBlockInfo.z+range; j++) {
						if (CrossyUtilities.InsideLimits (i)) {
							affectedBlocks.Add (CrossyUtilities.GetBlock (i, j));
						}
					}
				}
			}
		}
		// With stackBreaks false, the first obstacle or creeper halts the attack. At range 0 it
		// stops right after that block. With a wider band, the rest of the same line (same z
		// vertically, same x sideways) is still broken, and it stops when the next entry starts a
		// new line or the list ends.
		bool stoppedByWall = false, wallInLine = false;
		foreach (BlockInfo item in affectedBlocks) {
            if (item.mBlock != null)
            {
                if (!stackBreaks)
                {
                    if (item.mBlock.hasObstacle || item.mBlock.creeper != null || wallInLine)
                    {

                        if (range == 0)
                            stoppedByWall = true;
                        else
                        {
                            wallInLine = true;
                            int index = affectedBlocks.IndexOf(item);
                            if (index < affectedBlocks.Count - 1)
                            {
                                if (direction == CrossyDirectionController.SwipeDirection.Left || direction == CrossyDirectionController.SwipeDirection.Right)
                                {
                                    if (affectedBlocks[index + 1].x != item.x)
                                        stoppedByWall = true;
                                }
                                else
                                {
                                    if (affectedBlocks[index + 1].z != item.z)
                                        stoppedByWall = true;
                                }
                            }
                            else stoppedByWall = true;
                        }
                    }
                }
                // The stop check comes after the break, so the blocking block itself is broken
                // too. The first argument is true when the owner is the local player.
                item.mBlock.BreakBlock(PlayersManager.instance.player == player, BREAK_TYPE.CHARACTER, BREAK_SIZE.BLOCK, BREAK_FORCE.ALL_OBSTACLES_AND_ALL_ENEMIES,1.5f, true);
				if (stoppedByWall) {
					break;
				}
			}
		}
	}
	/// <summary>
	/// Takes one MoveRoutine step at a time and ends only when currentPowerBlockInfo equals
	/// lastTargetBlock.
	/// </summary>
	public IEnumerator WalkSomeDistance(BlockInfo targetBlock, float stepDuration = 0.12f)
	{
		bool walking = true;
		BlockInfo currentBlock = player.currentBlockInfo;

		while (walking)
		{
			yield return StartCoroutine(MoveRoutine(stepDuration));
			if(lastTargetBlock==currentPowerBlockInfo)
			{              
				walking = false;
			}
		}
	}
	public virtual IEnumerator MoveRoutine(float stepDuration)
	{
		// Steps from currentPowerBlockInfo and not from player.currentBlockInfo, because the
		// latter may already hold the destination.
		BlockInfo nextCube = CrossyUtilities.GetNextBlockInDirection (player.lastLookDirection,currentPowerBlockInfo);
		BeforeMoveToNewBlock (nextCube);
		yield return StartCoroutine(MoveToBlock(nextCube, stepDuration));
		AfterMoveToNewBlock (nextCube);
	}
	public virtual IEnumerator MoveToBlock(BlockInfo moveBlock,float duration)
	{
		Vector3 initPosition = player.transform.position;
		float timer = 0;
		float lerpTime = duration;
		Vector3 lerpPosition = Vector3.zero;

		// Lerp clamps the fraction, so a last frame that overshoots still lands exactly on
		// playerPosition. y is pinned to baseHeight, so the slide has no hop.
		while (timer / lerpTime < 1)
		{
			timer += Time.deltaTime;
			lerpPosition = Vector3.Lerp(initPosition, moveBlock.playerPosition, timer / lerpTime);
			lerpPosition.y = player.baseHeight;
			player.transform.position = lerpPosition;
			yield return null;
		}

	}
	public virtual void BeforeMoveToNewBlock(BlockInfo newBlock)
	{
		if (newBlock.mBlock == null) {
			return;
		}
        var block = newBlock.mBlock;
		// The block's contents break before the player arrives on it.
		block.OnBreakBlock (BREAK_TYPE.CHARACTER, BREAK_FORCE.ALL_OBSTACLES_AND_ALL_ENEMIES,PlayersManager.instance.player == player);

	}
	public virtual void AfterMoveToNewBlock(BlockInfo block)
	{
        // Advancing this block is what ends WalkSomeDistance's loop.
        currentPowerBlockInfo = block;
	}

    public void GetBlockForJump ()
    {
        List<BlockInfo> blockList = new List<BlockInfo> ();
		int minZ = player.currentBlockInfo.z + MarketController.instance.GetItemByID(player.skinID).walkMinDistance;
        // Clamped to 0 through 8, and the loop below excludes maxX, so x 4 scans columns 2 to 5
        // and x 8 scans 6 and 7.
        int midX = Mathf.Clamp (player.currentBlockInfo.x-2,0,8);
        int maxX = Mathf.Clamp (player.currentBlockInfo.x+2,0,8);
		int indexZ = minZ;
		// No upper bound: rows are scanned forward until some terrain row has a non-obstacle block
		// in the window.
		while (true) {
			// Each row is passed to FixRowAmount before RowInZ reads it.
			TerrainGenerator.instance.FixRowAmount (indexZ);
			BasicRow row = TerrainGenerator.instance.RowInZ (indexZ);
			if (row.type == TerrainRowType.TERRAIN) {
                for (int indexX = midX; indexX < maxX; indexX++)
                {
                    BlockInfo cBlock = row.BlockInfoInX(indexX);
                    if (cBlock.type != TerrainBlockType.OBSTACLE)
                    {
                        blockList.Add(cBlock);
                    }
                }
                if (blockList.Count > 0)
                {
                    break;
                }
			}
            
			indexZ++;
		}
        // Picks randomly among that row's candidates and moves player.currentBlockInfo at once.
        lastTargetBlock = blockList [Random.Range (0, blockList.Count)];

        player.currentBlockInfo = lastTargetBlock;
    }
    /// <summary>
    /// Arguments come as z then x, while GetBlock takes x then z.
    /// </summary>
    public void GetAvailableBlockInForward (int z, int x)
    {
        GetAvailableBlockInForward (CrossyUtilities.GetBlock(x, z));
    }
    public void GetAvailableBlockInForward ()
    {
        GetAvailableBlockInForward (player.currentBlockInfo);
    }
    public void GetAvailableBlockInForward(BlockInfo block,int d=0)
    {
        // A d of 0 means the skin's walkMinDistance, otherwise d rows. The search stays in the
        // block's column.
        int minZ = d==0?MarketController.instance.GetItemByID(player.skinID).walkMinDistance : d;
		minZ = block.z + minZ;
        int indexZ = minZ;
        while (true)
        {
            TerrainGenerator.instance.FixRowAmount(indexZ);
            BasicRow row = TerrainGenerator.instance.RowInZ(indexZ);
            if (row.type == TerrainRowType.TERRAIN)
            {
                BlockInfo cBlock = row.BlockInfoInX(block.x);
                if (cBlock.type != TerrainBlockType.OBSTACLE)
                {
                    if (cBlock.mBlock != null)
                    {
                        // A creeper block is skipped and the next row is tried.
                        if (cBlock.mBlock.isCreeper)
                        {
                            indexZ++;
                            continue;
                        }
                    }
                    lastTargetBlock = cBlock;
                    player.currentBlockInfo = lastTargetBlock;
                    break;
                }
            }
            indexZ++;
        }
    }
    public void BreakAroundObjects (Vector3 position, float range)
    {
        BreakAroundObjects (player.currentBlockInfo.mBlock,range);
    }
	public void BreakAroundObjects(Block cube,float range,bool doEffect=true)
	{
		// A missing block object breaks nothing.
		if (cube == null) {
			return;
		}
		// Medium break that clears obstacles only, within the given range.
		cube.BreakBlock (PlayersManager.instance.player == player, BREAK_TYPE.CHARACTER, BREAK_SIZE.MEDIUM, BREAK_FORCE.OBSTACLES, range, doEffect);
	}
}
