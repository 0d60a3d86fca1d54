using UnityEngine;

/// <summary>
/// Marks a prefab of FenberioPool and its copies with the kind of pool they belong to.
/// </summary>
public class PoolData : MonoBehaviour
{
	public PoolItemType type;

	// Given back to FenberioPool and not spawned since.
	internal bool inPool;
}
