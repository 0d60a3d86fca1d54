/*
 * A pooled terrain cell at column x and row z. Initialize picks the floor mesh from the row type
 * and the rows at z-1 and z+1. It then fills the cell with an obstacle or detail and may spawn a
 * pickup, creeper or catapult. Blasts and shots come in through BreakBlock or OnTriggerEnter.
 * These gather the affected cells and run OnBreakBlock on each, which strips the cell's contents
 * and can open holes that the GrowAgain coroutine closes again. OnRemoveBlock hands every attached
 * object back to its pool before the block itself is recycled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Block : MonoBehaviour
{
	/// <summary>
	/// Set by SetObstacle and cleared by OnRemoveObstacle or OnRemoveBlock; hasObstacle, walkable
	/// and isFree all depend on it.
	/// </summary>
	public WorldObstacle obstacle;

	public WorldDetail detail;

	public GameObject pickup;

	public CreeperBehaviour creeper;

	public FuturisticEnemieBehaviour enemie;

	public CatapultController catapult;

	/// <summary>
	/// Particle object spawned with some obstacles; it is recycled and reset to null whenever the
	/// obstacle is removed.
	/// </summary>
	public GameObject obstacleEffect;

	public MeshFilter meshFilter;

	public MeshRenderer meshRenderer;

	/// <summary>
	/// Hidden cells get no obstacle or detail, and ShowBlock turns their renderers and collider
	/// off. Bridge-row cells that are not bridge planks are forced hidden.
	/// </summary>
	public bool hidden;

	public int x;

	public int z;

	public bool canWalk;

	public bool isHole;

	public bool isWater;

	/// <summary>
	/// Grid record this block renders; its type is rewritten to TERRAIN when the obstacle, detail
	/// or catapult is removed.
	/// </summary>
	public BlockInfo mInfo;

	public bool isCreeper
	{
		get
		{
			return creeper != null;
		}
	}

	public bool hasDetail
	{
		get
		{
			return detail != null;
		}
	}

	public bool hasObstacle
	{
		get
		{
			return obstacle != null;
		}
	}

	public bool isPickUp
	{
		get
		{
			return pickup != null;
		}
	}

	public BasicRow row
	{
		get
		{
			return TerrainGenerator.instance.RowInZ(z);
		}
	}

	/// <summary>
	/// Tests water through mInfo.type, whereas isFree tests the isWater flag, ignores isHole and
	/// also rejects the player's current block.
	/// </summary>
	public bool walkable
	{
		get
		{
			return canWalk && mInfo.type != TerrainBlockType.WATER && !isHole && !hasObstacle && !isCreeper;
		}
	}

	/// <summary>
	/// False for the block the local player currently stands on, even when that block is otherwise
	/// empty.
	/// </summary>
	public bool isFree
	{
		get
		{
			return canWalk && !hasObstacle && !isCreeper && !isWater && PlayersManager.instance.player.currentBlockInfo.mBlock != this;
		}
	}

	public override string ToString()
	{
		return $"Block coords: x={x}, z={z}, ";
	}

	/// <summary>
	/// Blocks are reused from a pool, so every per-use flag is reset here. DOKill stops any DOTween
	/// tween still running on the transform from a previous use.
	/// </summary>
	public void Initialize(BlockInfo info, int _x, int _z, bool _hidden)
	{
		name = "Block_[" + _x + "," + _z + "]";
		mInfo = info;
		hidden = _hidden;
		canWalk = true;
		isWater = false;
		catapult = null;
		x = _x;
		z = _z;
		transform.DOKill();
		// Columns 0 and 8 are the edges: x=0 takes the LEFT variant, x=8 the RIGHT, and any other
		// x takes CENTER.
		FloorBlockPosition floorBlockPosition = FloorBlockPosition.CENTER;
		if (x == 0)
		{
			floorBlockPosition = FloorBlockPosition.LEFT;
		}
		else if (x == 8)
		{
			floorBlockPosition = FloorBlockPosition.RIGHT;
		}
		WorldFloorData worldFloorData = TerrainGenerator.instance.currentWorld.FloorOfType(row.type, floorBlockPosition);
		// Rows at z=0, water rows and bridge rows skip the neighbour check. The row below is
		// tested first, so a cell between two roads gets the BOTTOM edge, not TOP.
		if (z > 0 && row.type != TerrainRowType.WATER && row.type != TerrainRowType.BRIDGE)
		{
			BasicRow rowBelow = TerrainGenerator.instance.RowInZ(z - 1);
			BasicRow rowAbove = TerrainGenerator.instance.RowInZ(z + 1);
			// A bridge row counts as a border unless the cell at the same x in that row is itself
			// a bridge plank.
			if (rowBelow.type == TerrainRowType.WATER || rowBelow.type == TerrainRowType.ROAD || (rowBelow.type == TerrainRowType.BRIDGE && rowBelow.BlockInfoInX(mInfo.x).type != TerrainBlockType.BRIDGE))
			{
				FloorBlockPosition bottomPosition = FloorBlockPosition.BOTTOM;
				if (x == 0)
				{
					bottomPosition = FloorBlockPosition.BOTTOM_LEFT;
				}
				else if (x == 8)
				{
					bottomPosition = FloorBlockPosition.BOTTOM_RIGHT;
				}
				worldFloorData = TerrainGenerator.instance.currentWorld.FloorOfType(row.type, bottomPosition);
			}
			else if (rowAbove.type == TerrainRowType.WATER || rowAbove.type == TerrainRowType.ROAD || (rowAbove.type == TerrainRowType.BRIDGE && rowAbove.BlockInfoInX(mInfo.x).type != TerrainBlockType.BRIDGE))
			{
				FloorBlockPosition topPosition = FloorBlockPosition.TOP;
				if (x == 0)
				{
					topPosition = FloorBlockPosition.TOP_LEFT;
				}
				else if (x == 8)
				{
					topPosition = FloorBlockPosition.TOP_RIGHT;
				}
				worldFloorData = TerrainGenerator.instance.currentWorld.FloorOfType(row.type, topPosition);
			}
			else
			{
				FloorBlockPosition centerPosition = FloorBlockPosition.CENTER;
				if (x == 0)
				{
					centerPosition = FloorBlockPosition.LEFT;
				}
				else if (x == 8)
				{
					centerPosition = FloorBlockPosition.RIGHT;
				}
				worldFloorData = TerrainGenerator.instance.currentWorld.FloorOfType(row.type, centerPosition);
			}
		}
		else if (row.type == TerrainRowType.BRIDGE)
		{
			// On bridge rows only plank cells get their own floor. The rest become water cells,
			// keeping the default mesh but hidden, so nothing is placed on them.
			if (mInfo.type == TerrainBlockType.BRIDGE)
			{
				worldFloorData = TerrainGenerator.instance.currentWorld.FloorOfType(row.type, FloorBlockPosition.CENTER);
			}
			else
			{
				isWater = true;
				hidden = true;
			}
		}
		else if (row.type == TerrainRowType.RAIL)
		{
			// Rail rows always use the CENTER floor, including at x=0 and x=8.
			worldFloorData = TerrainGenerator.instance.currentWorld.FloorOfType(row.type, FloorBlockPosition.CENTER);
		}
		meshRenderer.material = TerrainGenerator.instance.currentWorld.diffuse_material;
		meshFilter.mesh = worldFloorData.mesh;
		// Only visible cells get an obstacle or detail object; other block types add nothing here.
		if (!hidden)
		{
			switch (info.type)
			{
			case TerrainBlockType.OBSTACLE:
				SetObstacle();
				break;
			case TerrainBlockType.DETAIL:
				SetDetail();
				break;
			}
		}
		ShowBlock(!hidden);
		// Tutorial rows below z=17 get a diamond on about half of the non-obstacle cells.
		// Otherwise spawns are limited to terrain rows with zPosition above 20, outside online
		// challenges.
		if (mInfo.type != TerrainBlockType.OBSTACLE && HistoryManager.instance.tutorial && z < 17 && UnityEngine.Random.value > 0.5f)
		{
			PickUpsManager.instance.CreatePickUp(mInfo, PickUpType.DIAMOND);
		}
		else if (VariablesGenerales.gameType != GameType.OnlineChallenge && row.type == TerrainRowType.TERRAIN && mInfo.type != TerrainBlockType.OBSTACLE && row.zPosition > 20)
		{
			if (VariablesGenerales.gameType == GameType.History)
			{
				if (TerrainGenerator.instance.currentWorld.createCreeper)
				{
					// The first pack's quests with id up to 2 get no creepers. A creeper also
					// needs a gap of more than 3 rows: with lastCreeperZ=10, the next one can
					// appear at z=14 at the earliest.
					bool creepersHeldBack = HistoryManager.instance.currentPack.packID == 0 && HistoryManager.instance.currentQuest.hQuest.id <= 2;
					if (!creepersHeldBack && mInfo.z - CreeperManager.instance.lastCreeperZ > 3)
					{
						CreeperManager.instance.CreateCreeper(mInfo);
					}
				}
				else if (HistoryManager.instance.currentQuest.hQuest.questType == HistoryQuestType.PICK_UP)
				{
					if (TerrainGenerator.instance.currentWorld.createQuestPickUp)
					{
						PickUpsManager.instance.CreatePickUp(mInfo, PickUpType.QUEST_ITEM);
					}
				}
				else if (TerrainGenerator.instance.currentWorld.createDiamond)
				{
					PickUpsManager.instance.CreatePickUp(mInfo, PickUpType.DIAMOND);
				}
			}
			else if (TerrainGenerator.instance.currentWorld.createDiamond)
			{
				if (HistoryManager.instance.tutorial)
				{
					PickUpsManager.instance.CreatePickUp(mInfo, PickUpType.DIAMOND);
				}
				else
				{
					// Outside the tutorial a pickup is HEALTH when Random.value is at most 0.05,
					// about 1 in 20, and a diamond otherwise.
					PickUpsManager.instance.CreatePickUp(mInfo, (UnityEngine.Random.value <= 0.05f) ? PickUpType.HEALTH : PickUpType.DIAMOND);
				}
			}
			else if (TerrainGenerator.instance.currentWorld.createCreeper && mInfo.z - CreeperManager.instance.lastCreeperZ > 3)
			{
				CreeperManager.instance.CreateCreeper(mInfo);
			}
		}
		// Catapult cells on terrain rows get a pooled catapult at the cell position;
		// RemoveCatapult and OnRemoveBlock hand it back.
		if (row.type == TerrainRowType.TERRAIN && mInfo.type == TerrainBlockType.CATAPULT)
		{
			BasicRow basicRow3 = TerrainGenerator.instance.RowInZ(z - 1);
			BlockInfo mInfo2 = basicRow3.BlockInfoInX(mInfo.x);
			catapult = PoolManager.Spawn("Catapult", mInfo.pos).GetComponent<CatapultController>();
			catapult.InitializeCatapult(mInfo);
		}
	}

	/// <summary>
	/// Toggles every MeshRenderer on this object and its children, plus this object's Collider, so
	/// a hidden block is neither drawn nor hit by triggers. The block must carry a Collider.
	/// </summary>
	public void ShowBlock(bool t = true)
	{
		foreach (MeshRenderer childRenderer in GetComponentsInChildren<MeshRenderer>())
		{
			childRenderer.enabled = t;
		}
		GetComponent<Collider>().enabled = t;
	}

	/// <summary>
	/// GrowAgain is started by its name as a string, so renaming that coroutine stops holes from
	/// closing.
	/// </summary>
	public void SetHoleState()
	{
		isHole = true;
		ShowBlock(t: false);
		StartCoroutine("GrowAgain");
	}

	public void SetWater()
	{
		isWater = true;
		ShowBlock(t: false);
	}

	/// <summary>
	/// The regrow delay depends on the row: 1.8 s on terrain, a random 0.7–0.8 s on rail or road,
	/// and none on other rows. isHole clears only 0.1 s after the block reappears, so the cell
	/// stays unwalkable as the grow animation starts.
	/// </summary>
	public IEnumerator GrowAgain()
	{
		if (row.type == TerrainRowType.TERRAIN)
		{
			yield return new WaitForSeconds(1.8f);
		}
		else if (row.type == TerrainRowType.RAIL || row.type == TerrainRowType.ROAD)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.7f, 0.8f));
		}
		ShowBlock(t: true);
		AudioManager.instance.PlayClipAtPoint("Effects", "CrecerTerreno", transform.position, 0.75f, 1f, 4f);
		GetComponent<Animation>().Play("GrowCube");
		PickUpsManager.instance.OnNewCubeGrown(mInfo);
		yield return new WaitForSeconds(0.1f);
		isHole = false;
	}

	/// <summary>
	/// Looks up the obstacle template whose obstacleID equals mInfo.id and raises the spawned
	/// object above the cell by its height.
	/// </summary>
	public void SetObstacle()
	{
		WorldObstacleData worldObstacleData = TerrainGenerator.instance.currentWorld.obstacles.Find((WorldObstacleData o) => o.obstacleID == mInfo.id);
		GameObject obstacleObject = FenberioPool.instance.Spawn(worldObstacleData.poolType, mInfo.pos + Vector3.up * worldObstacleData.height, Quaternion.identity).gameObject;
		Vector3 eulerAngles = obstacleObject.transform.eulerAngles;
		eulerAngles.y = worldObstacleData.randomAngleValue;
		obstacleObject.transform.eulerAngles = eulerAngles;
		obstacle = obstacleObject.GetComponent<WorldObstacle>();
		// Default obstacles keep the random yaw and swap in the template mesh. Non-default ones
		// replace that yaw with their fixed euler angles.
		if (worldObstacleData.isDefault)
		{
			obstacle.SetMesh(worldObstacleData.mesh);
		}
		else
		{
			obstacleObject.transform.eulerAngles = worldObstacleData.euler;
		}
		// Particles attach only in APOCALIPSYS worlds, on about half the obstacles, and in
		// TRAINING worlds. Other worlds get none even when hasParticles is set.
		if (worldObstacleData.hasParticles)
		{
			if (TerrainGenerator.instance.currentWorld.world == WorldType.APOCALIPSYS)
			{
				if (UnityEngine.Random.value > 0.5f)
				{
					obstacleEffect = PoolManager.Spawn(worldObstacleData.particlesName, mInfo.pos + worldObstacleData.particlesOffset).gameObject;
					obstacleEffect.transform.localEulerAngles = new Vector3(0f, -90f, 0f);
				}
			}
			else if (TerrainGenerator.instance.currentWorld.world == WorldType.TRAINING)
			{
				obstacleEffect = PoolManager.Spawn(worldObstacleData.particlesName, mInfo.pos + worldObstacleData.particlesOffset).gameObject;
				obstacleEffect.transform.localEulerAngles = new Vector3(-90f, -90f, 0f);
			}
		}
		// Parented so the obstacle follows the block; OnRemoveBlock unparents it again before
		// calling OnRemove.
		obstacleObject.transform.SetParent(transform);
	}

	/// <summary>
	/// Adopts an obstacle object that was spawned elsewhere, without positioning or rotating it.
	/// </summary>
	public void SetObstacle(GameObject o, int obstacleID)
	{
		WorldObstacleData worldObstacleData = TerrainGenerator.instance.currentWorld.obstacles[obstacleID];
		obstacle = o.GetComponent<WorldObstacle>();
		o.transform.SetParent(transform);
	}

	/// <summary>
	/// Details always come from the DETAIL_DEFAULT pool; the template supplies mesh, height and
	/// yaw.
	/// </summary>
	public void SetDetail()
	{
		WorldDetailData worldDetailData = TerrainGenerator.instance.currentWorld.details.Find((WorldDetailData d) => d.detailID == mInfo.id);
		GameObject detailObject = FenberioPool.instance.Spawn(PoolItemType.DETAIL_DEFAULT, mInfo.pos + Vector3.up * worldDetailData.height, Quaternion.identity).gameObject;
		Vector3 eulerAngles = detailObject.transform.eulerAngles;
		eulerAngles.y = worldDetailData.randomAngleValue;
		detailObject.transform.eulerAngles = eulerAngles;
		detail = detailObject.GetComponent<WorldDetail>();
		// When useDiffuse is set, the detail receives shadows and uses diffuse_material. Otherwise
		// shadows are off and diffuse_trans_material is used.
		detail.meshRenderer.receiveShadows = worldDetailData.useDiffuse;
		detail.SetMesh(worldDetailData.mesh);
		detail.SetMaterial(worldDetailData.useDiffuse ? TerrainGenerator.instance.currentWorld.diffuse_material : TerrainGenerator.instance.currentWorld.diffuse_trans_material);
		detailObject.transform.SetParent(transform);
	}

	/// <summary>
	/// The cell reverts to TERRAIN even while a player is on the catapult; the catapult object
	/// itself is recycled only when nobody is using it.
	/// </summary>
	public void RemoveCatapult(bool doEffect)
	{
		mInfo.type = TerrainBlockType.TERRAIN;
		if (catapult != null && catapult.currentPlayer == null)
		{
			catapult.Recycle();
			if (doEffect)
			{
				AudioManager.instance.PlayClip("Characters", "destroyObstacle");
				PoolItem poolItem = PoolManager.Spawn("miniExplosion");
				poolItem.trans.position = transform.position + Vector3.up * 1f;
			}
		}
	}

	/// <summary>
	/// Full teardown before the block goes back to the pool. Flags are reset, then the obstacle,
	/// effect, detail, creeper, catapult and pickup are released, and finally the block's own
	/// PoolData is recycled.
	/// </summary>
	public void OnRemoveBlock()
	{
		isHole = false;
		canWalk = true;
		if (transform.childCount > 0)
		{
			// Resets the first child's scale to one so the next use starts at full size.
			transform.GetChild(0).localScale = Vector3.one;
		}
		if (hasObstacle)
		{
			if (obstacleEffect != null)
			{
				obstacleEffect.GetComponent<PoolItem>().Recycle();
				obstacleEffect = null;
			}
			obstacle.transform.parent = null;
			obstacle.OnRemove();
			obstacle = null;
		}
		if (hasDetail)
		{
			detail.transform.parent = null;
			detail.OnRemove();
			detail = null;
		}
		if (isCreeper)
		{
			creeper.RemoveCreeper();
			creeper = null;
		}
		// The type check stops a catapult already handed back by RemoveCatapult, which sets the
		// type to TERRAIN, from being recycled a second time.
		if (catapult != null && mInfo.type == TerrainBlockType.CATAPULT)
		{
			catapult.Recycle();
		}
		OnRemovePickUp();
		FenberioPool.instance.Recycle(GetComponent<PoolData>());
	}

	public void OnRemovePickUp()
	{
		if (isPickUp)
		{
			PickUpsManager.instance.OnRemovePickUp(pickup);
			pickup.GetComponent<PoolItem>().Recycle();
			pickup = null;
		}
	}

	/// <summary>
	/// Each call that finds an obstacle reports one destroyed obstacle to HistoryManager; doEffect
	/// only controls the sound and explosion.
	/// </summary>
	public void OnRemoveObstacle(bool doEffect)
	{
		if (hasObstacle)
		{
			HistoryManager.instance.OnNewObstacleDestroyed();
			if (obstacleEffect != null)
			{
				obstacleEffect.GetComponent<PoolItem>().Recycle();
				obstacleEffect = null;
			}
			if (doEffect)
			{
				AudioManager.instance.PlayClip("Characters", "destroyObstacle");
				PoolItem poolItem = PoolManager.Spawn("miniExplosion");
				poolItem.trans.position = transform.position + Vector3.up * 1f;
			}
			obstacle.OnRemove();
			obstacle = null;
			mInfo.type = TerrainBlockType.TERRAIN;
		}
	}

	/// <summary>
	/// Unlike obstacle removal, detail removal always plays the destroy sound and explosion.
	/// </summary>
	public void OnRemoveDetail()
	{
		if (hasDetail)
		{
			detail.OnRemove();
			detail = null;
			mInfo.type = TerrainBlockType.TERRAIN;
			AudioManager.instance.PlayClip("Characters", "destroyObstacle");
			PoolItem poolItem = PoolManager.Spawn("miniExplosion");
			poolItem.trans.position = transform.position + Vector3.up * 1f;
		}
	}

	/// <summary>
	/// Gathers the cells hit, based on size, and runs OnBreakBlock on each. If force carries the
	/// CREEPERS, TRUNKS or VEHICLES flag, it also lets CrossyUtilities.BreakOtherObstacles reach
	/// objects off the grid within range. Break types not listed in the switch gather no cells.
	/// </summary>
	public void BreakBlock(bool isPlayer, BREAK_TYPE type, BREAK_SIZE size, BREAK_FORCE force, float range = 1.5f, bool doEffect = true)
	{
		CrossyController crossyController = PlayersManager.instance.player;
		BlockInfo currentBlockInfo = crossyController.currentBlockInfo;
		List<Block> blocksInRange = new List<Block>();
		switch (type)
		{
		// Only creeper and meteorite breaks spawn an effect: hugeExplosion for BIG,
		// creeperExplosion for every other size, both tinted with the world's diffuse material.
		case BREAK_TYPE.CREEPER:
		{
			PoolItem poolItem = null;
			if (doEffect)
			{
				poolItem = ((size != BREAK_SIZE.BIG) ? PoolManager.Spawn("creeperExplosion", transform.position + Vector3.up * 0.5f) : PoolManager.Spawn("hugeExplosion", transform.position + Vector3.up * 0.5f));
				poolItem.trans.GetChild(0).GetComponent<ParticleSystemRenderer>().sharedMaterial = TerrainGenerator.instance.currentWorld.diffuse_material;
			}
			UpdateBlocksAround(this, size, ref blocksInRange);
			break;
		}
		case BREAK_TYPE.ENEMIE_SHOOT:
			UpdateBlocksAround(this, size, ref blocksInRange);
			break;
		case BREAK_TYPE.CHARACTER:
			UpdateBlocksAround(this, size, ref blocksInRange);
			break;
		case BREAK_TYPE.METHEORITE:
		{
			PoolItem poolItem = null;
			if (doEffect)
			{
				poolItem = ((size != BREAK_SIZE.BIG) ? PoolManager.Spawn("creeperExplosion", transform.position + Vector3.up * 0.5f) : PoolManager.Spawn("hugeExplosion", transform.position + Vector3.up * 0.5f));
				poolItem.trans.GetChild(0).GetComponent<ParticleSystemRenderer>().sharedMaterial = TerrainGenerator.instance.currentWorld.diffuse_material;
			}
			UpdateBlocksAround(this, size, ref blocksInRange);
			break;
		}
		}
		foreach (Block item in blocksInRange)
		{
			item.OnBreakBlock(type, force, isPlayer);
		}
		if ((force & BREAK_FORCE.CREEPERS) == BREAK_FORCE.CREEPERS || (force & BREAK_FORCE.TRUNKS) == BREAK_FORCE.TRUNKS || (force & BREAK_FORCE.VEHICLES) == BREAK_FORCE.VEHICLES)
		{
			CrossyUtilities.BreakOtherObstacles(transform.position, range, type, force, sendNetworkEvent: false);
		}
	}

	/// <summary>
	/// Radius is 2 for BIG (5×5, 25 cells), 1 for MEDIUM (3×3, 9 cells), 1 for LITTLE with the four
	/// corners dropped (a plus of 5 cells), and 0 for BLOCK (the cell alone). The area is centred
	/// on this block's x and z and includes it; cells outside CrossyUtilities.InsideLimits are
	/// skipped.
	/// </summary>
	public void UpdateBlocksAround(Block block, BREAK_SIZE size, ref List<Block> blocks)
	{
		int radius = 0;
		switch (size)
		{
		case BREAK_SIZE.BIG:
			radius = 2;
			break;
		case BREAK_SIZE.MEDIUM:
			radius = 1;
			break;
		case BREAK_SIZE.LITTLE:
			radius = 1;
			break;
		case BREAK_SIZE.BLOCK:
			radius = 0;
			break;
		}
		for (int i = -radius; i <= radius; i++)
		{
			for (int j = -radius; j <= radius; j++)
			{
				// For LITTLE, this drops the cells where both offsets are ±1.
				if (size != BREAK_SIZE.LITTLE || Mathf.Abs(i) != 1 || Mathf.Abs(j) != 1)
				{
					int cellX = x + i;
					int cellZ = z + j;
					if (CrossyUtilities.InsideLimits(cellX, cellZ))
					{
						BlockInfo blockInfo = CrossyUtilities.GetBlock(cellX, cellZ);
						blocks.Add(blockInfo.mBlock);
					}
				}
			}
		}
	}

	/// <summary>
	/// Strips one cell and decides whether a character standing on it falls. isPlayer picks whose
	/// position is tested: the local player's or the opponent's.
	/// </summary>
	public void OnBreakBlock(BREAK_TYPE type, BREAK_FORCE force, bool isPlayer)
	{
		// Cells flagged isWater ignore breaks entirely. Cells of a water row only pass creeper
		// blasts on to the row's controller at this x, so that row must be a TrunksRow.
		if (mInfo.row.type == TerrainRowType.WATER || isWater)
		{
			if (isWater)
			{
				return;
			}
			if (type == BREAK_TYPE.CREEPER)
			{
				((TrunksRow)mInfo.row).controller.OnExplode(mInfo.x);
			}
			return;
		}
		CrossyController crossyController = isPlayer ? PlayersManager.instance.player : PlayersManager.instance.opponent;
		BlockInfo currentBlockInfo = crossyController.currentBlockInfo;
		OnRemoveDetail();
		OnRemoveObstacle(doEffect: true);
		RemoveCatapult(doEffect: true);
		// In online challenges, an opponent's character break also shocks a local player standing
		// on this cell, unless inShock, onCatapult, isPlacaje, attacking or isDead already
		// applies.
		if (type == BREAK_TYPE.CHARACTER && !isPlayer && VariablesGenerales.gameType == GameType.OnlineChallenge)
		{
			CrossyController player = PlayersManager.instance.player;
			bool canShock = !player.inShock && !player.onCatapult && !player.isPlacaje && !SpecialHabilitiesManager.instance.GetPower(player).attacking && !player.isDead;
			if (canShock && PlayersManager.instance.player.currentBlockInfo == mInfo)
			{
				StartCoroutine(PlayersManager.instance.player.GetInShock());
			}
		}
		bool isVulnerable = false;
		// No hole opens under a character that is in shock, on a catapult, scaring, isPlacaje,
		// attacking or dead.
		if (currentBlockInfo.mBlock == this)
		{
			isVulnerable = !crossyController.inShock && !crossyController.onCatapult && !crossyController.scaring && !crossyController.isPlacaje && !SpecialHabilitiesManager.instance.GetPower(crossyController).attacking && !crossyController.isDead;
			if (isVulnerable)
			{
				// Creeper blasts caused by a character attack leave both the character and the
				// cell untouched.
				if (type == BREAK_TYPE.CREEPER && CreeperManager.instance.lastExplodedCreeperReason == CREEPER_EXPLODE_REASON.CHARACTER_ATTACK)
				{
					return;
				}
				if ((force & BREAK_FORCE.HOLES) == BREAK_FORCE.HOLES)
				{
					SetHoleState();
				}
				// A hole that is already open also makes the character fall. Only creeper and
				// enemy-shot breaks cause a fall, with CREEPER and METEORITE as the death type.
				if (isHole)
				{
					if (type == BREAK_TYPE.CREEPER)
					{
						crossyController.StartCoroutine("FallHole", DieType.CREEPER);
					}
					else if (type == BREAK_TYPE.ENEMIE_SHOOT)
					{
						crossyController.StartCoroutine("FallHole", DieType.METEORITE);
					}
				}
			}
		}
		else if ((force & BREAK_FORCE.HOLES) == BREAK_FORCE.HOLES)
		{
			SetHoleState();
		}
	}

	/// <summary>
	/// Every branch needs an obstacle on the cell; without one, colliders tagged espada or any shot
	/// tag pass through.
	/// </summary>
	private void OnTriggerEnter(Collider col)
	{
		if (!hasObstacle)
		{
			return;
		}
		if (col.tag == "espada")
		{
			AudioManager.instance.PlayClip("Effects", "electricExplode1");
			OnRemoveObstacle(doEffect: true);
		}
		else if (col.tag == "shoot")
		{
			// The shot goes back to the pool, whether its PoolItem sits on the collider or on its
			// parent, before the obstacle and detail are removed.
			if (col.GetComponent<PoolItem>())
			{
				col.GetComponent<PoolItem>().Recycle();
			}
			else if (col.transform.parent != null && col.transform.parent.GetComponent<PoolItem>())
			{
				col.transform.parent.GetComponent<PoolItem>().Recycle();
			}
			OnRemoveObstacle(doEffect: true);
			OnRemoveDetail();
		}
		else if (col.tag == "other_shoot")
		{
			OnRemoveObstacle(doEffect: true);
			OnRemoveDetail();
		}
		else if (col.tag == "EnemieShoot")
		{
			if (col.GetComponent<PoolItem>())
			{
				col.GetComponent<PoolItem>().Recycle();
			}
			// An enemy shot that hits an obstacle breaks a plus-shaped LITTLE area with
			// ALL_AND_HOLES force, counted as the opponent's action.
			BreakBlock(isPlayer: false, BREAK_TYPE.ENEMIE_SHOOT, BREAK_SIZE.LITTLE, BREAK_FORCE.ALL_AND_HOLES);
		}
	}
}
