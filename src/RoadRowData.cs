/*
 * Row data for road rows, adding nothing to DynamicRowData.
 */
using UnityEngine;

public class RoadRowData : DynamicRowData {
	public RoadRowData () {
	}
}
