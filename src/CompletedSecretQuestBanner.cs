/*
 * Banner for a finished secret quest. It brightens the medal on show and uses the same delayed
 * return to the play menu as the story quest banner.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompletedSecretQuestBanner : BannerBase {
	public Image medalIcon;
	public Animator medalAnim;

	public override void OnShow (VerticalLayoutGroup vlg)
	{
		medalAnim.Play ("bright");
		base.OnShow (vlg);
	}

	public void HideRetarded ()
	{
		FinishWindow.instance.OnHideWindow ();
		// OnHidden is invoked by name after the finish window has had 0.3 s to hide.
		Invoke ("OnHidden", 0.3f);
	}

	// Back to the play page, as after a story quest (CompletedHistoryQuestBanner.OnHidden).
	public void OnHidden ()
	{
		VariablesGenerales.gameType = GameType.Normal;
		PlayingHistoryWindow.instance.OnHideWindow ();
		GameController.instance.InitScene ();
		MenuManager.instance.ShowMenu ((int)MenuType.PLAYING);
	}
}
