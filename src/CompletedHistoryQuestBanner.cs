/*
 * Banner for a finished story quest, with two exits. HideRetarded closes the finish window and,
 * after 0.3 s, returns to the play menu in normal mode. StartNext resets the scene and starts the
 * next story quest on the last terrain.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompletedHistoryQuestBanner : BannerBase {

	public Image medalIcon;
	public Animator medalAnim;
	public Text currentQuestLbl;

	public override void OnShow (VerticalLayoutGroup vlg)
	{
		AudioManager.instance.PlayClip ("Effects", "takeDiamonds");
		PoolItem poolitem = PoolManager.Spawn ("WinDiamondsEffect");
		medalAnim.Play ("bright");
		if (HistoryManager.instance.currentQuest.hQuest.questType == HistoryQuestType.SECRET_SKIN) {
			medalIcon.sprite = HistoryManager.instance.secretSkinMedalSprite;
		} else {
			medalIcon.sprite = HistoryManager.instance.currentQuest.questTypeIcon.sprite;
		}
		// Shows progress as current over total; for example, the second of six quests shows "2/6".
		currentQuestLbl.text = HistoryManager.instance.currentPack.current.ToString () + "/" + HistoryManager.instance.currentPack.quests.Count.ToString ();

		description.text = HistoryManager.instance.currentQuest.hQuest.reward.ToString ();
		base.OnShow (vlg);
	}

	public void HideRetarded ()
	{
		FinishWindow.instance.OnHideWindow ();
		// OnHidden runs by name after the delay, so renaming it breaks this call.
		Invoke ("OnHidden", 0.3f);
	}

	public void OnHidden ()
	{
		// The game type is put back to Normal before the scene is reset and the play menu is
		// shown.
		VariablesGenerales.gameType = GameType.Normal;
		FinishWindow.instance.window.SetActive (false);
		// The quest HUD goes with the run, as on the finish window's way back to the menu.
		PlayingHistoryWindow.instance.OnHideWindow ();
		GameController.instance.InitScene ();
		MenuManager.instance.ShowMenu ((int)MenuType.PLAYING);
	}

	public void PlayNextButton()
	{
		StartNext ();
	}

	public void StartNext ()
	{
		// The steps run in order: close the finish window, reset the scene, switch to History with
		// terrain time off, reuse the last terrain, start play, show the quest HUD, then start the
		// quest.
		GAController.instance.OnTutorialStep (3, "1");
		MenuManager.instance.HideDiamonds ();
		FinishWindow.instance.OnHideWindow ();
		TrainingManager.instance.OnFinishPlaying ();
		GameController.instance.InitScene ();
		VariablesGenerales.gameType = GameType.History;
		TerrainGenerator.instance.useGlobalTime = false;
		TerrainGenerator.instance.UseLastTerrain ();
		GameController.instance.OnStartPlaying ();
		PlayingHistoryWindow.instance.OnShowWindow ();
		HistoryManager.instance.StartPlayingQuest ();
	}
}
