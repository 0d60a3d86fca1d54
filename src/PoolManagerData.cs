/*
 * Serializable asset that counts how often each pool name is requested. Init must run before
 * AddItem on an asset whose list was never set. AddItem creates a zero-count entry the first time
 * it sees a name and then increments that entry, so each name appears once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PoolManagerData : ScriptableObject {

	public List<PoolItemData> items;

	public PoolManagerData() {
	}

	public void Init () {

		if (items == null) {
			items = new List<PoolItemData>();
		}
	}

	public void AddItem ( string pName ) {

		if (!items.Exists((PoolItemData i) => i.poolName.Equals(pName))) {
			items.Add (new PoolItemData(pName));
		}
		// A new name therefore ends at 1 after its first call.
		items.Find((PoolItemData p) => p.poolName.Equals(pName)).amount++;
	}

	[ContextMenu("UpdateData")]
	public void UpdateData () {
	}

	[ContextMenu("SortByAmount")]
	public void SortByAmount () {
	}
}

[System.Serializable]
public class PoolItemData {

	public string poolName;
	public int amount;

	public PoolItemData ( string name ) {
		this.poolName = name;
		this.amount = 0;
	}
}
