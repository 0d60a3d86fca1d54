/*
 * Runs the session flow as a singleton. Start settles the social sign-in state and calls
 * ConnectToServer, whose LoadAccountRoutine waits for registration and extra data. It then updates
 * skins, shows the menu, finishes the loading bar, prepares the shop and builds the scene with
 * InitScene. gState drives canMove and guards OnLost, which acts only on a run that OnStartPlaying
 * set to Playing. InitScene rebuilds the terrain for the current game type and resets creepers and
 * pick-ups; OnSkinChange and OnRestartGame go through it too.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class GameController : MonoBehaviour
{
    public static GameController instance;
    public GameState _gameState;
    /// <summary>
    /// Property over _gameState; both are public, so a write through either changes the same state.
    /// </summary>
    public GameState gState { set { _gameState = value; } get { return _gameState; } }

    public int playTimes;
    public int totalPlayTimes;
    public GameObject loadingPanel;
    public GameObject title3D;

    public MarketItemInfo selectedSkinInfo;

    //Tiempo que estuvo sin internet
    public float startOfflineTime;
    /// <summary>
    /// Set only by OnLost, and only for modes that reach the record-mode finish window.
    /// </summary>
    public float lastDurationOffline;

    //Controlador de la posicion direccional
    public GameObject dirController;

    /// <summary>
    /// Mirrors the tutorial flag at each OnStartPlaying.
    /// </summary>
    public bool firstPlay = false;
    /// <summary>
    /// Movement is allowed while waiting to start and while playing; every other state blocks it,
    /// including none, which InitScene sets.
    /// </summary>
    public bool canMove
    {
        get
        {
            if ((gState == GameState.Playing) || (gState == GameState.WaitingToStart))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    public enum GameState
    {
        none,
        Menu,
        Market,
        Options,
        IAP,
        WaitingToStart,
        Playing,
        Finished
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Starts the sign-in flow only when the account picker was requested, clearing the request so
    /// it runs once. Otherwise the state is read from the current sign-in. ConnectToServer runs in
    /// both cases.
    /// </summary>
    void Start()
    {
        if (OnlineManager.instance.showAccountPicker)
        {
            SocialManager.instance.googleState = SocialManager.GoogleState.AUTHENTICATE;
            SocialManager.instance.LoginSocial();
            OnlineManager.instance.showAccountPicker = false;
        }

        // A reloaded scene keeps a sign-in made before it.
        else
            SocialManager.instance.googleState = Social.localUser.authenticated ? SocialManager.GoogleState.CONNECTED : SocialManager.GoogleState.NOTCONNECTED;

        ConnectToServer();
    }

    /// <summary>
    /// Resets the data state and shows the loading panel before the routine starts, so the routine
    /// never sees a state left over from an earlier attempt.
    /// </summary>
    public void ConnectToServer()
    {
        OnlineManager.instance.dataState = OnlineManager.DataState.none;
        LoadingPanel.instance.ShowWindow();
        StartCoroutine("LoadAccountRoutine");
    }

    /// <summary>
    /// Each yield on an OnlineManager coroutine waits for it to finish, and the dataState it leaves
    /// decides the branch. A failed registration ends the routine with the loading panel still
    /// shown. A failed extra-data fetch starts a new copy of this routine while this one runs on to
    /// its end.
    /// </summary>
    IEnumerator LoadAccountRoutine()
    {
        OnlineManager.instance.dataState = OnlineManager.DataState.registering;
        yield return OnlineManager.instance.StartCoroutine("Registering");

        if (OnlineManager.instance.dataState == OnlineManager.DataState.registered)
        {
            // register success
            yield return OnlineManager.instance.StartCoroutine("TryGetExtraData");

            if (OnlineManager.instance.dataState == OnlineManager.DataState.ok)
            {
                // success
                MarketController.instance.UpdateSkinsData();

                // The menu is shown before the loading bar completes and before the scene is
                // built, all behind the loading panel.
                yield return StartCoroutine(MenuManager.instance.ShowingMenu(2));

                yield return LoadingPanel.instance.StartCoroutine(LoadingPanel.instance.DoProgress(4, 4, 0.01f));

                //Preparar la tienda de skins
                MarketController.instance.PrepareShop();

                //Preparar la escena para que este lista para juego
                InitScene();

                // Runs after InitScene, on the rebuilt scene.
                if (HistoryManager.instance.tutorial)
                {
                    MenuManager.instance.PrepareTutorial();
                }
                LoadingPanel.instance.HideWindow();

                // Banners are refreshed after the loading panel is hidden, once per successful
                // load.
                foreach (BannerBase bg in BannersManager.instance.banners)
                {
                    bg.UpdateBanner();
                }

                HistoryManager.instance.UpdateHistoryBanners();
            }
            else
            {
                // repeat process with delay
                StartCoroutine("LoadAccountRoutine");
            }
        }

        bool test = true;
        if(test || HistoryManager.instance.tutorial)
            yield break;
        
        if(!OnlineManager.instance.paidUser && MobusiMediation.isInterstitialReady())
        {
            SettingsController.instance.MuteAudioAndMusic();
            MobusiMediation.ShowInterstitialWithZone("");
        }
        TapDaqController.instance.ShowForcedInterstitial();
    }

    /// <summary>
    /// gState goes to none first, so canMove is false and OnLost ignores deaths while the scene is
    /// rebuilt. Normal and History build the same way: world from the selected skin, fresh
    /// generation, then ReadTerrain of lastTerrain and player placement. An online challenge resets
    /// the camera and reads the server's terrain instead of generating. Neither challenge mode
    /// initialises the local player here. Any other game type only resets creepers and pick-ups.
    /// </summary>
    public void InitScene()
    {
        gState = GameState.none;

        switch(VariablesGenerales.gameType)
        {
            case GameType.Normal:
                TerrainGenerator.instance.SetWorld(MarketController.instance.currentSelection.currentInfo.worldType);
                TerrainGenerator.instance.ClearTerrain();
                TerrainGenerator.instance.GenerateTerrain(25, -1, false);
                TerrainGenerator.instance.ReadTerrain(TerrainGenerator.instance.lastTerrain.ToString());
                TerrainGenerator.instance.OnStartTerrain();
                PlayersManager.instance.player.Initialize(MarketController.instance.currentSelection.currentInfo, 5, 4);
                break;
            case GameType.History:
                TerrainGenerator.instance.SetWorld(MarketController.instance.currentSelection.currentInfo.worldType);
                TerrainGenerator.instance.ClearTerrain();
                TerrainGenerator.instance.GenerateTerrain(25, -1, false);
                TerrainGenerator.instance.ReadTerrain(TerrainGenerator.instance.lastTerrain.ToString());
                TerrainGenerator.instance.OnStartTerrain();
                PlayersManager.instance.player.Initialize(MarketController.instance.currentSelection.currentInfo, 5, 4);
                break;
            case GameType.OnlineChallenge:
                CameraMovement.instance.ResetCamera();
                TerrainGenerator.instance.SetWorld(OnlineManager.instance.challenge.world);
                TerrainGenerator.instance.ClearTerrain();
                TerrainGenerator.instance.ReadTerrain(OnlineManager.instance.lastTerrainData.ToString());
                TerrainGenerator.instance.OnStartTerrain();
                break;
            case GameType.SkinChallenge:
                TerrainGenerator.instance.SetWorld(SkinChallengesController.instance.curItem.worldType);
                TerrainGenerator.instance.ClearTerrain();
                TerrainGenerator.instance.GenerateTerrain(25, -1, false);
                TerrainGenerator.instance.ReadTerrain(TerrainGenerator.instance.lastTerrain.ToString());
                TerrainGenerator.instance.OnStartTerrain();
                break;
        }

        // Runs for every game type, after the terrain exists.
        CreeperManager.instance.OnRestartGame();
        PickUpsManager.instance.OnRestartGame();
    }

    /// <summary>
    /// Same rebuild as the Normal branch, but with different generation arguments and no
    /// ReadTerrain. gState, creepers and pick-ups are left as they are.
    /// </summary>
    public void UpdateScene()
    {
        TerrainGenerator.instance.SetWorld(MarketController.instance.currentSelection.currentInfo.worldType);
        TerrainGenerator.instance.ClearTerrain();
        TerrainGenerator.instance.GenerateTerrain(-1, -1, false);
        TerrainGenerator.instance.OnStartTerrain();
        PlayersManager.instance.player.Initialize(MarketController.instance.currentSelection.currentInfo, 5, 4);
    }

    //Se llama cuando se cambiar la skin del jugador
    public void OnSkinChange()
    {
        // A skin from another world needs the whole scene rebuilt; a skin from the same world only
        // reinitialises the player. Lighting is updated in both cases.
        if (TerrainGenerator.instance.currentWorld.world != MarketController.instance.currentSelection.currentInfo.worldType)
        {
            GameController.instance.InitScene();
        }
        else
        {
            PlayersManager.instance.player.Initialize(MarketController.instance.currentSelection.currentInfo, 5, 4);
        }

        TerrainGenerator.instance.UpdateLighting();
    }

    /// <summary>
    /// Opens a run: Playing lets OnLost act, and startOfflineTime marks the start used for
    /// lastDurationOffline. Special abilities start only in an online challenge.
    /// </summary>
    public void OnStartPlaying()
    {

        if (HistoryManager.instance.tutorial)
            firstPlay = true;
        else
            firstPlay = false;

        GoogleAnalyticsV4.instance.LogScreen("Gameplay");
        gState = GameState.Playing;
        MusicManager.instance.PlayMusic(true);

        dirController.SetActive(true);

        OnlineManager.instance.mustFinishMatch = false;

        startOfflineTime = Time.realtimeSinceStartup;
        CameraMovement.instance.StartCamera();

        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            SpecialHabilitiesManager.instance.OnStartPlaying();
        }

        // Shows the touch hint 2 s into the run, through Invoke by name.
        Invoke("ShowTutorialHandOnStart", 2);
    }

    public void ShowTutorialHandOnStart()
    {
        TutorialHand.instance.SetHand(TutorialHand.handState.TOUCH, HandPosition.CENTER, null);
    }

    /// <summary>
    /// Finished is set before anything else, so repeat calls return at the guard. The shared
    /// teardown runs for every mode. An online challenge then reports the death and returns. Skin
    /// challenges and history quests hand over to their controllers. Only the remaining modes
    /// measure the run, end offline mode and open the finish window.
    /// </summary>
    public void OnLost(DieType last)
    {
        // Solo si realmente estaba jugando.
        if (gState != GameState.Playing)
            return;
	
        gState = GameState.Finished;
        TutorialHand.instance.SetHand(TutorialHand.handState.HIDDEN, HandPosition.CENTER, null);
        OnlineManager.instance.yourPlayer.dieType = last;
        dirController.SetActive(false);
        CameraMovement.instance.Shake();
        MusicManager.instance.PlayMusic(false);
        CameraMovement.instance.stop = true;

        SpecialHabilitiesManager.instance.OnLost();

        //Logica modo online challenge
        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            OnlineManager.instance.challengeState = OnlineManager.OnlineChallengeState.died;
            OnlineManager.instance.SendDiedBySocket();
            EmojisManager.instance.SendDeadEmoji();
            return;
        }

        if(VariablesGenerales.gameType == GameType.SkinChallenge)
        {
            SkinChallengesController.instance.OnSkinChallengeFailed();
            return;
        }

        if(VariablesGenerales.gameType == GameType.History)
        {
            HistoryManager.instance.OnHistoryQuestFailed();
            return;
        }

        // Real time since OnStartPlaying: a start at 100 s and a loss at 160 s give 60.
        lastDurationOffline = Time.realtimeSinceStartup - startOfflineTime;

        //Cancelar modo offline
        OnlineManager.instance.EndOffline();
        FinishWindow.instance.OnFinishRecordMode();
    }

    /// <summary>
    /// Invoked by name (VersusWindow) once the loading panel has faded in over a finished duel, which
    /// already set the game type back to Normal: the duel's leftovers go, the normal scene is rebuilt
    /// (InitScene also resets creepers and pick-ups) and the menu shows as the panel fades out.
    /// </summary>
    public void OnRestartGame()
    {
        PlayersManager.instance.opponent.gameObject.SetActive(false);
        FinishWindow.instance.OnHideWindow();
        TrainingManager.instance.OnFinishPlaying();
        EmojisManager.instance.DisableSentEmoji();
        EmojisManager.instance.DisableReceivedEmoji();
        OnlineManager.instance.challengeState = OnlineManager.OnlineChallengeState.none;
        // InitScene branches on gameType, so Normal has to be set before it runs.
        VariablesGenerales.gameType = GameType.Normal;
        InitScene();
        MenuManager.instance.ShowMenu((int)MenuType.MENU);
        LoadingPanel.instance.HideWindow();
    }

    //Mostrar la tabla de lideres
    public void OnShowLeaderboard()
    {
        // Without a sign-in this only starts the login; the leaderboard does not open afterwards
        // from here.
        if (Social.localUser.authenticated)
            SocialManager.instance.ShowLeaderboards();
        else
            SocialManager.instance.LoginSocial();
    }

    //Se llama porque se mostraron los banners internos de la finish window
    public void OnShownFinishBanners()
    {
        //Log de analytics
        GoogleAnalyticsV4.instance.LogScreen("ScoreScreen");

        //Esconder la hand
        TutorialHand.instance.SetHand(TutorialHand.handState.HIDDEN, HandPosition.CENTER, null);

        // Each score screen counts as one play for both ad controllers.
        TapDaqController.instance.AddPlayCount();
        AdsManager.instance.AddPlayCount();
    }
}
