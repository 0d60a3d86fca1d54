/*
 * Describes one present slot: the diamonds it gives, whether it needs a video, and a countdown
 * worked out from a server finish time. Reading newPresent keeps canTake in step with that
 * countdown and asks the menu to recheck its alert whenever the value flips.
 */
using UnityEngine;

[System.Serializable]
public class PresentOption
{
	public int id;

	public int diamonds;

	public bool needVideo;

	public bool canTake;

	public string buttonTxt;

	public BannerBase banner;

	public GameObject alert;

	public double finishTime;

	public int leftTime;

	public bool newPresent
	{
		get
		{
			// The slot is takeable once the time is reached or passed; for example, finishTime
			// 1000 with server time 1010 gives a timer of -10.
			bool canTakeNow = timer <= 0;
			if (canTake != canTakeNow)
			{
				canTake = canTakeNow;
				MenuManager.instance.CheckShouldAlertPresent();
			}
			return canTake;
		}
	}

	public int timer
	{
		get
		{
			// The cast to int truncates toward zero, so 1000.0 − 940.6 = 59.4 gives 59.
			leftTime = (int)(finishTime - OnlineManager.instance.lastServerTime);
			return leftTime;
		}
	}
}
