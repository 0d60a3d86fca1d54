/*
 * Power that picks random blocks ahead of the player, drops a cat on each one and breaks them.
 * Locally, ExecuteKame chooses attackBlocks with GetAttackBlocks and, in online play, sends that
 * list. A remote copy receives the same blocks in ReceiveExecutePower instead of rolling its own,
 * and both then run CommonRoutine.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class RubiusComponent : ControlledHabilitie
{
	public GameObject[] catsPrefabs;
	public List<GameObject> createdCats;

	public List<BlockInfo> attackBlocks;

	public override void OnInitCharacter ()
	{
		createdCats = new List<GameObject> ();
		base.OnInitCharacter ();
	}

	public override void ResetPower ()
	{
		StopAllCoroutines ();
		base.ResetPower ();
	}

	public void RemoveCats ()
	{
		foreach (GameObject go in createdCats) {
			Destroy(go);
		}
		createdCats.Clear ();
	}

	public IEnumerator ExecuteKame ()
	{
		player.canswipe = false;

		GetAttackBlocks ();

		if (VariablesGenerales.gameType == GameType.OnlineChallenge)
		{
			OnlineManager.instance.SendStartPowerBySocket ( attackBlocks);
		}

		yield return StartCoroutine ( "CommonRoutine");

		OnFinishedPower ();
		ResetPower ();
	}

	public IEnumerator CommonRoutine ()
	{
		AudioManager.instance.PlayClip ("Characters", "start_magic_attack");
		GetComponent<Animation> ().Play ( "attack");
	
		yield return new WaitForSeconds ( GetComponent<Animation> () [ "attack"].length);

		// Blocks without an mBlock are skipped here and in the break pass.
		foreach (BlockInfo block in attackBlocks)
		{
			if (block.mBlock == null)
				continue;
		
			GameObject go = Instantiate (catsPrefabs [Random.Range (0, catsPrefabs.Length)]);
			go.transform.position = block.playerPosition;
			go.transform.localScale = Vector3.one * 2;
			go.transform.eulerAngles = Random.value > 0.5f ? new Vector3 (0, 0, 0) : new Vector3 ( 0, 90, 0);
			createdCats.Add ( go);
		}

		yield return new WaitForSeconds ( 0.15f);

		foreach (BlockInfo block in attackBlocks)
		{
			if (block.mBlock == null)
				continue;

			// The first argument is true only for the local player's own run.
			block.mBlock.BreakBlock (PlayersManager.instance.player == player , BREAK_TYPE.CHARACTER, BREAK_SIZE.MEDIUM, BREAK_FORCE.ALL_OBSTACLES_AND_ALL_ENEMIES, 1.5f , true);
		}

		GetComponent<Animation> ().Play ( "idle");
		player.canswipe = true;

		yield return new WaitForSeconds ( 1f);

		foreach (GameObject go in createdCats)
		{
			// Cats shrink to 0.05 over 0.15 s, the same time waited before RemoveCats destroys
			// them.
			go.transform.DOScale ( 0.05f, 0.15f);
		}

		yield return new WaitForSeconds ( 0.15f);

		RemoveCats ();
	}

	public void GetAttackBlocks ()
	{
		attackBlocks = new List<BlockInfo> ();

		// Covers the 4 rows from z+4 to z+7 and columns clamped to 0..8, with an exclusive end. At
		// x=1, z=10 this is rows 14–17 and columns 0–3.
		int zInit = player.currentBlockInfo.z + 4;
		int zEnd = zInit + 4;

		int xInit = Mathf.Clamp ( player.currentBlockInfo.x - 3, 0, 8);
		int xEnd = Mathf.Clamp ( player.currentBlockInfo.x + 3, 0, 8);

		for (int z = zInit; z < zEnd; ++z)
		{
			BasicRow row = TerrainGenerator.instance.RowInZ ( z);
			if (row.type != TerrainRowType.TERRAIN)
				continue;
			
			for (int x = xInit; x < xEnd; ++x)
			{
				BlockInfo blockInfo = row.BlockInfoInX (x);
				
				if (blockInfo.type == TerrainBlockType.OBSTACLE)
					continue;
				
				// Random.Range(0, 100) gives 0..99, so values 71..99 add the block, a 29% chance
				// for each.
				if (Random.Range ( 0, 100) > 70) {
					attackBlocks.Add (blockInfo);
				}
			}
		}

		player.currentBlockInfo = lastTargetBlock;
	}

	public override void ReceiveExecutePower (List<BlockInfo> blocks)
	{
		attackBlocks.Clear ();
		attackBlocks = blocks;
		StartCoroutine ("CommonRoutine");
		base.ReceiveExecutePower ();
	}
}
