/*
 * Per-row enemy generator holding the live enemies and their attack schedules, timed by the same
 * clock rules as the obstacle generators.
 */
using System;
using System.Collections.Generic;

public class EnemieGenerator
{
	public List<EnemieAttackConfig> mEnemiesAttacks;

	public List<EnemieBehaviour> currentEnemies;

	[NonSerialized]
	public List<EnemieData> enemiesData;

	public int zPosition;

	public float localTime;

	public bool frozen;

	public bool started;

	/// <summary>
	/// With global time, this is the predicting time when enabled, otherwise the online challenge's
	/// elapsed time; without global time it is localTime.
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
	/// Enemies are removed first. Each schedule then drops its enemie reference so none points at a
	/// recycled object, and both lists are cleared.
	/// </summary>
	public virtual void OnRemoveGenerator()
	{
		foreach (EnemieBehaviour currentEnemy in currentEnemies)
		{
			currentEnemy.OnRemove();
		}
		foreach (EnemieAttackConfig mEnemiesAttack in mEnemiesAttacks)
		{
			mEnemiesAttack.enemie = null;
		}
		currentEnemies.Clear();
		mEnemiesAttacks.Clear();
	}

	public virtual void OnInitialize()
	{
	}

	public virtual EnemieBehaviour NearestEnemie(float x)
	{
		return null;
	}
}
