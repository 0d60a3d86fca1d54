/*
 * Offers a rewarded video that completes the current story quest. The banner is only worth showing
 * while online with an ad ready. The video callbacks hide the waiting panel; on success they also
 * close the banner, report the reward, tell the server and force the quest complete locally.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompleteHistoryQuestWithVideoBanner : BannerBase {

	public Button videoButton;
	public RewardVideoButton adsHelper;

	public void OnClickComplete ()
	{
		ShowVideo ();
	}

	public void ShowVideo ()
	{
		// If no ad is ready, the click does nothing.
		if (AdsManager.instance.IsAdReady ()) {
			AdsManager.instance.ShowVideo (adsHelper.videoType);
		}
	}

	public override bool ShouldShow ()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			if (AdsManager.instance.IsAdReady ()) {
				return true;
			} else {
				return false;
			}
		} else {
			return false;
		}
	}

	public void OnVideoFinished ()
	{
		WaitingServerPanel.instance.Hide ();
		OnHide ();
		GAController.instance.OnAdFinished (false, "completeQuest", VideoType.COMPLETEQUEST);
		OnlineManager.instance.CompleteHistoryQuestWithVideo ();
		HistoryManager.instance.ForceComplete ();
	}

	/// <summary>
	/// On cancel the banner stays open and the quest is unchanged.
	/// </summary>
	public void OnVideoCancelled ()
	{
		WaitingServerPanel.instance.Hide ();
	}
}
