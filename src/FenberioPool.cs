using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools by PoolItemType for the terrain: grass cubes, obstacles, details and logs. The scene
/// lists one prefab per type in prefabs (its PoolData.type names the type). Spawn hands out a
/// recycled copy before making a new one; Recycle takes copies back inactive.
/// </summary>
public class FenberioPool : MonoBehaviour
{
	public static FenberioPool instance;

	public List<PoolData> prefabs;

	private readonly Dictionary<PoolItemType, Stack<PoolData>> idle = new Dictionary<PoolItemType, Stack<PoolData>>();
	private readonly List<PoolData> made = new List<PoolData>();

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Null, with an error logged, for a type that has no prefab.
	/// </summary>
	public PoolData Spawn(PoolItemType type, Vector3 position, Quaternion rotation)
	{
		PoolData prefab = prefabs.Find(p => p != null && p.type == type);
		if (prefab == null)
		{
			Debug.LogError("FenberioPool: no prefab for " + type);
			return null;
		}
		PoolData item = null;
		Stack<PoolData> free;
		if (idle.TryGetValue(type, out free))
		{
			// Copies destroyed with their scene or a parent read as null and are skipped.
			while (free.Count > 0 && item == null)
			{
				item = free.Pop();
			}
		}
		if (item == null)
		{
			item = Instantiate(prefab.gameObject).GetComponent<PoolData>();
			item.name = prefab.name;
			made.RemoveAll(m => m == null);
			made.Add(item);
		}
		item.inPool = false;
		Transform t = item.transform;
		// Unparented and back to the prefab's scale, as a reused copy may have been left under a
		// block or rescaled.
		t.SetParent(null);
		t.localScale = prefab.transform.localScale;
		t.position = position;
		t.rotation = rotation;
		item.gameObject.SetActive(true);
		return item;
	}

	/// <summary>
	/// Hides the copy and keeps it for the next Spawn of its type; it keeps its parent. A second
	/// call before that does nothing.
	/// </summary>
	public void Recycle(PoolData item)
	{
		if (item == null || item.inPool)
		{
			return;
		}
		item.inPool = true;
		item.gameObject.SetActive(false);
		Stack<PoolData> free;
		if (!idle.TryGetValue(item.type, out free))
		{
			free = new Stack<PoolData>();
			idle[item.type] = free;
		}
		free.Push(item);
	}

	public void RecycleAll()
	{
		made.RemoveAll(m => m == null);
		foreach (PoolData item in made.ToArray())
		{
			Recycle(item);
		}
	}
}
