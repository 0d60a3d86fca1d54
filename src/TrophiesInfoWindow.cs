/*
 * Opens and closes a popup with a sound, a punch-scale tween and a background fade to 0.8 alpha.
 * Closing turns the window off after 0.2 s through Invoke.
 */
using UnityEngine;
using DG.Tweening;

public class TrophiesInfoWindow : MonoBehaviour
{
    public UnityEngine.UI.Image background;
    public GameObject window;

    public static TrophiesInfoWindow instance;

    private void Awake()
    {
        instance = this;
    }

    public void OnShowWindow()
    {
        AudioManager.instance.PlayClip("hud", "openPopUp");
        // Cancels a pending DisableWindow so reopening within 0.2 s of a close does not turn it off.
        CancelInvoke("DisableWindow");

        window.SetActive(true);
       // DOKill(true) completes any running tween first, so the punch starts from the final scale.
       window.transform.DOKill(true);

        window.transform.DOPunchScale(Vector3.one * 0.2f, 0.25f, 5, 2).SetEase(Ease.InBounce);

        background.GetComponent<CanvasRenderer>().SetAlpha(0);
        // Alpha restarts at 0 and reaches 0.8 over 0.3 s regardless of time scale.
        background.CrossFadeAlpha(0.8f, 0.3f, true);
    }

    public void OnHideWindow()
    {
        AudioManager.instance.PlayClip("hud", "closePopUp");

        window.transform.DOKill(true);
        window.transform.DOPunchScale( Vector3.one* 0.2f, 0.25f, 5, 2).SetEase(Ease.OutBounce);

        background.CrossFadeAlpha(0.0f, 0.3f, true);

        Invoke("DisableWindow", 0.2f);
    }

    public void DisableWindow()
    {
        window.SetActive(false);
    }
}
