/*
 * Singleton, set in Awake, for placing diamond and cage pickups. OnNewCubeGrown skips online
 * challenges and tests blocks with no obstacle, water or pickup against a chance taken from
 * diamondsCurve at the player's z, times 4. CreateDiamondAt and CreateCageAt spawn pooled objects
 * on a block and do nothing when the block has no mBlock.
 */
using UnityEngine;
using DG.Tweening;


public class DiamondsController : MonoBehaviour {

	public static DiamondsController instance;
	/* Probabilidad de aparición del diamante */
	public AnimationCurve diamondsCurve;
	public AnimationCurve cagesCurve;
	public GameObject takeDiamondUI;
	public Animation takeDiamondAnim;
	public float diamondPosibilities = 0.013f;
	public float cagePosibilities = 0.003f;
	public float diamondPosibilityOnGrown = 0.6f;

	void Awake(){
		instance = this;
		Debug.Log (transform.name);
	}

	public void OnNewCubeGrown(BlockInfo coi){
		if (VariablesGenerales.gameType == GameType.OnlineChallenge)
			return;
		if (!coi.mBlock.hasObstacle && !coi.mBlock.isWater && !coi.mBlock.isPickUp && UnityEngine.Random.value < diamondsCurve.Evaluate(PlayersManager.instance.player.currentBlockInfo.z) * 4) {
			
		}
	}

	public void OnTakenDiamond(int addCoins){
	}

	public void HideTakenDiamondUI(){
	}

	public void CreateDiamondAt(BlockInfo ci){
		if (ci.mBlock == null)
			return;
		PoolItem diamond = PoolManager.Spawn("diamond");
		// Placed 0.05 up and 0.05 toward -z from the block centre and stored as the block's
		// pickup; cages are not stored this way.
		diamond.trans.position = ci.pos + Vector3.up * 0.05f + -Vector3.forward * 0.05f;
		ci.mBlock.pickup = diamond.gameObject;
	}

	private void CreateCageAt(BlockInfo ci){
		if (ci.mBlock == null)
			return;
		PoolItem cage = PoolManager.Spawn("cage");
		cage.trans.position = ci.pos;
	}
}
