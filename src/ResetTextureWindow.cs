/*
 * Confirmation popup that keeps the skin id passed to OnShowWindow. Confirming applies that preset
 * through SkinEditor, then closes both this window and the skin settings window. Showing and
 * hiding use the same punch and fade as the other popups.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ResetTextureWindow : MonoBehaviour
{
	public Image background;

	public GameObject window;

	public static ResetTextureWindow instance;

	public int skinID;

	private void Awake()
	{
		instance = this;
	}

	public void OnShowWindow(int idSkin)
	{
		// Stored so ConfirmeChangeSkin acts on the id given when the window was shown.
		skinID = idSkin;
		window.SetActive(true);
		// Completes any running tween so the punch starts from the resting scale.
		window.transform.DOKill(true);
		window.transform.DOPunchScale(Vector3.one * 0.2f, 0.25f, 5, 2f).SetEase(Ease.InBounce);
		background.GetComponent<CanvasRenderer>().SetAlpha(0f);
		background.CrossFadeAlpha(0.8f, 0.3f, true);
	}

	public void OnHideWindow()
	{
		window.transform.DOKill(true);
		window.transform.DOPunchScale(Vector3.one * 0.2f, 0.25f, 5, 2f).SetEase(Ease.OutBounce);
		background.CrossFadeAlpha(0f, 0.3f, true);
		// Deactivation waits 0.2 s so the closing punch and fade can play.
		Invoke("DisableWindow", 0.2f);
	}

	public void DisableWindow()
	{
		window.SetActive(false);
	}

	public void ConfirmeChangeSkin()
	{
		SkinEditor.instance.ChangePreset(skinID);
		OnHideWindow();
		SkinSettingsWindow.instance.OnHideWindow();
	}
}
