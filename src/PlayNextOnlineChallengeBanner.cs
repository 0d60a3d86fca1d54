/*
 * Banner that shows the player's online streak state and prize. OnShow hides every panel, then
 * picks which ones to show from yourPlayer's monto, racha, nmonto and lastRacha, and lights the
 * medal row. The prize is claimed either directly or after a rewarded video, and both paths end in
 * OnlineWindow.OnShownVideo.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PlayNextOnlineChallengeBanner : BannerBase
{
	public Text nextPrize;
	public Text takePrize;

	public GameObject helpOnlineButton;

	public GameObject takePrizePanel;
	public GameObject nextPrizePanel;
	public GameObject rachaLostPanel;
	public GameObject startRachaPanel;
	public GameObject needCompleteHistoryMode;

	public Sprite medalBlack;
	public Sprite medalWithoutStar;
	public List<Image> medals;

	public Button videoButton;
	public Button takeButton;

	public override void OnShow ( VerticalLayoutGroup vlg)
	{
		takePrizePanel.SetActive (false);
		nextPrizePanel.SetActive (false);
		rachaLostPanel.SetActive (false);
		startRachaPanel.SetActive (false);
		needCompleteHistoryMode.SetActive (false);

		helpOnlineButton.SetActive ( false);

		if ( OnlineManager.instance.yourPlayer.monto > 0)
		{
			takePrizePanel.SetActive (true);
			videoButton.gameObject.SetActive (false);
			takeButton.gameObject.SetActive (false);

			// With a positive monto and racha at zero, the prize is offered only through the video
			// button. That button is clickable only when an ad is ready and the device has a
			// network connection; otherwise a plain take button appears.
			if (OnlineManager.instance.yourPlayer.racha == 0)
			{
				videoButton.gameObject.SetActive (true);

				takePrize.text = OnlineManager.instance.yourPlayer.monto.ToString();

				bool ready = AdsManager.instance.IsAdReady ();
				bool hasInternet = Application.internetReachability != NetworkReachability.NotReachable;

				if (ready && hasInternet)
				{
					videoButton.GetComponent<ButtonSpriteFlick> ().OnActive ();
				}else
				{						
					videoButton.GetComponent<ButtonSpriteFlick> ().OnDeactive ();
				}

				videoButton.interactable = ready && hasInternet;
			}else{
				takePrize.text = OnlineManager.instance.yourPlayer.monto.ToString();
				takeButton.gameObject.SetActive (true);
			}
		}else
		{
			startRachaPanel.SetActive (true);
		}

		helpOnlineButton.SetActive (true);

		//SIGUIENTE PREMIO RACHA
		if (  OnlineManager.instance.yourPlayer.racha > 0
			||  ( OnlineManager.instance.yourPlayer.racha == 0 && OnlineManager.instance.yourPlayer.monto == 0))
		{
			// The next prize panel shows when racha is positive or when racha and monto are both
			// zero; any other case, such as racha zero with a positive monto, shows rachaLostPanel
			// instead.
			nextPrizePanel.SetActive (true);
			nextPrize.text = OnlineManager.instance.yourPlayer.nmonto.ToString();

		}else{
			rachaLostPanel.SetActive (true);
		}
	
		// Medal k (counting from 1) brightens when lastRacha is at least k, then the medal at
		// index lastRacha flicks with the starless sprite. With lastRacha 2, medals 0 and 1
		// brighten and medal 2 flicks.
		int i = 0;
		foreach (Image im in medals)
		{
			i++;
			if ( OnlineManager.instance.yourPlayer.lastRacha >= i)
			{				
				im.transform.parent.GetComponent<Image> ().sprite = medalBlack;
				im.GetComponent<Animator> ().Play ("bright");
			}else
			{
				im.transform.parent.GetComponent<Image> ().sprite = medalBlack;
				im.GetComponent<Animator> ().Play ("none");
			}			
		}

		medals [OnlineManager.instance.yourPlayer.lastRacha].GetComponent<Animator> ().Play ("flick");
		medals [OnlineManager.instance.yourPlayer.lastRacha].transform.parent.GetComponent<Image> ().sprite = medalWithoutStar;

		base.OnShow (vlg);
	}

	public void OnClickContinueHistoryMode ()
	{
		MenuManager.instance.ChangeWindow (MenuWindow.Play, true, false);
	}

	public void OnClickTakeReward ()
	{
		OnlineWindow.instance.OnShownVideo ();
	}

	public void OnClickTakeVideoReward ()
	{
		TakeRewardWithVideo ();
	}

	public void TakeRewardWithVideo ()
	{
		if (AdsManager.instance.IsAdReady ()) {
			AdsManager.instance.ShowVideo (VideoType.ONLINEREWARD);
		}
	}

	public void OnVideoFinished()
	{
		// Reports the finished ad with monto as its text value, then calls OnShownVideo, the same
		// step the take button uses.
		GAController.instance.OnAdFinished (false, OnlineManager.instance.yourPlayer.monto + "", VideoType.ONLINEREWARD);
		OnlineWindow.instance.OnShownVideo ();
	}

}
