/*
 * Base for obstacles that move along a row; subclasses override the virtual hooks, which do
 * nothing here.
 */
using UnityEngine;

public class DynamicObstacleBehaviour : WorldElement
{
	public int size;

	public int zPos;

	public int id;

	public float jumpOffset;

	public virtual void Init(int z, int i = 0)
	{
		// Moves the object to the world origin and stores i as id.
		transform.position = Vector3.zero;
		id = i;
	}

	public virtual void UpdatePosition(float x)
	{
	}

	public virtual void OnRemove()
	{
	}

	public virtual bool IsPlayerInPlatform(CrossyController p)
	{
		return false;
	}
}
