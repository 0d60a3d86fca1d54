/*
 * Per-row state for moving obstacles: the spawned obstacles, their serialisable configs and the
 * clock they move by.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DynamicStuffGenerator
{
	public List<OnlineBehaviourDataBase> mObstacles;

	public List<DynamicObstacleBehaviour> currentObstacles;

	[NonSerialized]
	public List<DynamicObstacleData> obstaclesData;

	public float speed;

	public int zPosition;

	public float localTime;

	public GameObject water;

	public bool frozen;

	public bool started;

	/// <summary>
	/// With global time, every generator shares one clock: the predicting time when enabled,
	/// otherwise the online challenge's elapsed time. Without it, each generator uses its own
	/// localTime.
	/// </summary>
	public float currentTime
	{
		get
		{
			if (TerrainGenerator.instance.useGlobalTime)
			{
				if (TerrainGenerator.instance.usePredictingTime)
				{
					return TerrainGenerator.instance.predictingTime;
				}
				return OnlineManager.instance.challengeElapsedTime;
			}
			return localTime;
		}
	}

	/// <summary>
	/// Each live obstacle gets OnRemove before both lists are emptied.
	/// </summary>
	public virtual void OnRemoveGenerator()
	{
		foreach (DynamicObstacleBehaviour currentObstacle in currentObstacles)
		{
			currentObstacle.OnRemove();
		}
		currentObstacles.Clear();
		mObstacles.Clear();
	}

	public virtual DynamicObstacleBehaviour NearestVehicle(float x)
	{
		return null;
	}
}
