/*
 * Row configuration that hands out new random values for moving obstacles every time one of its
 * properties is read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DynamicRowData : BasicRowData
{
	public List<float> speedOptions;

	public List<DynamicObstacleData> obstacles;

	public AnimationCurve distanceBetweenObstacles;

	public float extraDistanceBetweenObstacles;

	private System.Random random = new System.Random();

	/// <summary>
	/// Curve value at the generator's current z plus a whole number from 1 to
	/// extraDistanceBetweenObstacles − 1. With an extra distance of 4 it adds 1, 2 or 3; the extra
	/// distance must be at least 1.
	/// </summary>
	public float distanceBetweenObstaclesValue => distanceBetweenObstacles.Evaluate(TerrainGenerator.instance.zPosition) + random.Next(1, (int)extraDistanceBetweenObstacles);

	/// <summary>
	/// Next(-100, 100) yields 100 negative and 100 non-negative values, and Mathf.Sign maps 0 to
	/// +1, so both directions are equally likely.
	/// </summary>
	public float randomSpeed => Mathf.Sign(random.Next(-100, 100)) * speedOptions[random.Next(0, speedOptions.Count)];

	public DynamicObstacleData randomObstacle => obstacles[random.Next(0, obstacles.Count)];
}
