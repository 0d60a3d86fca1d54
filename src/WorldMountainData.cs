using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class WorldMountainRowOption {
	public TerrainRowType rowType;
	
	/// <summary>
	/// The field is a bitmask, so one option can cover several positions.
	/// </summary>
	[BitMask(typeof(WorldObstacleRowOptionPosition))]
	public WorldObstacleRowOptionPosition position;
}

public class WorldMountainData : ScriptableObject {

	public int mountainID;

	[Header("Nombre de la montaña")]
    public string leftMountainName;
    public string rightMountainName;
	public float size;
	public Vector3 leftOffset;
	public Vector3 rightOffset;
    public float leftAngle;
    public float rightAngle;

    public bool hasMeshVariants;
    public List<Mesh> meshes;

	[BitMask(typeof(WorldMountainSide))]
	public WorldMountainSide mountainSide;
	
	[Header("Importancia de la montaña")]
	public WorldMountainPriority priority;
	
	[Header("Arquitectura de la montaña")]
	public TerrainRowType arquitecture;
	
	public List<WorldMountainRowOption> rows;
}
