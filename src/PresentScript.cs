/*
 * After a random 0.5–2 s delay, spawns a diamond pickup with a small explosion on its block, then
 * destroys itself either way. Nothing is spawned when the block is null or already flagged
 * isPickUp.
 */
using UnityEngine;

public class PresentScript : MonoBehaviour
{
	public BlockInfo curCube;

	private void Awake()
	{
		Invoke("CreateDiamond", Random.Range(0.5f, 2f));
	}

	public void CreateDiamond()
	{
		if (curCube != null && !curCube.mBlock.isPickUp)
		{
			PickUpsManager.instance.CreatePickUp(curCube, PickUpType.DIAMOND);
			PoolItem poolItem = PoolManager.Spawn("miniExplosion");
			poolItem.trans.position = curCube.playerPosition;
		}
		Object.Destroy(gameObject);
	}
}
