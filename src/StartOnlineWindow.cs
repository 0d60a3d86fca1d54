/*
 * Runs the online match intro. ShowWaitingBanners starts the search by hiding the menu, adding a
 * finding-opponent banner and zooming the camera in. Once a match is on, OnShowWindow runs
 * StartingMatch, which shows the opponent's trophies and streak for three seconds, returns the
 * camera and ends in OnHideWindow. OnHideWindow starts play and the challenge timer.
 * OnSearchCanceled undoes the waiting state and shows the menu again, and
 * FindAnotherOpponentFromFinishBanner clears a finished game before searching again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class StartOnlineWindow : WindowBase
{

    public static StartOnlineWindow instance;

    public GameObject playingUI, window, playersDataEmojis, randomSkinObject;
    public ParticleSystem effect;

    public Camera gameCam;

    public GameObject startEmoji1, startEmoji2;
    public Color emojiOpponentBackgroundColor, emojiYourPlayerBackgroundColor;

    public Text crowns1, crowns2, medals1, medals2;
    public Image background1, background2;

    void Awake()
    {
        instance = this;
    }

    public void ShowWaitingBanners()
    {
        base.OnShowWindow();

        MenuManager.instance.HideMenu();

        window.SetActive(true);

        // RectOffset takes left, right, top, bottom, so the banners sit 850 units below the top
        // while waiting; StartingMatch swaps this for 800 units at the bottom.
        bannersParent.padding = new RectOffset(0, 0, 850, 0);

        AddBanner(typeof(FindingOpponentBanner));
        StartCoroutine("CameraAnimationStart");
    }

    public void SetRandomSkinItem(bool set)
    {
        randomSkinObject.SetActive(set);
        if (set)
        {
            randomSkinObject.transform.position = new Vector3(5, 0.5f, 5);
        }
    }

    public void SetSecretSkinItem(bool set)
    {
        randomSkinObject.SetActive(set);
        if (set)
        {
            randomSkinObject.transform.position = new Vector3(4, 0.5f, 5);
        }
    }

    public override void OnShowWindow()
    {
        base.OnShowWindow();

        window.SetActive(true);

        //Set camera position
        gameCam.transform.localPosition = new Vector3(5.5f, 6, 1.3f);

        StartCoroutine("StartingMatch");

        GoogleAnalyticsV4.instance.LogScreen("StartOnline");
    }

    /// <summary>
    /// Moves the camera and zooms it to orthographic size 2 together over 0.5 s, waiting only on
    /// the zoom. Then the player turns to 180 degrees and hops once, 0.4 high, in 0.3 s.
    /// CameraAnimationEnd reverses this and goes back to size 3.4.
    /// </summary>
    public IEnumerator CameraAnimationStart()
    {
        gameCam.transform.DOLocalMove(new Vector3(5.5f, 6, 1.3f), 0.5f);
        yield return gameCam.DOOrthoSize(2f, 0.5f).WaitForCompletion();
        PlayersManager.instance.player.mTrans.DORotate(new Vector3(0, 180, 0), 0.2f);
        PlayersManager.instance.player.mTrans.DOLocalJump(PlayersManager.instance.player.mTrans.position, 0.4f, 1, 0.3f);
        yield return null;
    }

    public IEnumerator CameraAnimationEnd()
    {
        PlayersManager.instance.player.mTrans.DORotate(new Vector3(0, 0, 0), 0.2f);
        PlayersManager.instance.player.mTrans.DOLocalJump(PlayersManager.instance.player.mTrans.position, 0.4f, 1, 0.3f);
        gameCam.transform.DOLocalMove(CameraMovement.instance.camStartPosition, 0.5f);
        yield return gameCam.DOOrthoSize(3.4f, 0.5f).WaitForCompletion();

        yield return null;
    }

    public IEnumerator StartingMatch()
    {
        PlayersManager.instance.player.transform.eulerAngles = new Vector3(0, 180, 0);
        PlayersManager.instance.opponent.transform.eulerAngles = new Vector3(0, 180, 0);
        EmojisManager.instance.ShowBar();
        PoolItem pi = PoolManager.Spawn("startOnlineParticles", new Vector3(4.5f, 1, 5));
        pi.trans.eulerAngles = new Vector3(-90, 0, 0);

        SetRandomSkinItem(false);
        bannersParent.padding = new RectOffset(0, 0, 0, 800);

        playersDataEmojis.SetActive(true);

        AudioManager.instance.PlayClip("hud", "appearOpponent");

        // The opponent's data fills slot 2 when your start position is 2 and slot 1 otherwise, and
        // only that slot's emoji shows; the other slot's texts are not touched.
        if (OnlineManager.instance.yourPlayer.startPosition == 2)
        {
            crowns2.text = OnlineManager.instance.opponentPlayer.Trophies.ToString();
            medals2.text = OnlineManager.instance.opponentPlayer.racha.ToString();
            background2.color = Color.white;

            startEmoji2.SetActive(true);
            startEmoji1.SetActive(false);

        }
        else
        {
            crowns1.text = OnlineManager.instance.opponentPlayer.Trophies.ToString();
            medals1.text = OnlineManager.instance.opponentPlayer.racha.ToString();
            background1.color = Color.white;

            startEmoji1.SetActive(true);
            startEmoji2.SetActive(false);
        }

        yield return new WaitForSeconds(3);

        playersDataEmojis.SetActive(false);


        PlayersManager.instance.opponent.mTrans.DORotate(new Vector3(0, 0, 0), 0.2f);
        PlayersManager.instance.opponent.mTrans.DOLocalJump(PlayersManager.instance.opponent.mTrans.position, 0.4f, 1, 0.3f);

        // Waits for the whole camera return, so OnHideWindow starts play only once the camera is
        // back.
        yield return StartCoroutine("CameraAnimationEnd");

        OnHideWindow();
    }


    public override void OnHideWindow()
    {
        base.OnHideWindow();

        // Started by name on OnlineManager, so the timer runs on that object rather than on this
        // window.
        OnlineManager.instance.StartCoroutine("ChallengeTimer");
        GameController.instance.OnStartPlaying();
        HUDController.instance.OnStartOnlineMatch();
        playingUI.SetActive(true);
    }

    public void HidePlayingUI()
    {
        playingUI.SetActive(false);
    }

    public void TryStopFindMatch()
    {
        OnlineManager.instance.StopFindMatch();
    }

    public void OnSearchCanceled()
    {
        WaitingServerPanel.instance.Hide();
        // The camera return and CancelingSearch run side by side; neither waits for the other.
        StartCoroutine("CameraAnimationEnd");
        instance.SetRandomSkinItem(false);
        StartCoroutine("CancelingSearch");
    }

    public IEnumerator CancelingSearch()
    {
        PlayersManager.instance.opponent.transform.position = new Vector3(PlayersManager.instance.opponent.transform.position.x, 0.5f, PlayersManager.instance.opponent.transform.position.z);
        MenuManager.instance.ShowMenu(1);

        // MusicManager's running routines stop first; the fade is started on this window, so that
        // StopAllCoroutines call does not reach it.
        MusicManager.instance.StopAllCoroutines();
        StartCoroutine(MusicManager.instance.DoFadeToFinding(true));

        HideBanners();
        yield return new WaitForSeconds(0.25f);
        window.SetActive(false);
    }

    public void FindAnotherOpponentFromFinishBanner()
    {
        // Without a connection only the native message shows and no state changes.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            MNAndroidNative.showMessage(I2.Loc.LocalizationManager.GetTranslation("without_connection"),
                                          I2.Loc.LocalizationManager.GetTranslation("check_and_retry_connection"),
                                          "Ok", MNAndroidDialogTheme.ThemeHoloLight);
            return;
        }


        GAController.instance.OnTutorialStep(3, "4");

        // The finished game is dismissed first: history window, diamonds, pause, opponent, finish
        // window, training UI and both emojis. Then the game type goes back to Normal, the scene
        // is rebuilt on the last terrain and a new search begins.
        PlayingHistoryWindow.instance.OnHideWindow();

        MenuManager.instance.HideDiamonds();

        PauseController.instance.ShowPause(false);

        PlayersManager.instance.opponent.gameObject.SetActive(false);

        FinishWindow.instance.OnHideWindow();

        TrainingManager.instance.OnFinishPlaying();

        EmojisManager.instance.DisableSentEmoji();
        EmojisManager.instance.DisableReceivedEmoji();

        VariablesGenerales.gameType = GameType.Normal;

        GameController.instance.InitScene();

        TerrainGenerator.instance.UseLastTerrain();

        OnlineManager.instance.FindMatch();


        SetRandomSkinItem(true);

        ShowWaitingBanners();

    }
}
