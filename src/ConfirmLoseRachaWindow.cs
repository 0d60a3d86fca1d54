/*
 * Popup that asks the player to confirm cancelling the racha. Confirming sends the request, closes
 * the popup and shows the waiting panel. The server result arrives through OnRachaCanceled, which
 * reopens the online window, or through OnRachaCancelFailed, which only logs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmLoseRachaWindow : MonoBehaviour {

	public Image background;
	public GameObject window;
	public static ConfirmLoseRachaWindow instance;

	void Awake()
	{
		instance = this;
	}

	public void OnShowWindow ()
	{
		AudioManager.instance.PlayClip ("hud", "openPopUp");
		window.SetActive (true);
		// DOKill(true) completes any running tween first, so a quick reopen starts the punch from
		// the finished scale.
		window.transform.DOKill (true);
		window.transform.DOPunchScale (Vector3.one * .2f, 0.25f, 5, 2).SetEase (Ease.InBounce);
		// The background alpha is reset to zero so that each fade starts from transparent and ends
		// at 0.8.
		background.GetComponent<CanvasRenderer> ().SetAlpha (0);
		background.CrossFadeAlpha (0.8f, 0.3f, true);
	}

	public void OnHideWindow ()
	{
		AudioManager.instance.PlayClip ("hud", "closePopUp");
		window.transform.DOKill (true);
		window.transform.DOPunchScale (Vector3.one * .2f, 0.25f, 5, 2).SetEase (Ease.OutBounce);
		background.CrossFadeAlpha (0, 0.3f, true);
		// The window is deactivated 0.2 s after the hide starts, while the 0.3 s background fade
		// is still running.
		Invoke ("DisableWindow", 0.2f);
	}

	public void DisableWindow ()
	{
		window.SetActive (false);
	}

	public void ConfirmCancelRacha (){
		OnlineManager.instance.CancelRacha ();
		OnHideWindow ();
		// The waiting panel is shown after the popup closes; both result callbacks hide it.
		WaitingServerPanel.instance.Show ();
	}

	public void OnRachaCanceled ()
	{
		WaitingServerPanel.instance.Hide ();
		OnlineWindow.instance.OnShowWindow ();
	}

	public void OnRachaCancelFailed ()
	{
		WaitingServerPanel.instance.Hide ();
		Debug.Log ("no se ha podido cancelar la racha");
	}
}
