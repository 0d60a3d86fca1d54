/*
 * One block of a floating platform. Activate binds it to a row z and a platform id, shows it, and
 * starts a per-frame coroutine that keeps blockIndex at the rounded X position. Landing checks
 * call UpdateDistanceFromPlayer to measure how far the block will be from a target X, and OnFinish
 * stops the coroutine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

public class PlatformBlockBehaviour : WorldElement {


    public int blockIndex;
    public int id;
    public float distance;

    public int platformID;
    public int z;
    public float height = 0.6f;
    public bool enabled;

    public GameObject pickup;

    public PlatformBlockBehaviour() {
	}

    public float baseHeight {
        get
        {
            // The row at z must be a TrunksRow that holds a platform with this platformID.
            return ((TrunksRow)TerrainGenerator.instance.RowInZ(this.z)).controller.GetTrunkByID(this.platformID).baseHeight;
        }
    }

    public void Activate(int z, int platformID) {
        this.enabled = true;
        this.z = z;
        this.platformID = platformID;

        Vector3 pos = this.transform.position;
        this.transform.position = pos;

        if (this.meshRenderer) {
            this.meshRenderer.enabled = true;
        }

        this.SetMaterial(TerrainGenerator.instance.currentWorld.diffuse_material);

		// Started by string name so that OnFinish can stop it by the same name.
		this.StartCoroutine ("UpdatePosition");

        //Pickups

        if (UnityEngine.Random.value > 0.95f 
            && VariablesGenerales.gameType != GameType.OnlineChallenge) {
			// Reached only on a roughly 5% roll outside online challenges. History mode spawns a
			// quest item, and only for pick-up quests. Every other mode spawns a diamond.
			if (VariablesGenerales.gameType == GameType.History) {
                if(HistoryManager.instance.currentQuest.hQuest.questType == HistoryQuestType.PICK_UP)
                {
					PickUpsManager.instance.CreatePickUp(this,PickUpType.QUEST_ITEM);
				}
			}
			else {
				PickUpsManager.instance.CreatePickUp(this,PickUpType.DIAMOND);
			}
		}
    }

	public void OnJump() {
	}

	IEnumerator UpdatePosition ()
	{
		while (true) {
			UpdatePositionNow();
			yield return null;
		}
	}

	public void UpdatePositionNow ()
	{
		blockIndex =  Mathf.RoundToInt(transform.position.x);
	}

	public void UpdateDistanceFromPlayer ( float x , int index , float speed ) {
		// Projects the block forward by the time one player step takes, plus 0.025 s. With
		// moveVelocity 10 and speed -2: (0.1 + 0.025) * 2 = 0.25 units to the left.
		float previousIndexTime = (1f / PlayersManager.instance.player.moveVelocity) + 0.025f;


		float position = transform.position.x;
		float dist = Mathf.Abs(previousIndexTime * speed);
		position += dist * Mathf.Sign(speed);

		// Absolute difference, so the distance is never negative.
		distance = Mathf.Max(x, position) - Mathf.Min(x, position);
	}

	public int FlexibleIndex () {
		return blockIndex;
	}

	public void OnFinish () {
        this.StopCoroutine("UpdatePosition");
	}
}
