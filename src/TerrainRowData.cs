/*
 * Holds a curve for the maximum stacked rows, sampled at the current row generation index and
 * rounded.
 */
using UnityEngine;

public class TerrainRowData : BasicRowData {

	public AnimationCurve maxStackRows;

	public TerrainRowData(){ }
	
	public int maxStackRowsValue{
		get{
			return Mathf.RoundToInt(maxStackRows.Evaluate(TerrainGenerator.instance.rowGenerationIndex));
		}
	}
}
