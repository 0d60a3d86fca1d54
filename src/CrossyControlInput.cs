using UnityEngine;

/// <summary>
/// Controls the input behaviour using the mouse based on Android swipes. 
/// </summary>
public class CrossyControlInput : MonoBehaviour
{
	public static CrossyControlInput instance;

	public enum SwipeDirection { None = 0, Up, Down, Right, Left }
	private float startTime;
	private Vector2 startPos;
	private bool couldBeSwipeX;
	private bool couldBeSwipeY;
	public SwipeDirection lastSwipe;
	public float lastSwipeTime;
	/// <summary>
	/// A swipe must stay within this perpendicular drift.
	/// </summary>
	private float comfortZoneY = 150f;	// to detect swipes
	private float comfortZoneX = 150f;	// to detect swipes
	private float minSwipeDistY = 10f;	// to detect swipes
	private float minSwipeDistX = 5;	// to detect swipes
	public float maxSwipeTime = 2;		// how long a swipe can wait


	private void Awake(){
		instance = this;
	}
}
