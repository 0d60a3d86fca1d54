using UnityEngine;

/// <summary>
/// Weighted rolls for the priorities of the world data. The callers (WorldData.randomObstacle,
/// randomDetail, GetRandomMountainOfArquitecture) keep the items of the rolled priority and fall
/// back to the others when none has it. A priority therefore sets the share of draws its items
/// get together: NORMAL, the default every item has unless marked, the most (randomDetail falls
/// back to the first detail, so the default must win most rolls), HIGH less, LOW seldom. A few
/// HIGH items among many NORMAL ones thus each come up more often, LOW ones are rare.
/// </summary>
public static class MathUtilities
{
	private const float lowShare = 0.1f;
	private const float normalShare = 0.6f;

	public static WorldObstaclePriority GetObstaclePriority()
	{
		return Pick(WorldObstaclePriority.LOW, WorldObstaclePriority.NORMAL, WorldObstaclePriority.HIGH);
	}

	public static WorldDetailPriority GetDetailPriority()
	{
		return Pick(WorldDetailPriority.LOW, WorldDetailPriority.NORMAL, WorldDetailPriority.HIGH);
	}

	public static WorldMountainPriority GetMountainPriority()
	{
		return Pick(WorldMountainPriority.LOW, WorldMountainPriority.NORMAL, WorldMountainPriority.HIGH);
	}

	private static T Pick<T>(T low, T normal, T high)
	{
		float roll = Random.value;
		if (roll < lowShare)
		{
			return low;
		}
		return roll < lowShare + normalShare ? normal : high;
	}
}
