/*
 * Holds the present slots, looked up by whether they need a video, and routes server updates and
 * button presses to them. SetFinishTimeToPresent and SetRewardToPresent write a slot's finish time
 * or diamonds. The free button opens ChestController on the free slot. The video button only shows
 * an ad when one is ready, and OnVideoFinished then opens the video slot. Awake publishes the
 * component through the static instance.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using I2.Loc;

public class PresentsController : MonoBehaviour
{
	public enum chestType
	{
		FREE,
		VIDEO_FREE,
		ONLINE_VIDEO
	}

	public static PresentsController instance;

	public GameObject window;

	[SerializeField]
	public List<PresentOption> presents;

	public Animation presentAnimation;

	public GameObject present;

	public GameObject backButton;

	public GameObject presentNotification;

	public Sprite videoButton;

	public Sprite freeButton;

	public const string normal = "cc_boton_skinprecio";

	public const string disabled = "cc_boton_skinprecio_gris";

	public Text presentAmountLbl;

	public int diamondsAmount;

	public chestType curType;

	public RewardVideoButton adsHelper;

	private void Awake()
	{
		instance = this;
	}

	public void SetFinishTimeToPresent(bool video, double finishT)
	{
		// List.Find returns the first match, so one slot per needVideo value is relied on; with no
		// match it returns null and the field write throws.
		presents.Find((PresentOption p) => p.needVideo == video).finishTime = finishT;
		presents.Find((PresentOption p) => p.needVideo == video).banner.UpdateBanner();
		// Reading newPresent refreshes canTake and may raise the menu alert as a side effect; the
		// value itself is not used.
		_ = presents.Find((PresentOption p) => p.needVideo == video).newPresent;
		// Asks the menu to recheck even when canTake did not change and newPresent made no call.
		MenuManager.instance.CheckShouldAlertPresent();
	}

	public void SetRewardToPresent(bool video, int reward)
	{
		presents.Find((PresentOption p) => p.needVideo == video).diamonds = reward;
	}

	public void HideWindow()
	{
		window.SetActive(false);
	}

	public void OnGetUserData()
	{
		// The finish window's banners are rechecked only when the game state is Finished.
		if (GameController.instance.gState == GameController.GameState.Finished)
		{
			FinishWindow.instance.CheckForNewBanners();
		}
	}

	public void OnGetPresent()
	{
		GAController.instance.OnTutorialStep(3, "3");
		GAController.instance.OnFreeChestOpened();
		ChestController.instance.OnShowWindow(presents.Find((PresentOption p) => !p.needVideo));
	}

	public void OnGetVideoPresent()
	{
		// When no ad is ready nothing happens; the video chest opens only through OnVideoFinished.
		if (AdsManager.instance.IsAdReady())
		{
			AdsManager.instance.ShowVideo(adsHelper.videoType);
		}
	}

	public void OnVideoFinished()
	{
		GAController.instance.OnVideoChestOpened();
		ChestController.instance.OnShowWindow(presents.Find(delegate(PresentOption p)
		{
			return p.needVideo;
		}));
	}

	public void OnVideoCancelled()
	{
	}
}
