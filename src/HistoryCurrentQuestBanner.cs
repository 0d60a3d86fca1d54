/*
 * Before showing the banner, sets the background to 85% opacity and picks the icon by game mode.
 * In History mode it uses the secret-skin medal or the current quest's type icon. In SkinChallenge
 * mode it uses the challenge medal. Other modes keep the existing sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class HistoryCurrentQuestBanner : BannerBase{
	public Image icon;
    public Text infoLabel;

    public override void OnShow(VerticalLayoutGroup vlg) {
        backgroundImage.canvasRenderer.SetAlpha(.85f);
        if (VariablesGenerales.gameType == GameType.History) {
            if(HistoryManager.instance.currentQuest.hQuest.questType == HistoryQuestType.SECRET_SKIN) {
                icon.sprite = HistoryManager.instance.secretSkinMedalSprite;
            } else {
                icon.sprite = HistoryManager.instance.currentQuest.questTypeIcon.sprite;
            }
        } else if (VariablesGenerales.gameType == GameType.SkinChallenge) {
            icon.sprite = SkinChallengesController.instance.medalSprite;
        }
        base.OnShow(vlg);
    }
}
