/*
 * Base enemy bound to a row; removing it recycles it into its pool.
 */
using UnityEngine;

public class EnemieBehaviour : MonoBehaviour
{
	public int z;

	public EnemieRow row;

	public virtual void InitializeEnemie(int zPosition, int v)
	{
		z = zPosition;
		// The row at z must be an EnemieRow, or the cast throws.
		row = (EnemieRow)TerrainGenerator.instance.RowInZ(z);
	}

	public virtual void OnRecycle()
	{
		GetComponent<PoolItem>().Recycle();
	}

	public virtual void OnRemove()
	{
		OnRecycle();
	}
}
