/*
 * Models the terrain grid as rows of cells and manages each row's build and teardown. BlockInfo
 * describes one cell: its column, world position, terrain type and, once built, the live Block.
 * BasicRow holds a row's cells at one z, and each subclass fills or receives them. InitializeRow
 * creates a Block per cell through TerrainGenerator, starts any controller, then calls the base to
 * place the floor behind the row. OnRemoveRow undoes this in reverse: controller, then blocks,
 * then the base recycles the floor and removes creepers on that z. Removal dereferences every
 * mBlock, so a row must be initialized before it is removed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SimpleJSON;

[Serializable]
public class BlockInfo {
	/// <summary>
	/// Rows built here pass 0; the constructor default is -1.
	/// </summary>
	public int id;
	public int x;
	public Vector3 pos;
	public TerrainBlockType type;

	/// <summary>
	/// Null until the owning row's InitializeRow runs, and set back to null by OnRemoveRow.
	/// </summary>
	public Block mBlock;

	public BlockInfo(TerrainBlockType t, int _x, Vector3 position, int index = -1){
		this.id = index;
		this.type = t;
		this.x = _x;
		pos = position;
	}

	/// <summary>
	/// The cast truncates, so a pos.z of 12.0 gives 12.
	/// </summary>
	public int z {
		get {
			return (int)this.pos.z;
		}
	}

	/// <summary>
	/// Half a unit above the cell, so a cell at (2,0,5) gives (2,0.5,5).
	/// </summary>
	public Vector3 playerPosition {
		get{
			return this.pos + Vector3.up * 0.5f;
		}
	}

	/// <summary>
	/// Looked up through TerrainGenerator on every read rather than stored.
	/// </summary>
	public BasicRow row{
		get{
			return TerrainGenerator.instance.RowInZ((int)this.pos.z);
		}
	}

	public override string ToString() {
		return string.Format("[BlockInfo: x={0}, z={1}]", x, z);
	}

	/// <summary>
	/// A built block decides for itself; before that, only OBSTACLE cells count as blocked.
	/// </summary>
	public bool isFree {
		get {

			if(this.mBlock != null){
				return this.mBlock.isFree;
			}else{
				return type != TerrainBlockType.OBSTACLE;
			}
		}
	}

	/// <summary>
	/// Only the coordinates are written, as string data, so x=3, z=12 gives "x"→"3" and "z"→"12".
	/// </summary>
	public JSONNode GetJSON(){
		JSONNode json = new JSONClass();

		json["x"] = new JSONData(x.ToString());
		json["z"] = new JSONData(z.ToString());

		return json;
	}
}

/// <summary>
/// Pairs a world type with a water GameObject.
/// </summary>
[Serializable]
public class WaterByTerrain {
	public WorldType world;
	public GameObject water;

	public WaterByTerrain(){

	}
}

[Serializable]
public class BasicRow {
	public int zPosition;
	public TerrainRowType type;

	public List<BlockInfo> blocks;

	public int mountainID;

	/// <summary>
	/// Spawned only for non-water rows, so it stays null on TrunksRow and OnRemoveRow checks for
	/// that.
	/// </summary>
	public WorldElement behindFloor;

    public BasicRow(){

	}

	/// <summary>
	/// The creeper loop walks backward so indices stay valid if RemoveCreeper takes the creeper out
	/// of currentCreepers.
	/// </summary>
	public virtual void OnRemoveRow(){

		if(behindFloor != null){
			behindFloor.GetComponent<PoolItem>().Recycle();
		}

		for(int i=(CreeperManager.instance.currentCreepers.Count-1); i >= 0; i--){
			var _creeper = CreeperManager.instance.currentCreepers[i];
			if(_creeper.currentBlockInfo.z == this.zPosition){
				_creeper.RemoveCreeper();
			}
		}
	}

	/// <summary>
	/// The floor sits at x=4, the middle of columns 0–8, below the row, and takes the current
	/// world's diffuse material. FUTURISTIC worlds use a different pool prefab name.
	/// </summary>
	public virtual void InitializeRow(){
		if(this.type != TerrainRowType.WATER){
			if(TerrainGenerator.instance.currentWorld.world != WorldType.FUTURISTIC){
				this.behindFloor = PoolManager.Spawn("behindBuildingAll").GetComponent<WorldElement>();
			}else{
				this.behindFloor = PoolManager.Spawn("behindBuilding").GetComponent<WorldElement>();
			}

			this.behindFloor.transform.position = new Vector3(4f, -1.5f, this.zPosition);
			this.behindFloor.SetMaterial(TerrainGenerator.instance.currentWorld.diffuse_material);
		}
	}

	/// <summary>
	/// x indexes the list directly, so it must lie in 0..Count-1. The result is null before
	/// InitializeRow.
	/// </summary>
	public Block BlockInX(int x){
		return this.blocks[x].mBlock;
	}

	public BlockInfo BlockInfoInX(int x){
		return this.blocks[x];
	}
}

[Serializable]
public class TerrainRow : BasicRow {
	/// <summary>
	/// Keeps the caller's list object, so cells are shared with whoever built them.
	/// </summary>
	public TerrainRow(int z, List<BlockInfo> bs, int m) {
		this.type = TerrainRowType.TERRAIN;
		this.blocks = bs;
		this.zPosition = z;
		this.mountainID = m;
	}

	/// <summary>
	/// Fails on a null mBlock, so InitializeRow must already have run.
	/// </summary>
	public override void OnRemoveRow(){
		for(int i=(this.blocks.Count-1); i >=0 ; i--){
			this.blocks[i].mBlock.OnRemoveBlock();
			this.blocks[i].mBlock = null;
		}
		base.OnRemoveRow();
	}

	public override void InitializeRow(){
		foreach (var item in this.blocks) {
			item.mBlock = TerrainGenerator.instance.CreateNewBlock(item);
			// Water rows pass true as the last argument; every other row passes false.
			item.mBlock.Initialize(item, item.x, zPosition, false);	
		}
		base.InitializeRow();
	}
}

[Serializable]
public class BridgeRow : BasicRow {
	public GameObject river;

	public BridgeRow(int z, List<BlockInfo> bs, int m) {
		this.type = TerrainRowType.BRIDGE;
		this.blocks = bs;
		this.zPosition = z;
		this.mountainID = m;
	}

	public override void OnRemoveRow(){
		for(int i=(this.blocks.Count-1); i >=0 ; i--){
			this.blocks[i].mBlock.OnRemoveBlock();
			this.blocks[i].mBlock = null;
		}

		// The river spawned in InitializeRow goes back to the pool before the base cleanup runs.
		river.GetComponent<PoolItem>().Recycle();

		base.OnRemoveRow();
	}

	public override void InitializeRow(){
		foreach (var item in this.blocks) {
			item.mBlock = TerrainGenerator.instance.CreateNewBlock(item);
			item.mBlock.Initialize(item, item.x, zPosition, false);	
		}

		this.river = PoolManager.Spawn("riverForBridges").gameObject;
		// The river sits at x 2.5 and y -0.5, on the bridge's z.
		this.river.transform.position = new Vector3(2.5f, -0.5f, this.zPosition);

		base.InitializeRow();
	}
}

[Serializable]
public class TrunksRow : BasicRow {

	public PlatformGenerator controller;

	/// <summary>
	/// Builds nine WATER cells at x 0..8. Because x and _x advance together, each cell's x equals
	/// its pos.x.
	/// </summary>
	public TrunksRow(int z, PlatformGenerator gen, int m) {
		this.type = TerrainRowType.WATER;
		controller = gen;
		this.zPosition = z;
		this.mountainID = m;
		
		int x = 0;
		this.blocks = new List<BlockInfo>();
		for(int _x=0; _x<9; _x++){
			Vector3 pos = new Vector3(x, 0f, this.zPosition);
			this.blocks.Add(new BlockInfo(TerrainBlockType.WATER, _x, pos, 0));
			x++;
		}
	}

	/// <summary>
	/// Each platform must be a PlatformBehaviour for the cast. A player riding one is detached and
	/// the game is lost with OUTOFRIVER; an opponent is only detached and has its trunk cleared.
	/// </summary>
	public override void OnRemoveRow(){

		foreach (var item in controller.currentObstacles) {
			if(((PlatformBehaviour)item).IsPlayerInPlatform(PlayersManager.instance.player)){
				PlayersManager.instance.player.transform.parent = null;
				GameController.instance.OnLost(DieType.OUTOFRIVER);
			}

			if(((PlatformBehaviour)item).IsPlayerInPlatform(PlayersManager.instance.opponent)){
				PlayersManager.instance.opponent.transform.parent = null;
				PlayersManager.instance.opponent.currentTrunk = null;
			}
		}
		controller.OnRemoveGenerator();

		for(int i=(this.blocks.Count-1); i >=0 ; i--){
			this.blocks[i].mBlock.OnRemoveBlock();
			this.blocks[i].mBlock = null;
		}

		base.OnRemoveRow();
	}

	public override void InitializeRow(){
		foreach (var item in this.blocks) {
			item.mBlock = TerrainGenerator.instance.CreateNewBlock(item);
			item.mBlock.Initialize(item, item.x, zPosition, true);	
		}
		// The controller starts only after every cell has its Block.
		controller.OnInitialize();
		base.InitializeRow();
	}
}

[Serializable]
public class RoadRow : BasicRow {
	public RoadGenerator controller;

	/// <summary>
	/// Same shape as TrunksRow, with nine ROAD cells and a RoadGenerator.
	/// </summary>
	public RoadRow(int z, RoadGenerator gen, int m) {
		this.type = TerrainRowType.ROAD;
		controller = gen;
		this.zPosition = z;
		this.mountainID = m;
		
		int x = 0;
		this.blocks = new List<BlockInfo>();
		for(int _x=0; _x<9; _x++){
			Vector3 pos = new Vector3(x, 0f, this.zPosition);
			this.blocks.Add(new BlockInfo(TerrainBlockType.ROAD, _x, pos, 0));
			x++;
		}
	}

	/// <summary>
	/// The controller is torn down before the blocks, the reverse of InitializeRow.
	/// </summary>
	public override void OnRemoveRow(){
		controller.OnRemoveGenerator();
		for(int i=(this.blocks.Count-1); i >=0 ; i--){
			this.blocks[i].mBlock.OnRemoveBlock();
			this.blocks[i].mBlock = null;
		}
		base.OnRemoveRow();
	}

	public override void InitializeRow(){
		foreach (var item in this.blocks) {
			item.mBlock = TerrainGenerator.instance.CreateNewBlock(item);
			item.mBlock.Initialize(item, item.x, zPosition, false);	
		}
		controller.OnInitialize();
		base.InitializeRow();
	}
}


[Serializable]
public class StampedeRow : BasicRow {
	public StampedeGenerator controller;

	/// <summary>
	/// Nine STAMPEDE cells; the StampedeGenerator is started and removed around the blocks.
	/// </summary>
	public StampedeRow(int z, StampedeGenerator gen, int m) {
		this.type = TerrainRowType.STAMPEDE;
		controller = gen;
		this.zPosition = z;
		this.mountainID = m;
		
		int x = 0;
		this.blocks = new List<BlockInfo>();
		for(int _x=0; _x<9; _x++){
			Vector3 pos = new Vector3(x, 0f, this.zPosition);
			this.blocks.Add(new BlockInfo(TerrainBlockType.STAMPEDE, _x, pos, 0));
			x++;
		}
	}

	public override void OnRemoveRow(){
		controller.OnRemoveGenerator();
		for(int i=(this.blocks.Count-1); i >=0 ; i--){
			this.blocks[i].mBlock.OnRemoveBlock();
			this.blocks[i].mBlock = null;
		}
		base.OnRemoveRow();
	}

	public override void InitializeRow(){
		foreach (var item in this.blocks) {
			item.mBlock = TerrainGenerator.instance.CreateNewBlock(item);
			item.mBlock.Initialize(item, item.x, zPosition, false);	
		}
		controller.OnInitialize();
		base.InitializeRow();
	}
}

[Serializable]
public class RailRow : BasicRow {
	public RailGenerator controller;

	/// <summary>
	/// Nine RAIL cells driven by a RailGenerator, in the same order.
	/// </summary>
	public RailRow(int z, RailGenerator gen, int m) {
		this.type = TerrainRowType.RAIL;
		controller = gen;
		this.zPosition = z;
		this.mountainID = m;
		
		int x = 0;
		this.blocks = new List<BlockInfo>();
		for(int _x=0; _x<9; _x++){
			Vector3 pos = new Vector3(x, 0f, this.zPosition);
			this.blocks.Add(new BlockInfo(TerrainBlockType.RAIL, _x, pos, 0));
			x++;
		}
	}

	public override void OnRemoveRow(){
		controller.OnRemoveGenerator();
		for(int i=(this.blocks.Count-1); i >=0 ; i--){
			this.blocks[i].mBlock.OnRemoveBlock();
			this.blocks[i].mBlock = null;
		}
		base.OnRemoveRow();
	}

	public override void InitializeRow(){
		foreach (var item in this.blocks) {
			item.mBlock = TerrainGenerator.instance.CreateNewBlock(item);
			item.mBlock.Initialize(item, item.x, zPosition, false);	
		}
		controller.OnInitialize();
		base.InitializeRow();
	}
}


[Serializable]
public class EnemieRow : BasicRow {
	public EnemieGenerator controller;

	/// <summary>
	/// Nine ENEMIE cells driven by an EnemieGenerator, in the same order.
	/// </summary>
	public EnemieRow(int z, EnemieGenerator gen, int m) {
		this.type = TerrainRowType.ENEMIE;
		controller = gen;
		this.zPosition = z;
		this.mountainID = m;
		
		int x = 0;
		this.blocks = new List<BlockInfo>();
		for(int _x=0; _x<9; _x++){
			Vector3 pos = new Vector3(x, 0f, this.zPosition);
			this.blocks.Add(new BlockInfo(TerrainBlockType.ENEMIE, _x, pos, 0));
			x++;
		}
	}

	public override void OnRemoveRow(){
		controller.OnRemoveGenerator();
		for(int i=(this.blocks.Count-1); i >=0 ; i--){
			this.blocks[i].mBlock.OnRemoveBlock();
			this.blocks[i].mBlock = null;
		}
		base.OnRemoveRow();
	}

	public override void InitializeRow(){
		foreach (var item in this.blocks) {
			item.mBlock = TerrainGenerator.instance.CreateNewBlock(item);
			item.mBlock.Initialize(item, item.x, zPosition, false);	
		}
		controller.OnInitialize();
		base.InitializeRow();
	}
}
