/*
 * Fills and animates a profile popup showing another player's stats. Showing and hiding both play
 * a sound, punch the panel's scale and fade the dimmed background. Hiding defers deactivation to
 * DisableWindow by 0.2 seconds, so showing first cancels that pending call. OnGetOtherPlayerData
 * writes the labels and flag, then restarts LoadImage so only the latest picture request lands.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AccountInfoWindow : WindowBase {
    /// <summary>
    /// Set in Awake so other code reaches the popup through this static field; a later instance
    /// replaces it.
    /// </summary>
    public static AccountInfoWindow instance;

    public GameObject window;
    public Text crownsLabel;
    public Text trophiesLabel;
    public Text diamondsLabel;
    public Text totalMatchesLabel, wonMatchesLabel;
    public Text victoryPercentLabel;
    public Text skinsAmountLabel;
    public Text nameLabel;
    public RawImage profilePicture;
    public Texture defaultImage;
    public Image flagIcon;
    public Image background;

    private void Awake() {
        instance = this;
    }

    public override void OnShowWindow() {
        AudioManager.instance.PlayClip("hud", "openPopUp");
        // A close still pending from a quick hide would deactivate the window just shown.
        CancelInvoke("DisableWindow");
        window.SetActive(true);
        // Completing any running tween on the panel first makes the punch start from its resting
        // scale rather than stacking on a half-played one.
        window.transform.DOKill(true);
        window.transform.DOPunchScale(Vector3.one * 0.2f, 0.25f, 5, 2f).SetEase(Ease.InBounce);

        // Alpha is reset to 0 so each open fades from transparent up to 0.8 over 0.3 seconds; the
        // true flag lets the fade ignore time scale.
        background.GetComponent<CanvasRenderer>().SetAlpha(0);
        background.CrossFadeAlpha(0.8f, 0.3f, true);
        base.OnShowWindow();
    }

    public override void OnHideWindow() {
        AudioManager.instance.PlayClip("hud", "closePopUp");
        window.transform.DOKill(true);
        window.transform.DOPunchScale(Vector3.one * 0.2f, 0.25f, 5, 2f).SetEase(Ease.OutBounce);

        background.CrossFadeAlpha(0f, 0.3f, true);
        Invoke("DisableWindow", 0.2f);
        base.OnHideWindow();
    }

    public void DisableWindow() {
        GAController.instance.OnBackFromPopUpWindowInMenu();
        window.SetActive(false);
    }
    public void OnGetOtherPlayerData(string name, string location, int trophies, int crowns, int win, int total, int earnings, string skins, string image = "") {

        nameLabel.text = name;
        crownsLabel.text = crowns.ToString();
        trophiesLabel.text = trophies.ToString();
        diamondsLabel.text = earnings.ToString();
        wonMatchesLabel.text = win.ToString();
        totalMatchesLabel.text = total.ToString();
        if (total > 0) {
            // Rounded win ratio: win 3 of total 4 gives 0.75, shown as 75%. A total of 0 would
            // divide by zero, so a dash is shown instead.
            victoryPercentLabel.text = Mathf.RoundToInt(((float)win / total) * 100).ToString() + "%";
        }
        else {
            victoryPercentLabel.text = "-";
        }
        // Owned skins arrive as one colon-separated string, so "a:b:c" counts 3, shown against the
        // number of market items.
        string[] ownedSkins = skins.Split(':');
        skinsAmountLabel.text = ownedSkins.Length.ToString() + "/" + MarketController.instance.items.Count.ToString();
        // Started by name, so StopCoroutine("LoadImage") cancels the download of a profile shown before.
        StopCoroutine("LoadImage");
        StartCoroutine("LoadImage", image);
        flagIcon.sprite = SettingsController.instance.GetFlagByName(location);
    }
    /// <summary>
    /// Empty or null URLs fall back to the default texture without any download, a failed download
    /// after it.
    /// </summary>
    public IEnumerator LoadImage(string url) {
        if (string.IsNullOrEmpty(url)) {
            profilePicture.texture = defaultImage;
            Debug.Log("La imagen de perfil recibida es null");
        }
        else {
            using (WWW loadImage = new WWW(url)) {

                // The using block disposes the request once the texture has been read.
                yield return loadImage;

                profilePicture.texture = string.IsNullOrEmpty(loadImage.error) ? loadImage.texture : defaultImage;
            }
        }
    }
}
