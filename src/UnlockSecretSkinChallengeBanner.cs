using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offers the secret-skin quest of the current world; TrainingManager sets the quest with SetSkin
/// before adding the banner.
/// </summary>
public class UnlockSecretSkinChallengeBanner : BannerBase
{
    public Text goalLabel;

    public HistoryQuest quest;

    public void SetSkin(HistoryQuest hq)
    {
        quest = hq;
        // A secret-skin quest is a distance goal (HistoryManager counts maxForwardDistance).
        goalLabel.text = hq.questVar.ToString();
    }

    /// <summary>
    /// The menu goes away while SecretSkinsController zooms on the cube and asks for the video; a
    /// cancelled video brings the menu back with ShowMenu(2).
    /// </summary>
    public void OnClickPlay()
    {
        MenuManager.instance.HideMenu();
        SecretSkinsController.instance.StartQuest(quest);
    }
}
