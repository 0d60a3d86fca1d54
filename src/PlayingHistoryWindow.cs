/*
 * Window shown during history mode play. Showing it activates its root object, runs the base show
 * and adds the current-quest banner; hiding it deactivates the root.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayingHistoryWindow : WindowBase {

	public static PlayingHistoryWindow instance;
	public HistoryCurrentQuestBanner banner;
	public GameObject window;

	void Awake ()
	{
		instance = this;
	}

	public override void OnShowWindow ()
	{
		window.SetActive (true);
		base.OnShowWindow ();
		AddBanner (typeof(HistoryCurrentQuestBanner));
	}

	public override void OnHideWindow ()
	{
		window.SetActive (false);
		base.OnHideWindow ();
	}


}
