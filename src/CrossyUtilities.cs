using UnityEngine;
using static CrossyDirectionController;

/// <summary>
/// Grid helpers over TerrainGenerator's rows: the board is 9 blocks wide (x 0 to 8) with one row
/// per z. Blocks are the rows' own BlockInfo objects, as callers compare them by reference.
/// </summary>
public static class CrossyUtilities
{
	// Every row holds 9 blocks (TrunksRow, BasicRow.BlockInX).
	private const int boardWidth = 9;

	public static bool InsideLimits(int x)
	{
		return x >= 0 && x < boardWidth;
	}

	/// <summary>
	/// On the board and on a row whose blocks are built, since Block.UpdateBlocksAround uses the
	/// block's mBlock unchecked.
	/// </summary>
	public static bool InsideLimits(int x, int z)
	{
		BlockInfo block = GetBlock(x, z);
		return block != null && block.mBlock != null;
	}

	/// <summary>
	/// Null off the board or for a row not generated yet.
	/// </summary>
	public static BlockInfo GetBlock(int x, int z)
	{
		if (!InsideLimits(x))
		{
			return null;
		}
		BasicRow row = TerrainGenerator.instance.RowInZ(z);
		return (row != null && x < row.blocks.Count) ? row.BlockInfoInX(x) : null;
	}

	/// <summary>
	/// The neighbour of (x, z) one step away, with the steps of CrossyController.UpdateNextPos; null
	/// off the board and for None.
	/// </summary>
	public static BlockInfo NextCubeInSwipeDirection(SwipeDirection direction, int x, int z)
	{
		switch (direction)
		{
		case SwipeDirection.Up:
			z++;
			break;
		case SwipeDirection.Down:
			z--;
			break;
		case SwipeDirection.Right:
			x++;
			break;
		case SwipeDirection.Left:
			x--;
			break;
		default:
			return null;
		}
		return GetBlock(x, z);
	}

	public static BlockInfo GetNextBlockInDirection(SwipeDirection direction, BlockInfo from)
	{
		return from == null ? null : NextCubeInSwipeDirection(direction, from.x, from.z);
	}

	/// <summary>
	/// There is a built block next to from in that direction; whether it can be entered is left to
	/// the caller (its type, isFree).
	/// </summary>
	public static bool IsBlockAvailable(SwipeDirection direction, BlockInfo from)
	{
		BlockInfo next = GetNextBlockInDirection(direction, from);
		return next != null && next.mBlock != null;
	}

	/// <summary>
	/// Breaks what lives off the grid within range (flat distance) of position, as force selects:
	/// creepers explode, log blocks over the columns in range break as under a creeper blast, and
	/// vehicles on road rows blow up. Grid obstacles are left to Block.BreakBlock. A creeper set
	/// off by a character counts as a character attack, by anything else as a creeper attack.
	/// sendNetworkEvent: OnlineManager has no message for these breaks (each client replays the
	/// power that caused them), so nothing is sent either way.
	/// </summary>
	public static void BreakOtherObstacles(Vector3 position, float range, BREAK_TYPE type, BREAK_FORCE force, bool sendNetworkEvent)
	{
		if ((force & BREAK_FORCE.CREEPERS) == BREAK_FORCE.CREEPERS)
		{
			CREEPER_EXPLODE_REASON reason = (type == BREAK_TYPE.CHARACTER) ? CREEPER_EXPLODE_REASON.CHARACTER_ATTACK : CREEPER_EXPLODE_REASON.CREEPER_ATTACK;
			// A copy, as each blast can set off and remove other creepers.
			foreach (CreeperBehaviour creeper in CreeperManager.instance.currentCreepers.ToArray())
			{
				if (InRange(creeper.transform.position, position, range))
				{
					creeper.Explode(reason);
				}
			}
		}
		bool trunks = (force & BREAK_FORCE.TRUNKS) == BREAK_FORCE.TRUNKS;
		bool vehicles = (force & BREAK_FORCE.VEHICLES) == BREAK_FORCE.VEHICLES;
		if (!trunks && !vehicles)
		{
			return;
		}
		foreach (BasicRow row in TerrainGenerator.instance.currentRows.ToArray())
		{
			if (Mathf.Abs(row.zPosition - position.z) > range)
			{
				continue;
			}
			if (trunks && row is TrunksRow)
			{
				// Logs drift past the board's edges, so columns are not limited to 0 to 8.
				for (int x = Mathf.CeilToInt(position.x - range); x <= Mathf.FloorToInt(position.x + range); x++)
				{
					if (InRange(new Vector3(x, 0f, row.zPosition), position, range))
					{
						((TrunksRow)row).controller.OnExplode(x);
					}
				}
			}
			if (vehicles && row is RoadRow)
			{
				foreach (DynamicObstacleBehaviour vehicle in ((RoadRow)row).controller.currentObstacles.ToArray())
				{
					if (vehicle.gameObject.activeSelf && InRange(vehicle.transform.position, position, range))
					{
						// As when a shot hits a car (CarBehaviour).
						PoolItem explosion = PoolManager.Spawn("miniExplosion");
						explosion.trans.position = vehicle.transform.position + Vector3.up;
						AudioManager.instance.PlayClip("Characters", "destroyObstacle");
						vehicle.GetComponent<PoolItem>().Recycle();
					}
				}
			}
		}
	}

	private static bool InRange(Vector3 a, Vector3 b, float range)
	{
		float dx = a.x - b.x;
		float dz = a.z - b.z;
		return dx * dx + dz * dz <= range * range;
	}
}
