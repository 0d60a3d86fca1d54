/*
 * Runs the single-player menu and its start. OnShowWindow fills the window with banners in a fixed
 * order: record, a story banner chosen by HistoryManager, a secret skin challenge when one exists
 * for the current world, then the skin challenge video. StartPlaying starts an offline game,
 * either fresh or after a finished one, and OnFinishPlaying hides the playing UI.
 */
using UnityEngine;

public class TrainingManager : WindowBase
{
    public static TrainingManager instance;

    public GameObject startCollider, playingUI;

    private void Awake()
    {
        instance = this;
    }



    public override void OnShowWindow()
    {
        base.OnShowWindow();
       

        AddBanner(typeof(PlayRecordBanner));

        // Playable takes priority over unlockable, and if neither holds no story banner is added.
        // In both cases a world that isn't available gets the not-in-scenario banner instead.
        if (HistoryManager.instance.IsAvailableToPlay())
        {
            //In case is not the current scenario we have to pass the code through the condition in OnClickPlayHistory method.
            if (HistoryManager.instance.WorldAvailable())
            {
                AddBanner(typeof(HistoryModeBanner));
            }
            else
            {
                AddBanner(typeof(HistoryModeNotInCurrentScenarioBanner));
            }

        }
        else if (HistoryManager.instance.IsAvailableToUnlock())
        {
            //In case is not the current scenario we have to pass the code through the condition in OnClickPlayHistory method.
            if (HistoryManager.instance.WorldAvailable())
            {
                AddBanner(typeof(HistoryLockedVideoBanner));
            }
            else
            {
                AddBanner(typeof(HistoryModeNotInCurrentScenarioBanner));
            }
        }

        //Check if there is any secret skin the player may be interested
        HistoryQuest hq = HistoryManager.instance.GetAvailableSkinForCurrentWorld();
        if (hq != null)
        {
            // The shared banner from BannersManager gets the quest's skin before it is added.
            UnlockSecretSkinChallengeBanner banner = (UnlockSecretSkinChallengeBanner)BannersManager.instance.GetBanner(typeof(UnlockSecretSkinChallengeBanner));
            banner.SetSkin(hq);
            AddBanner(banner);
        }


        AddBanner(typeof(SkinChallengeVideoBanner));

        GoogleAnalyticsV4.instance.LogScreen("OnePlayer");
    }

    public override void OnHideWindow()
    {
        base.OnHideWindow();
    }

    public void StartPlaying()
    {
        // Both branches start an offline game on the last terrain with global time off, then reset
        // the score and show pause. Only the first hides the menu and shows diamonds. Only the
        // second, used after a finished game, first closes the finish window, rebuilds the scene
        // with InitScene and sets the game type to Normal.
        if (GameController.instance.gState != GameController.GameState.Finished)
        {
            MenuManager.instance.HideMenu();

            TerrainGenerator.instance.useGlobalTime = false;

            OnlineManager.instance.StartOffline();

            TerrainGenerator.instance.UseLastTerrain();

            GameController.instance.OnStartPlaying();
            playingUI.SetActive(true);

            MenuManager.instance.ShowDiamonds();

            ScoreManager.instance.Initialize();

            PauseController.instance.ShowPause(true);
        }
        else
        {
            FinishWindow.instance.OnHideWindow();
            TrainingManager.instance.OnFinishPlaying();

            GameController.instance.InitScene();
            playingUI.SetActive(true);


            VariablesGenerales.gameType = GameType.Normal;

            TerrainGenerator.instance.useGlobalTime = false;

            OnlineManager.instance.StartOffline();

            TerrainGenerator.instance.UseLastTerrain();

            GameController.instance.OnStartPlaying();

            ScoreManager.instance.Initialize();

            PauseController.instance.ShowPause(true);
        }

    }

    public void OnClickLeaderBoards()
    {
    }

    public void OnFinishPlaying()
    {
        playingUI.SetActive(false);
    }
}
