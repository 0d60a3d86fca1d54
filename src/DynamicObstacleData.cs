/*
 * Serializable per-size obstacle description that generators look up by size to get a pool type,
 * prefab name and Z scale.
 */
using System;
using SimpleJSON;
using UnityEngine;

[System.Serializable]
public class DynamicObstacleData {

	public int size;
	public float zScale;
	public string prefab_name;
	public PoolItemType poolType;

	public DynamicObstacleData () {
	}
}
