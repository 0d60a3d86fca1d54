/*
 * A vehicle that player attacks can destroy: a hit from a collider tagged shoot, espada or
 * other_shoot spawns a small explosion one unit above it and returns the vehicle to its pool.
 */
using UnityEngine;

public class CarBehaviour : VehicleBehaviour
{
	public void SetEuler(Vector3 v)
	{
		transform.eulerAngles = v;
	}

	private void OnTriggerEnter(Collider col)
	{
		if (col.tag == "shoot" || col.tag == "espada" || col.tag == "other_shoot")
		{
			PoolItem poolItem = PoolManager.Spawn("miniExplosion");
			poolItem.trans.position = transform.position + Vector3.up * 1f;
			GetComponent<PoolItem>().Recycle();
			// Shots are recycled too, through their own PoolItem or their parent's; espada
			// colliders are left alone.
			if (col.tag == "shoot" || col.tag == "other_shoot")
			{
				if (col.GetComponent<PoolItem>())
				{
					col.GetComponent<PoolItem>().Recycle();
				}
				else if (col.transform.parent != null && col.transform.parent.GetComponent<PoolItem>())
				{
					col.transform.parent.GetComponent<PoolItem>().Recycle();
				}
			}
		}
	}
}
