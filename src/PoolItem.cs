using UnityEngine;

/// <summary>
/// A copy handed out by PoolManager. Recycle hides it and gives it back to the pool of its name;
/// it keeps its parent, so callers detach what must not be hidden with the parent.
/// </summary>
public class PoolItem : MonoBehaviour
{
	public Transform trans;

	// The pool this copy belongs to; null for an object placed in the scene, which Recycle only
	// hides. inPool: given back and not spawned since.
	internal string poolName;
	internal bool inPool;

	private void Awake()
	{
		trans = transform;
	}

	/// <summary>
	/// A second call before the next Spawn does nothing, so one shot hitting two things is given
	/// back once.
	/// </summary>
	public void Recycle()
	{
		if (inPool)
		{
			return;
		}
		inPool = poolName != null;
		gameObject.SetActive(false);
		PoolManager.GiveBack(this);
	}
}
