/*
 * Turns pointer events on this UI object into swipe directions for the local player. OnPointerDown
 * arms a gesture and squashes the player, OnDrag turns the player toward the current direction,
 * and OnPointerUp classifies the whole gesture and starts a move. swipeState goes from none to
 * pressed to moved and back to none, and only a gesture begun while Playing with swipeState none
 * can move the player. The static instance lets CrossyController clear swipeState after a catapult
 * drop.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CrossyDirectionController : EventTrigger {

    public enum SwipeDirection
    {
        None,
        Up,
        Down,
        Right,
        Left,
    }

    public enum SwipeState
    { 
        pressed,
        moved,
        released,
        none
    }

	public static CrossyDirectionController instance;

	public Vector3 startMovePosition;
    public Vector3 finishMovePosition;
    public float startSwipeTime;
    public bool useViewport;
    public SwipeDirection lastSwipe;

    float swipeTimer;
    public SwipeState swipeState;
    public Vector2 pointDownPosition;

    public float minSwipeDistance = 0.05f;
    public float startMinSwipeDistance = 0.05f;

    // this must be calibrated with the device
    public float factorToMinSwipeDistance = 13f;

    void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        swipeState = SwipeState.none;
        // Scales the threshold with screen density, in pixels, never below 5. At 326 dpi it is
        // (int)(5 * 326 / 13) = 125. Screen.dpi is 0 when unknown, which gives 5.
        minSwipeDistance = Mathf.Max(5, (int)(5f * Screen.dpi / factorToMinSwipeDistance));
    }

    public bool canswipe = true;
    public override void OnPointerDown(PointerEventData eventData)
    {
		// A press counts only when the game allows movement, the player accepts swipes, the game
		// is Playing and no gesture is already active.
		if (GameController.instance.canMove && PlayersManager.instance.player.canswipe) 
		{
			if (GameController.instance.gState == GameController.GameState.Playing && swipeState == SwipeState.none) 
			{
                swipeState = SwipeState.pressed;
                pointDownPosition = eventData.position;

				PlayersManager.instance.player.ScaleBeforeJump();
			}
		}

        base.OnPointerDown(eventData);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        // The state is cleared before any early return, so every release ends the gesture.
        SwipeState previousState = swipeState;
        swipeState = SwipeState.none;

        if (PlayersManager.instance.player.canswipe == false)
            return;

        if (OnlineManager.instance.mustFinishMatch)
            return;

        if (previousState != SwipeState.pressed && previousState != SwipeState.moved)
            return;

        SwipeDirection direction = GetSwipeDirection(eventData.position);

        // Backward moves are ignored on rows with z of 5 or less.
        if (direction == SwipeDirection.Down && PlayersManager.instance.player.currentBlockInfo.z <= 5)
            return;

        var distance = Vector2.Distance(eventData.position, pointDownPosition);

        // A short release is a tap. Because neither axis difference can exceed the total distance,
        // GetSwipeDirection also returns Up there, so a tap always jumps forward.
        if (PlayersManager.instance.player.mState == CrossyController.CrossyControllerState.None)
        {
            if (distance > minSwipeDistance)
            {
                // The running turn is stopped by name before a new one starts, so two rotations
                // never fight.
                if (direction != PlayersManager.instance.player.lastLookDirection)
                {
                    PlayersManager.instance.player.rotating = false;
                    PlayersManager.instance.player.StopCoroutine("RotateToFaceDirection");
                    PlayersManager.instance.player.FaceNewDirection(direction);
                }
            }
            else
            {
                if (PlayersManager.instance.player.lastLookDirection != SwipeDirection.Up)
                    PlayersManager.instance.player.FaceNewDirection(SwipeDirection.Up);
            }
            PlayersManager.instance.player.MoveCharacterRoutine(direction);
        }

        base.OnPointerUp(eventData);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (PlayersManager.instance.player.canswipe == false)
            return;

        // Turns only during an armed gesture and only while the player state is None. Online
        // challenges send each new look direction.
        if (swipeState == SwipeState.pressed || swipeState == SwipeState.moved)
        {
            swipeState = SwipeState.moved;
            SwipeDirection dir = GetSwipeDirection(eventData.position);
            if (dir != PlayersManager.instance.player.lastLookDirection)
            {
                if (PlayersManager.instance.player.mState == CrossyController.CrossyControllerState.None)
                {
                    PlayersManager.instance.player.rotating = false;
                    PlayersManager.instance.player.StopCoroutine("RotateToFaceDirection");
                    PlayersManager.instance.player.FaceNewDirection(dir);
					if (VariablesGenerales.gameType == GameType.OnlineChallenge) 
					{
						OnlineManager.instance.SendLookDirectionBySocket ();
					}
                }
            }
        }

        base.OnDrag(eventData);
    }

    /// <summary>
    /// The larger axis wins and ties go to vertical. Below minSwipeDistance the result is Up. With
    /// a threshold of 125, moving 200 left and 50 up gives Left; 40 across and 60 down gives Up.
    /// Screen y grows upward.
    /// </summary>
    public SwipeDirection GetSwipeDirection(Vector2 position)
    {
        SwipeDirection direction = SwipeDirection.None;

        var xDif = Mathf.Abs(pointDownPosition.x - position.x);
        var yDif = Mathf.Abs(pointDownPosition.y - position.y);

        if (xDif > yDif)
        {
            if (xDif > minSwipeDistance)
            {
                //swipe right or left
                if (pointDownPosition.x > position.x)
                {
                    direction = SwipeDirection.Left;
                }
                else
                {
                    direction = SwipeDirection.Right;
                }
            }
            else
                direction = SwipeDirection.Up;
        }
        else if (yDif > minSwipeDistance)
        {
            //swipe up or down
            if (pointDownPosition.y > position.y)
            {
                direction = SwipeDirection.Down;
            }
            else
            {
                direction = SwipeDirection.Up;
            }
        }
        else
        {
            direction = SwipeDirection.Up;
        }

        return direction;
    }
}
