/*
 * Water row settings naming the river-fall effect, its sound and the platform explosion particles.
 */
using UnityEngine;

public class WaterRowData : DynamicRowData {

	public string fallRiverEffectName;
	public string fallRiverClipName;

	public string onExplodePlatformParticles;

	public WaterRowData(){ }
	
}
