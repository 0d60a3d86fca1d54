/*
 * Shows the end-of-game window and fills it with banners chosen by how the game ended: an online
 * challenge result, a normal record run, a skin challenge or a history quest. The skin challenge,
 * history and online finishers stop the camera and music and reset the player's power before the
 * window is activated. Banners are queued with AddBanner, and CheckForNewBanners adds free-diamond
 * and online-challenge offers. OnClickPlayButton and GoToSkinsPageFromFinishWindow leave the
 * window, hide the opponent, open a menu, reset gameType to Normal and rebuild the scene.
 */
using UnityEngine;
using DG.Tweening;

public class FinishWindow : WindowBase
{
    public static FinishWindow instance;
    public GameObject window, finishOpacity;
    public GameObject skinChallengeButton;

    void Awake()
    {
        instance = this;
    }

    public override void OnShowWindow()
    {
        base.OnShowWindow();
    }

    /// <summary>
    /// The result banner comes from comparing progress: equal gives a draw, higher a win (12
    /// against 9 wins), lower a loss.
    /// </summary>
    public void ShowWindow()
    {
        window.SetActive(true);
        
        ShowSkinChallengeButton();

        if(OnlineManager.instance.yourPlayer.progress == OnlineManager.instance.opponentPlayer.progress)
        {
            AddBanner(typeof(DrawOnlineChallengeBanner));
        }
        else if(OnlineManager.instance.yourPlayer.progress > OnlineManager.instance.opponentPlayer.progress)
        {
            AddBanner(typeof(WinOnlineChallengeBanner));
        }
        else
        {
            AddBanner(typeof(LostOnlineChallengeBanner));
        }

        // While gameType is OnlineChallenge this adds at most a free-diamonds banner and never the
        // online challenge offer.
        CheckForNewBanners();
    }

    public override void OnHideWindow()
    {
        base.OnHideWindow();
        window.SetActive(false);
    }

    public void OnClickPlayButton()
    {
        PlayersManager.instance.opponent.gameObject.SetActive(false);

        PlayingHistoryWindow.instance.OnHideWindow();
        GAController.instance.OnTutorialStep((int)TutorialStep.PrimerPlay, "6");

        OnHideWindow();
        TrainingManager.instance.OnFinishPlaying();

        // gameType is read here before it is reset below. Online games clear both emoji bubbles
        // and return to the main menu, while other games go to the playing menu.
        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            EmojisManager.instance.DisableSentEmoji();
            EmojisManager.instance.DisableReceivedEmoji();
            MenuManager.instance.ShowMenu((int)MenuType.MENU);
        }
        else
        {
            MenuManager.instance.ShowMenu((int)MenuType.PLAYING);
        }

        // Set before InitScene so the rebuilt scene starts as a normal game.
        VariablesGenerales.gameType = GameType.Normal;
        GameController.instance.InitScene();
    }

    public void GoToSkinsPageFromFinishWindow()
    {
        PlayersManager.instance.opponent.gameObject.SetActive(false);

        PlayingHistoryWindow.instance.OnHideWindow();
        OnHideWindow();
        TrainingManager.instance.OnFinishPlaying();

        // Both branches open the skins menu; the online one also clears the emoji bubbles.
        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            EmojisManager.instance.DisableSentEmoji();
            EmojisManager.instance.DisableReceivedEmoji();
            MenuManager.instance.ShowMenu((int)MenuType.SKINS);
        }
        else
        {
            MenuManager.instance.ShowMenu((int)MenuType.SKINS);
        }

        VariablesGenerales.gameType = GameType.Normal;
        GameController.instance.InitScene();
    }

    /// <summary>
    /// The button appears only when an ad is ready and some skin is still unbought.
    /// </summary>
    public void ShowSkinChallengeButton()
    {
        if (AdsManager.instance.IsAdReady())
        {
            if (MarketController.instance.HasAllSkinsBought())
            {
                skinChallengeButton.SetActive(false);
            }
            else
            {
                skinChallengeButton.SetActive(true);
            }
        }
        else
        {
            skinChallengeButton.SetActive(false);
        }
    }

    public void OnFinishRecordMode()
    {
        PauseController.instance.ShowPause(false);
        TutorialHand.instance.SetHand(TutorialHand.handState.HIDDEN, HandPosition.CENTER);

        // Clears banners left from an earlier finish before the new set is queued.
        HideBanners();

        window.SetActive(true);
        ShowSkinChallengeButton();
        MenuManager.instance.ShowDiamonds();

        if(ScoreManager.instance.NewScore())
        {
            AddBanner(typeof(NewRecordBanner));
        }

        AddBanner(typeof(PlayRecordBanner));

        CheckForNewBanners();

        // DuplicateDiamondsBanner is queued after the banners CheckForNewBanners adds.
        AddBanner(typeof(DuplicateDiamondsBanner));

        GameController.instance.OnShownFinishBanners();

        GAController.instance.OnFinishPlay(GameType.Normal);
    }

    public void OnSkinChallengeFinished(bool completed)
    {
        PauseController.instance.ShowPause(false);
        TutorialHand.instance.SetHand(TutorialHand.handState.HIDDEN, HandPosition.CENTER);

        GameController.instance.gState = GameController.GameState.Finished;
        CameraMovement.instance.cameraEnabled = false;
        MusicManager.instance.PlayMusic(false);

        MenuManager.instance.ShowDiamonds();

        SpecialHabilitiesManager.instance.OnLost();
        MusicManager.instance.PlayMusic(false);
        SpecialHabilitiesManager.instance.GetPower(PlayersManager.instance.player).ResetPower();

        window.SetActive(true);
        ShowSkinChallengeButton();
        base.OnShowWindow();

        // On success, SkinChallengesController is told about the completion before the completed
        // banner is queued.
        if (!completed)
        {
            AddBanner(typeof(FailedSkinChallengeQuestBanner));
            CheckForNewBanners();
        }
        else
        {
            SkinChallengesController.instance.OnCompletedQuest();
            AddBanner(typeof(CompletedSkinChallengeQuestBanner));
            CheckForNewBanners();
        }

        GAController.instance.OnFinishPlay(GameType.SkinChallenge);
        GameController.instance.OnShownFinishBanners();
    }

    public void OnHistoryFinished(bool completed)
    {
        PauseController.instance.ShowPause(false);
        GAController.instance.OnFinishPlay(GameType.History);
        TutorialHand.instance.SetHand(TutorialHand.handState.HIDDEN, HandPosition.CENTER);

        HistoryManager.instance.playing = false;

        GameController.instance.gState = GameController.GameState.Finished;
        CameraMovement.instance.cameraEnabled = false;
        MusicManager.instance.PlayMusic(false);

        MenuManager.instance.ShowDiamonds();

        SpecialHabilitiesManager.instance.OnLost();
        MusicManager.instance.PlayMusic(false);
        SpecialHabilitiesManager.instance.GetPower(PlayersManager.instance.player).ResetPower();

        window.SetActive(true);
        ShowSkinChallengeButton();
        base.OnShowWindow();

        if (!completed)
        {
            // OnFailedQuest runs before lastQuestTries is read below.
            HistoryManager.instance.OnFailedQuest();

            if(HistoryManager.instance.currentQuest.hQuest.questType != HistoryQuestType.SECRET_SKIN)
            {
                AddBanner(typeof(FailedHistoryQuestBanner));

                // More than two tries adds the video-completion offer and resets the count to 0,
                // so e.g. 3 shows it once and the count must climb past 2 again.
                if(HistoryManager.instance.lastQuestTries > 2)
                {
                    AddBanner(typeof(CompleteHistoryQuestWithVideoBanner));
                    HistoryManager.instance.lastQuestTries = 0;
                }

                CheckForNewBanners();
            }
            else
            {
                AddBanner(typeof(FailedSecretQuestBanner));
                CheckForNewBanners();
            }
        }

        else
        {
            HistoryManager.instance.OnCompletedQuest();

            if (HistoryManager.instance.currentQuest.hQuest.questType != HistoryQuestType.SECRET_SKIN)
            {
				// Quest id 6 gets the pack banner and a possible rate prompt instead of the
				// per-quest banner.
				if(HistoryManager.instance.currentQuest.hQuest.id == 6)
				{
					AddBanner(typeof(CompletedHistoryPackBanner));

					if (RateWindow.instance.ShouldShow())
					{
						RateWindow.instance.OnShowWindow();
					}

					AddBanner(typeof(DuplicateDiamondsBanner));
					CheckForNewBanners();
				}
				else
				{
					AddBanner(typeof(CompletedHistoryQuestBanner));
					AddBanner(typeof(DuplicateDiamondsBanner));
					CheckForNewBanners();
				}
            }
            else
            {
                AddBanner(typeof(CompletedSecretQuestBanner));

                // The secret quest's reward skin is granted through the market before
                // SecretSkinsController is notified.
                MarketController.instance.OnGetSkinByMachine(HistoryManager.instance.currentQuest.hQuest.reward);
                SecretSkinsController.instance.OnQuestCompleted();

                CheckForNewBanners();
            }
        }

        GameController.instance.OnShownFinishBanners();
    }

    /// <summary>
    /// At most one diamond banner is added, TakeFreeDiamonds taking precedence over the video one.
    /// The challenge offer appears when racha is above 0, or when racha and monto are both 0; racha
    /// 0 with monto 50 adds nothing.
    /// </summary>
    public void CheckForNewBanners()
    {
        if (BannersManager.instance.GetBanner(typeof(TakeFreeDiamondsBanner)).ShouldShow())
        {
            AddBanner(typeof(TakeFreeDiamondsBanner));
        }
        else if (BannersManager.instance.GetBanner(typeof(TakeFreeDiamondsVideoBanner)).ShouldShow())
        {
            AddBanner(typeof(TakeFreeDiamondsVideoBanner));
        }

        if (VariablesGenerales.gameType == GameType.OnlineChallenge )
        {
            return;
        }

        if (OnlineManager.instance.yourPlayer.racha > 0 ||
            (OnlineManager.instance.yourPlayer.racha == 0 && OnlineManager.instance.yourPlayer.monto == 0))
        {
            AddBanner(typeof(PlayOnlineChallengeBanner));
        }
    }

    public void OnOnlineChallengeFinished()
    {
        OnlineManager.instance.GetUserData();

        MenuManager.instance.ShowSuperiorBar();

        GameController.instance.gState = GameController.GameState.Finished;
        // Clears the challenge state so later code no longer treats a challenge as running.
        OnlineManager.instance.challengeState = OnlineManager.OnlineChallengeState.none;

        CameraMovement.instance.cameraEnabled = false;
        MusicManager.instance.PlayMusic(false);
        AudioManager.instance.PlayClip("hud", "bell");

        StartOnlineWindow.instance.HidePlayingUI();

        SpecialHabilitiesManager.instance.OnLost();
        MusicManager.instance.PlayMusic(false);
        EmojisManager.instance.HideBar();

        HUDController.instance.OnOnlineChallengeFinished();
        SpecialHabilitiesManager.instance.GetPower(PlayersManager.instance.player).ResetPower();

        // ShowWindow adds the result banner from both players' progress.
        ShowWindow();

        GAController.instance.OnFinishPlay(GameType.OnlineChallenge);
        GameController.instance.OnShownFinishBanners();
    }

    /// <summary>
    /// Unlike the normal finish, this sets no game state, shows no win, draw or loss banner and
    /// does not refresh the skin challenge button.
    /// </summary>
    public void OnOnlineChallengeFinishedByError()
    {
        MenuManager.instance.ShowSuperiorBar();

        CameraMovement.instance.cameraEnabled = false;
        MusicManager.instance.PlayMusic(false);

        StartOnlineWindow.instance.HidePlayingUI();

        SpecialHabilitiesManager.instance.OnLost();
        MusicManager.instance.PlayMusic(false);
        EmojisManager.instance.HideBar();

        HUDController.instance.OnOnlineChallengeFinished();
        SpecialHabilitiesManager.instance.GetPower(PlayersManager.instance.player).ResetPower();

        window.SetActive(true);

        CheckForNewBanners();

        GAController.instance.OnFinishPlay(GameType.OnlineChallenge);
        GameController.instance.OnShownFinishBanners();
    }
}
