/*
 * Shows a reward chest popup. A static instance is set in Awake, and either show method fades the
 * window in and starts ChestRoutine. ChestRoutine plays the fill, open and idle clips in turn,
 * spawns the diamond effect, then fades the window out and refreshes user data from the server.
 * The amount label stays hidden until the chest opens.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChestController : MonoBehaviour {

	public static ChestController instance;

	public GameObject window;
	public CanvasGroup group;
	public Image background;
	public Animation chestAnim;
	public GameObject chest;
	public Text amountLabel;

	void Awake ()
	{
		instance = this;


	}


	public void OnShowWindow(PresentOption po)
	{
		// The label is hidden here and shown by ChestRoutine only when the open clip starts.
		amountLabel.gameObject.SetActive (false);

		window.SetActive (true);
		group.alpha = 0;
		group.DOFade (1, .3f);
		StartCoroutine ("ChestRoutine");
		amountLabel.text = po.diamonds.ToString ();
		GAController.instance.OnAdFinished (false, po.diamonds.ToString (), VideoType.DIAMONDS);
		IAPManager.instance.UpdateBanners ();
	}

	public void OnShowWindowOnGetMonto ()
	{
		amountLabel.gameObject.SetActive (false);

		window.SetActive (true);
		group.alpha = 0;
		group.DOFade (1, .3f);
		// This table is indexed by lastRacha, which must be between 0 and 6; for example, 3 gives
		// 140.
		int[] rewards = new int[7] {
			0, //0
			20, //1
			60, //2
			140, //3
			260, //4
			420, //5
			620, //6
		};
		amountLabel.text = rewards[OnlineManager.instance.yourPlayer.lastRacha].ToString();
		GAController.instance.OnTookOnlineLoot (rewards[OnlineManager.instance.yourPlayer.lastRacha]);
		StartCoroutine ("ChestRoutine");
	}

	public IEnumerator HideWindow ()
	{
		yield return group.DOFade (0, .3f).WaitForCompletion ();
		window.SetActive (false);
	}

	public IEnumerator ChestRoutine ()
	{
		chestAnim.Play ("fillCofre");
		// Each wait matches the clip's own length, so the next clip starts when the previous one
		// ends.
		yield return new WaitForSeconds (chestAnim["fillCofre"].length);
		chestAnim.Play ("abrirCofre");
		amountLabel.gameObject.SetActive (true);
		AudioManager.instance.PlayClip ("hud", "openCofre");
		yield return new WaitForSeconds (chestAnim["abrirCofre"].length);
		chestAnim.Play ("cofreIdle");
		yield return new WaitForSeconds (0.5f);
		AudioManager.instance.PlayClip ("Effects", "takeDiamonds");
		PoolManager.Spawn ("WinDiamondsEffect");
		yield return new WaitForSeconds (2);
		// HideWindow fades the group out before deactivating the window, so it runs as its own
		// coroutine.
		StartCoroutine ("HideWindow");
		OnlineManager.instance.GetUserData ();
	}

	public void DisableWindow ()
	{
		window.SetActive (false);
	}	
}
