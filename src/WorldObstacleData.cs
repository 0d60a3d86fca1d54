using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One obstacle of a world: its model, where it may stand and how often it comes up. Default
/// obstacles share the OBSTACLE_DEFAULT pool prefab and take this mesh; others have a prefab of
/// their own.
/// </summary>
public class WorldObstacleData : ScriptableObject {

	public int obstacleID;

	[Header("Nombre del obstaculo")]
	public string obstacleName;

	[Header("Mesh del obstaculo")]
	public Mesh mesh;
	public bool isDefault = true;
	public PoolItemType poolType = PoolItemType.OBSTACLE_DEFAULT;

	[Header("Importancia del obstaculo")]
	public WorldObstaclePriority priority;

	// Column bands it may stand in, and the first generated row it may appear on.
	[BitMask(typeof(WorldObstaclePosition))]
	public WorldObstaclePosition positions = WorldObstaclePosition.LEFT | WorldObstaclePosition.CENTER | WorldObstaclePosition.RIGHT;
	public int minRow;

	public float height = 0.5f;
	// Default obstacles turn by the angle, or one of the angles when randomAngle is set; others
	// use euler.
	public float angle;
	public bool randomAngle;
	public List<float> angles;
	public Vector3 euler;

	public bool hasParticles;
	public string particlesName;
	public Vector3 particlesOffset;

	public bool IsAvailable(int row, WorldObstaclePosition pos)
	{
		return row >= minRow && (positions & pos) != 0;
	}

	/// <summary>
	/// As in WorldDetailData: the list is used only when randomAngle is set and it is not empty.
	/// </summary>
	public float randomAngleValue {
		get
		{
			if (this.randomAngle && this.angles != null && this.angles.Count > 0)
			{
				return this.angles[UnityEngine.Random.Range(0, this.angles.Count)];
			}
			return this.angle;
		}
	}
}
