using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools by prefab name. The prefab of a name is the asset registered under that name in
/// Resources. Spawn hands out a recycled copy before making a new one; copies are scene objects,
/// so those destroyed with a scene are dropped.
/// </summary>
public static class PoolManager
{
	private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
	private static readonly Dictionary<string, Stack<PoolItem>> idle = new Dictionary<string, Stack<PoolItem>>();
	private static readonly List<PoolItem> made = new List<PoolItem>();

	/// <summary>
	/// At the prefab's own position and rotation, as a fresh copy would be.
	/// </summary>
	public static PoolItem Spawn(string name)
	{
		GameObject prefab = Prefab(name);
		return prefab == null ? null : Spawn(name, prefab.transform.position, prefab.transform.rotation);
	}

	public static PoolItem Spawn(string name, Vector3 position)
	{
		GameObject prefab = Prefab(name);
		return prefab == null ? null : Spawn(name, position, prefab.transform.rotation);
	}

	/// <summary>
	/// Null, with an error logged, for a name that has no prefab.
	/// </summary>
	public static PoolItem Spawn(string name, Vector3 position, Quaternion rotation)
	{
		GameObject prefab = Prefab(name);
		if (prefab == null)
		{
			return null;
		}
		PoolItem item = null;
		Stack<PoolItem> free;
		if (idle.TryGetValue(name, out free))
		{
			while (free.Count > 0 && item == null)
			{
				item = free.Pop();
			}
		}
		if (item == null)
		{
			GameObject copy = Object.Instantiate(prefab);
			copy.name = name;
			item = copy.GetComponent<PoolItem>();
			if (item == null)
			{
				item = copy.AddComponent<PoolItem>();
			}
			item.poolName = name;
			made.RemoveAll(m => m == null);
			made.Add(item);
		}
		item.inPool = false;
		item.trans = item.transform;
		// Unparented and back to the prefab's scale, as a reused copy may have been left under
		// another object or rescaled.
		item.trans.SetParent(null);
		item.trans.localScale = prefab.transform.localScale;
		item.trans.position = position;
		item.trans.rotation = rotation;
		item.gameObject.SetActive(true);
		return item;
	}

	/// <summary>
	/// Gives back every copy still out, e.g. before the game scene is loaded again.
	/// </summary>
	public static void RecicleAll()
	{
		made.RemoveAll(m => m == null);
		foreach (PoolItem item in made.ToArray())
		{
			item.Recycle();
		}
	}

	internal static void GiveBack(PoolItem item)
	{
		if (item.poolName == null)
		{
			return;
		}
		Stack<PoolItem> free;
		if (!idle.TryGetValue(item.poolName, out free))
		{
			free = new Stack<PoolItem>();
			idle[item.poolName] = free;
		}
		free.Push(item);
	}

	private static GameObject Prefab(string name)
	{
		GameObject prefab;
		if (!prefabs.TryGetValue(name, out prefab) || prefab == null)
		{
			prefab = Resources.Load(name) as GameObject;
			if (prefab == null)
			{
				Debug.LogError("PoolManager: no prefab registered as " + name);
				return null;
			}
			prefabs[name] = prefab;
		}
		return prefab;
	}
}
