/*
 * Drives the loading overlay: a progress bar with percent text, fades of its canvas group, and the
 * popup shown when the online layer reports an error. ShowWindow sets the bar's starting value,
 * DoProgress then animates it step by step, and halfBar, set only on the first ShowWindow, halves
 * each step. Retrying from the popup, or calling ResetWithoutMessage, goes through
 * OnClickConnectButton, which tears down the current match objects and reloads a scene. An
 * outdated API error instead gets an update button that opens the store page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class LoadingPanel : MonoBehaviour {
    public static LoadingPanel instance;

    public GameObject window;
    public Slider loadingBar;

    public const string crossycreeperURL = "https://play.google.com/store/apps/details?id=com.keplerians.crossycreeper";

    public float percentToSubtract;
    public bool halfBar = false;

    public CanvasGroup canvas;
    public Text percentText;

    void Awake() {
        instance = this;
    }

    public void ShowWindow() {
        // The first call marks SceneLoader as loaded and starts the bar at 50% with halfBar set;
        // every later call starts the bar from 0.
        if (!SceneLoader.instance.loaded) {
            SceneLoader.instance.loaded = true;
            halfBar = true;
            loadingBar.value = 0.5f;
            percentText.text = (loadingBar.value * 100).ToString() + "%";
        }
        else {
            loadingBar.value = 0;
            percentToSubtract = 0;
            percentText.text = (loadingBar.value * 100).ToString() + "%";
        }


        window.SetActive(true);
    }
    public void ShowMessageOnError(bool showButton) {
        string title = string.Empty;
        string subtext = string.Empty;
        string buttonTitle = string.Empty;
        buttonTitle = I2.Loc.LocalizationManager.GetTranslation("on_message_button_retry");

        // Each listed error type picks a localized title and text; the button stays "retry" except
        // for DEPRECATED_API, which asks the player to update.
        switch (OnlineManager.instance.lastError) {
            case OnlineManager.ErrorType.ERROR:
                title = I2.Loc.LocalizationManager.GetTranslation("on_message_server_error_title");
                subtext = I2.Loc.LocalizationManager.GetTranslation("on_message_server_error");
                break;
            case OnlineManager.ErrorType.OFFLINE:
                title = I2.Loc.LocalizationManager.GetTranslation("on_message_conexion_error_title");
                subtext = I2.Loc.LocalizationManager.GetTranslation("on_message_conexion_error");
                break;
            case OnlineManager.ErrorType.INVALID_SESSION:
                title = I2.Loc.LocalizationManager.GetTranslation("on_message_invalid_session_title");
                subtext = I2.Loc.LocalizationManager.GetTranslation("on_message_session_lost");
                break;
            case OnlineManager.ErrorType.NONE:
                title = I2.Loc.LocalizationManager.GetTranslation("on_message_unknown_error_title");
                subtext = I2.Loc.LocalizationManager.GetTranslation("on_message_unknown_error");
                break;
            case OnlineManager.ErrorType.DEPRECATED_API:
                buttonTitle = I2.Loc.LocalizationManager.GetTranslation("on_message_button_update");
                title = I2.Loc.LocalizationManager.GetTranslation("on_message_update_title");
                subtext = I2.Loc.LocalizationManager.GetTranslation("on_message_deprecated_api_error");
                break;
            case OnlineManager.ErrorType.MAINTENANCE:
                buttonTitle = I2.Loc.LocalizationManager.GetTranslation("on_message_button_retry");
                title = I2.Loc.LocalizationManager.GetTranslation("on_message_on_maintenance_title");
                subtext = I2.Loc.LocalizationManager.GetTranslation("on_message_on_maintenance");
                break;
        }
        // With showButton false the texts are built but no popup appears.
        if (showButton) {
            MNPopup p = new MNPopup(title, subtext);
            if (OnlineManager.instance.lastError == OnlineManager.ErrorType.DEPRECATED_API) {
                p.AddAction(buttonTitle, () => OnDeprecated());
            }
            else {
                p.AddAction(buttonTitle, () => OnMessageClose());
            }
            p.AddDismissListener(() => { });
            p.Show();
        }
    }

    public void ResetWithoutMessage() {
        ShowWindow();
        OnClickConnectButton();
    }
    public void OnMessageClose() {
        // lastError is reset before reconnecting so the next failure is reported from a clean NONE
        // state.
        OnlineManager.instance.lastError = OnlineManager.ErrorType.NONE;

        OnClickConnectButton();
    }

    public void OnDeprecated() {
        Application.OpenURL(crossycreeperURL);
    }

    public void ShowWindowWithFade() {
        VariablesGenerales.gameType = GameType.Normal;
        loadingBar.value = 0;
        StartCoroutine("FadeOut");
    }
    public void HideWindow() {
        StartCoroutine("FadeIn");
    }

    public void OnClickConnectButton() {
        OnlineManager.instance.conState = OnlineManager.ConnectionState.needVerification;
        TerrainGenerator.instance.ClearTerrain();
        PoolManager.RecicleAll();
        FenberioPool.instance.RecycleAll();
        // Player and opponent are destroyed at once rather than at frame end, so they are gone
        // before scene build index 1 starts loading.
        DestroyImmediate(PlayersManager.instance.player.gameObject);
        DestroyImmediate(PlayersManager.instance.opponent.gameObject);
        SceneManager.LoadScene(1);
    }

    void Start() {
        instance = this;
    }

    /// <summary>
    /// Activates the window first, then raises the canvas alpha to 1 over 0.3 seconds, so FadeOut
    /// shows the panel and FadeIn hides it.
    /// </summary>
    public IEnumerator FadeOut() {
        window.SetActive(true);
        yield return canvas.DOFade(1, 0.3f).WaitForCompletion();
    }

    public IEnumerator FadeIn() {
        yield return canvas.DOFade(0, 0.3f).WaitForCompletion();
        window.SetActive(false);
    }

    public IEnumerator DoProgress(int stepNumber, int totalSteps, float duration) {
        float timer = 0;
        float from = loadingBar.value;
        // Each step adds 1 minus stepNumber/totalSteps, halved when halfBar is set: step 1 of 4
        // adds 0.75, or 0.375 on top of the 0.5 start.
        float percentToAdd = 1 - ((float)stepNumber / totalSteps);
        if (halfBar) {
            percentToAdd /= 2;
        }
        float to = loadingBar.value + percentToAdd;

        // The bar is lerped from its start value by elapsed time over duration; a zero duration
        // gives NaN here, which skips the loop.
        while (timer / duration < 1) {
            timer += Time.deltaTime;
            loadingBar.value = Mathf.Lerp(from, to, timer / duration);
            percentText.text = (loadingBar.value * 100).ToString() + "%";
            yield return null;
        }
        // Setting the final value directly also covers the case where the loop never ran.
        loadingBar.value = to;
        percentText.text = (loadingBar.value * 100).ToString() + "%";

    }

}
