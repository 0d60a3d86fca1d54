/*
 * Banner offering a rewarded video that grants the run's reward again. OnShow displays and stores
 * the reward, ShouldShow decides whether the banner appears, the click opens a DUPLICATE video,
 * and OnVideoShown pays the stored reward, reports analytics and hides the banner.
 */
using UnityEngine;
using UnityEngine.UI;

public class DuplicateDiamondsBanner : BannerBase {

	public Text takenLabel;
	public int reward;
	public RewardVideoButton manager;
	#region implemented abstract members of BannerBase

	public override void OnShow (VerticalLayoutGroup vlg)
	{
		// Default mode uses the units picked up in the run; History uses the current quest's
		// reward.
		if (VariablesGenerales.gameType == default(GameType)) {
			takenLabel.text = PickUpsManager.instance.takenUnits.ToString ();
			reward = PickUpsManager.instance.takenUnits;
		} else if (VariablesGenerales.gameType == GameType.History) {
			takenLabel.text = HistoryManager.instance.currentQuest.hQuest.reward.ToString ();
			reward = HistoryManager.instance.currentQuest.hQuest.reward;
		}
		base.OnShow (vlg);
	}

	public void OnClickDuplicate(){
		ShowVideo ();
	}

	public override bool ShouldShow ()
	{
		if (!AdsManager.instance.IsAdReady ())
			return false;
		if (VariablesGenerales.gameType == default(GameType)) {
			// Default mode needs more than 15 units, so 16 shows the banner and 15 does not.
			// History always shows it, and other modes never do.
			if (PickUpsManager.instance.takenUnits > 15)
				return true;
			return false;
		}
		if (VariablesGenerales.gameType == GameType.History) {
			return true;
		}
		return false;
	}

	public void ShowVideo(){
		AdsManager.instance.ShowVideo (VideoType.DUPLICATE);
	}

	/// <summary>
	/// Pays the reward stored by OnShow, so OnShow must have run first.
	/// </summary>
	public void OnVideoShown(){
		GAController.instance.OnTutorialStep (3, "2");
		GAController.instance.OnAdFinished (false, reward.ToString (), VideoType.DUPLICATE);
		VirtualCurrency.instance.OnAddCurrency (reward);
		AudioManager.instance.PlayClip ("Effects", "takeDiamonds");
		PoolManager.Spawn ("WinDiamondsEffect");
		OnHide ();
	}
	#endregion
}
