/*
 * Keeps the list of live creepers and spawns new ones. CreateCreeper takes a creeper from the
 * pool, initializes it on the given block and records that block's z in lastCreeperZ. Each
 * creeper's RemoveCreeper calls OnRemoveCreeper to drop itself from the list, and OnRestartGame
 * removes every active creeper with a small explosion effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreeperManager : MonoBehaviour {

	public static CreeperManager instance;

	public float hugeCreeperValue;
	public List<CreeperBehaviour> currentCreepers;
	public int explodedCreepers;
	private int nextForwardDistanceForCreeper;
	public CREEPER_EXPLODE_REASON lastExplodedCreeperReason;
	public int lastCreeperZ;

	void Start () {
		instance = this;
		lastExplodedCreeperReason = CREEPER_EXPLODE_REASON.NONE;
		currentCreepers = new List<CreeperBehaviour> ();
	}

	public void CreateCreeper(BlockInfo coi){
		string title = "creeper";
		lastCreeperZ = coi.z;

		PoolItem creeper = PoolManager.Spawn (title);
		creeper.GetComponent<CreeperBehaviour> ().Initialize (coi);
		currentCreepers.Add(creeper.GetComponent<CreeperBehaviour> ());
	}

	public void OnRemoveCreeper(CreeperBehaviour cb){
		currentCreepers.Remove (cb);
	}

	public void OnRestartGame(){
		lastCreeperZ = 18;
		StopAllCoroutines ();
		// Runs backwards because RemoveCreeper removes the entry from this same list through
		// OnRemoveCreeper; Clear then drops any inactive leftovers.
		for(int i = currentCreepers.Count - 1; i >= 0; i--){
			if (currentCreepers [i].gameObject.activeSelf) {
				PoolItem explosion = PoolManager.Spawn ("miniExplosion");
				explosion.trans.position = currentCreepers [i].transform.position + Vector3.up * 1f;		
				currentCreepers [i].RemoveCreeper ();
			}
		}
		currentCreepers.Clear ();
	}
}
