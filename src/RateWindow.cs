/*
 * Rating popup. ShouldShow is true until the "rate" PlayerPrefs key holds the current version
 * string. RateGame stores that version and opens the store page, so the prompt stays hidden until
 * the version changes. Showing and hiding play a punch-scale tween and a background cross-fade.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class RateWindow : MonoBehaviour
{
	public const string url = "https://play.google.com/store/apps/details?id=com.example.hopgame";

	public const string url_ios = "https://itunes.apple.com/app/id000000000";

	public Image background;

	public GameObject window;

	public static RateWindow instance;

	private void Awake()
	{
		instance = this;
	}

	public void OnShowWindow()
	{
		AudioManager.instance.PlayClip("hud", "openPopUp");
		window.SetActive(true);
		// DOKill(true) completes any running tween first, so the new punch starts from the resting
		// scale.
		window.transform.DOKill(true);
		window.transform.DOPunchScale(Vector3.one * 0.2f, 0.25f, 5, 2f).SetEase(Ease.InBounce);
		// Alpha is forced to 0 first, so the fade always rises from transparent to 0.8 over 0.3 s.
		background.GetComponent<CanvasRenderer>().SetAlpha(0f);
		background.CrossFadeAlpha(0.8f, 0.3f, true);
	}

	public void OnHideWindow()
	{
		AudioManager.instance.PlayClip("hud", "closePopUp");
		window.transform.DOKill(true);
		window.transform.DOPunchScale(Vector3.one * 0.2f, 0.25f, 5, 2f).SetEase(Ease.OutBounce);
		background.CrossFadeAlpha(0f, 0.3f, true);
		// Deactivation waits 0.2 s so the punch and most of the fade can play.
		Invoke("DisableWindow", 0.2f);
	}

	public void DisableWindow()
	{
		window.SetActive(false);
	}

	public bool ShouldShow()
	{
		// A missing key or a stored version that differs from the current one both mean the prompt
		// should show.
		if (!PlayerPrefs.HasKey("rate") || !PlayerPrefs.GetString("rate").Equals(OnlineManager.instance.version))
		{
			return true;
		}
		return false;
	}

	public void RateGame()
	{
		OnHideWindow();
		FinishWindow.instance.CheckForNewBanners();
		PlayerPrefs.SetString("rate", OnlineManager.instance.version);
		Application.OpenURL(url);
	}
}
