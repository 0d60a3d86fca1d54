/*
 * Serializable record of an enemy's id, attack duration and prefab name.
 */
using System;
using UnityEngine;

[System.Serializable]
public class EnemieData {
	public int id;
	public float attackDuration;
	public string prefab_name;
	public EnemieData () {
	}
}
