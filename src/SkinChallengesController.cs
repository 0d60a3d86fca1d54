using UnityEngine;
using DG.Tweening;

/// <summary>
/// "Try a locked skin": after a rewarded video (SkinChallengeVideoBanner or the finish window's
/// button) a run starts in the world of a random locked skin, played with that skin. Walking its
/// metersChallengue wins it for good; dying ends the challenge.
/// </summary>
public class SkinChallengesController : MonoBehaviour
{
    public static SkinChallengesController instance;

    // The skin of the current challenge.
    public MarketItemInfo curItem;
    // Icon of the challenge in the quest HUD (HistoryCurrentQuestBanner).
    public Sprite medalSprite;

    // True from the start of the run until it is won or lost, so it ends once.
    private bool playing;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Reached from the menu (the banner) or the finish window; both are closed, the scene is built
    /// in the skin's world (GameController.InitScene, SkinChallenge) and the run starts with the skin.
    /// </summary>
    public void OnVideoFinished()
    {
        curItem = MarketController.instance.GetRandomSkin();
        GAController.instance.OnAdFinished(false, curItem.name, VideoType.SKINCHALLENGE);

        MenuManager.instance.HideMenu();
        FinishWindow.instance.OnHideWindow();
        TrainingManager.instance.OnFinishPlaying();

        // Set before InitScene, which reads it to build the skin's world.
        VariablesGenerales.gameType = GameType.SkinChallenge;
        GameController.instance.InitScene();
        PlayersManager.instance.player.Initialize(curItem, 5, 4);

        TerrainGenerator.instance.useGlobalTime = false;
        TerrainGenerator.instance.UseLastTerrain();
        GameController.instance.OnStartPlaying();
        PlayingHistoryWindow.instance.OnShowWindow();
        PauseController.instance.ShowPause(true);

        playing = true;
        GetBanner().description.text = curItem.name;
        OnUpdatedQuestData(0);
    }

    /// <summary>
    /// No challenge without the video. The ad that was ready is used up, so the offers are checked
    /// again.
    /// </summary>
    public void OnVideoCancelled()
    {
        FinishWindow.instance.ShowSkinChallengeButton();
        BannerBase banner = BannersManager.instance.GetBanner(typeof(SkinChallengeVideoBanner));
        if (banner.state == BannerState.OPENED && !banner.ShouldShow())
            banner.OnHide();
    }

    /// <summary>
    /// Called with the best distance of every run; only a skin challenge being played counts it.
    /// </summary>
    public void OnUpdatedQuestData(int distance)
    {
        if (VariablesGenerales.gameType != GameType.SkinChallenge || !playing)
            return;

        int goal = curItem.metersChallengue;
        GetBanner().infoLabel.text = distance + "/" + goal + "   ";
        HistoryManager.instance.questProgressBar.DOKill();
        HistoryManager.instance.questProgressBar.DOValue(Mathf.Clamp01((float)distance / goal), 0.25f);

        if (distance >= goal)
        {
            playing = false;
            FinishWindow.instance.OnSkinChallengeFinished(true);
        }
    }

    public void OnSkinChallengeFailed()
    {
        playing = false;
        FinishWindow.instance.OnSkinChallengeFinished(false);
    }

    /// <summary>
    /// The skin is won: unlocked in the shop (with its new-skin mark) and saved to the account with
    /// the other owned skins.
    /// </summary>
    public void OnCompletedQuest()
    {
        MarketController.instance.OnGetSkinByMachine(curItem.id);
        MarketController.instance.SendSkinsToServer();
    }

    private HistoryCurrentQuestBanner GetBanner()
    {
        return (HistoryCurrentQuestBanner)BannersManager.instance.GetBanner(typeof(HistoryCurrentQuestBanner));
    }
}
