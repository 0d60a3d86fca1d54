/*
 * Places presents or diamond pickups on random free terrain blocks near a point four units ahead
 * of the player. ExecuteKame locks swiping and, if hasAnimation is set, plays "attack" with slow
 * camera follow. It then gathers candidates from the current rows and places up to the skin's
 * powerAmount items, using each block at most once. It finishes in place and resets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SantaComponent : ControlledHabilitie
{
    public GameObject presentPrefab;

	public bool hasAnimation;
	public bool hasPresent=true;
	public override void OnInitCharacter()
	{
		base.OnInitCharacter ();
	}
    public override void ResetPower ()
    {
        player.scaring = false;
        player.canswipe = true;
        CameraMovement.instance.slowFollow = false;
		if (hasAnimation) {
			GetComponent<Animation> ().Play ("idle");
		}
        StopAllCoroutines ();
    }


    public IEnumerator ExecuteKame()
    {
        player.canswipe = false;
        player.scaring = true;
		if (hasAnimation) {
	        CameraMovement.instance.slowFollow = true;
	        GetComponent<Animation> ().Play ("attack");
	        yield return new WaitForSeconds (GetComponent<Animation>()["attack"].length);
	        CameraMovement.instance.slowFollow = false;
		} 
		else {
			// Without the animation it still yields one frame.
			yield return null;
		}
        List<BlockInfo> blocks = new List<BlockInfo> ();
        foreach (BasicRow row in TerrainGenerator.instance.currentRows) {
			foreach (BlockInfo cBlock in row.blocks) {
				// Only blocks within 3 units of the player's position plus 4 forward count, and only
				// those with a block object.
				if (row.type == TerrainRowType.TERRAIN && cBlock.mBlock != null && !(cBlock.mBlock.hasObstacle || cBlock.mBlock.isPickUp) && (Vector3.Distance (cBlock.pos, player.transform.position + Vector3.forward*4) < 3)) {
					blocks.Add (cBlock);
				}
			}
        }
		if (hasPresent) {
			// Stops at powerAmount or when candidates run out: powerAmount 3 with two candidates
			// places two presents.
			for (int i = 0; i < MarketController.instance.GetItemByID (player.skinID).powerAmount && blocks.Count > 0; i++) {
				BlockInfo block = blocks [Random.Range (0, blocks.Count)];
				if (block.mBlock == null) {
					continue;
				}
				// Presents are instantiated, not pooled, and are told which block they sit on
				// through curCube.
				GameObject present = GameObject.Instantiate (presentPrefab);
				present.GetComponent<PresentScript> ().curCube = block;
				present.transform.position = block.pos + Vector3.up * 0.5f;
				PoolItem m = PoolManager.Spawn ("miniExplosion");
				m.trans.position = block.pos + Vector3.up * 0.5f;
				// Removing the used block keeps the next random pick off it.
				blocks.Remove (block);
			}
		} else {
			for (int i = 0; i < MarketController.instance.GetItemByID (player.skinID).powerAmount && blocks.Count > 0; i++) {
				BlockInfo block = blocks [Random.Range (0, blocks.Count)];
				if (block.mBlock == null) {
					continue;
				}
				PickUpsManager.instance.CreatePickUp (block, PickUpType.DIAMOND);
				blocks.Remove (block);
			}
		}
        // lastTargetBlock is still the block set by OnStartPower, so the player stays put.
        OnFinishedPower ();
		ResetPower ();
    }

}
