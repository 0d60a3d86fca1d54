/*
 * Floor mesh asset, tagged with the block position it fills.
 */
using UnityEngine;

public class WorldFloorData : ScriptableObject {

	[Header("Mesh del suelo")]
	public Mesh mesh;
	
	public FloorBlockPosition position;

	public WorldFloorData(){ }
}
