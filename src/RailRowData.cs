/*
 * Row data for rail rows, adding nothing to DynamicRowData.
 */
using UnityEngine;

public class RailRowData : DynamicRowData {
	public RailRowData () {
	}
}
