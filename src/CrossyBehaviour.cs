using System;
using UnityEngine;
using static CrossyDirectionController;

/// <summary>
/// Grid walker shared by the player (CrossyController) and the creepers (CreeperBehaviour): the
/// block it stands on and the one it left, the log under it and the one it left, its facing and
/// its hop and turn speeds.
/// </summary>
public class CrossyBehaviour : MonoBehaviour
{
	public Transform mTrans;

	// Grid state is runtime only: it points into TerrainGenerator's rows and is never saved.
	[NonSerialized]
	public BlockInfo _currentBlockInfo;
	[NonSerialized]
	public BlockInfo beforeBlockInfo;

	public PlatformBlockBehaviour currentTrunk;
	public PlatformBlockBehaviour beforeTrunk;

	// Height of the feet above the block; a log or a power can change it for a while.
	public float baseHeight = 0.5f;
	// A plain hop lasts 1 / moveVelocity seconds. The player takes its own from the skin's
	// CharacterInformation; creepers keep the prefab's value.
	public float moveVelocity = 4f;
	// A turn lasts 1 / rotateVelocity seconds while moving and twice that standing still.
	public float rotateVelocity = 10f;
	public bool rotating;

	public SwipeDirection lastLookDirection = SwipeDirection.Up;
	public SwipeDirection movingDirection = SwipeDirection.None;
	public Vector3 stepFinishPosition;
	public CrossyControllerGroundState _groundState;

	public BlockInfo currentBlockInfo
	{
		get { return _currentBlockInfo; }
		set { _currentBlockInfo = value; }
	}

	/// <summary>
	/// Riding a log: the hops clear currentTrunk on take-off and set it on landing on one.
	/// </summary>
	public bool isInTrunk
	{
		get { return currentTrunk != null; }
	}

	/// <summary>
	/// One block in the given direction, in world units: Up is +z, Down -z, Right +x, Left -x,
	/// the same steps as CrossyController.UpdateNextPos. None does not move.
	/// </summary>
	public Vector3 GetMoveVector(SwipeDirection direction)
	{
		switch (direction)
		{
		case SwipeDirection.Up:
			return Vector3.forward;
		case SwipeDirection.Down:
			return Vector3.back;
		case SwipeDirection.Right:
			return Vector3.right;
		case SwipeDirection.Left:
			return Vector3.left;
		default:
			return Vector3.zero;
		}
	}
}
