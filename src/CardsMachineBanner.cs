/*
 * Banner that opens the card machine. Showing it first hides LeftDiamondsForMachineBanner if that
 * banner is open. Its button flickers only while the player holds at least 300 diamonds, and this
 * is checked again after each skin purchase. The banner is not shown once every skin is bought.
 */
using UnityEngine;

public class CardsMachineBanner : BannerBase
{
	public ButtonSpriteFlick flickButton;

	public override void OnShow(UnityEngine.UI.VerticalLayoutGroup vlg)
	{

		if (BannersManager.instance.GetBanner(typeof(LeftDiamondsForMachineBanner)).state==BannerState.OPENED){
			BannersManager.instance.GetBanner(typeof(LeftDiamondsForMachineBanner)).OnHide();
		}

		base.OnShow(vlg);

		if (OnlineManager.instance.yourPlayer.Diamonds >= 300) {
			flickButton.OnActive();
		}
	}

	public override void OnHide()
	{
		flickButton.OnDeactive();
		base.OnHide();
	}

	public override bool ShouldShow()
	{
		if(MarketController.instance.HasAllSkinsBought()){
			return false;
		}

		return true;
	}

	public void OnSkinBought(){
		
		if (OnlineManager.instance.yourPlayer.Diamonds >= 300) {
			flickButton.OnActive();
		}else{
			flickButton.OnDeactive();
		}

	}

	public void ClickOpen(){
		
		// Outside a finished game the machine opens directly. After a finished game, emojis,
		// opponent and result windows are cleared, the mode is reset to Normal and the scene
		// reinitialised before the menu and machine are shown.
		if (GameController.instance.gState != GameController.GameState.Finished){
			MachinePanel.instance.ShowMachine();
		}else{
			
			EmojisManager.instance.DisableSentEmoji();
			EmojisManager.instance.DisableReceivedEmoji();
			PlayersManager.instance.opponent.gameObject.SetActive(false);
			
			PlayingHistoryWindow.instance.OnHideWindow();
			VariablesGenerales.gameType = GameType.Normal;
			FinishWindow.instance.OnHideWindow();
			TrainingManager.instance.OnFinishPlaying();
			GameController.instance.InitScene();

			MenuManager.instance.ShowMenu(0);
			MachinePanel.instance.ShowMachine();
		}
	}
}
