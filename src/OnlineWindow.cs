/*
 * Online menu window. Opening clears the menu alert and always adds PlayNextOnlineChallengeBanner;
 * it adds CancelRachaBanner only when monto is above 0 while racha is 0. PlayOnline shows a native
 * dialog and stops when there is no network. Otherwise it reuses the last terrain, requests a
 * match and shows the waiting banners.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using I2.Loc;
using DG.Tweening;

public class OnlineWindow : WindowBase {
	
	public static OnlineWindow instance;

	void Awake(){
		instance = this;
	}

	public override void OnShowWindow (){
		
		base.OnShowWindow ();

		MenuManager.instance.SetAlertInOnlineButton (false);

		AddBanner (typeof(PlayNextOnlineChallengeBanner));

		if (OnlineManager.instance.yourPlayer.monto > 0 && OnlineManager.instance.yourPlayer.racha == 0) {
			AddBanner (typeof(CancelRachaBanner));
		}
		
		GoogleAnalyticsV4.instance.LogScreen ("Multiplayer");
	}

	public override void OnHideWindow(){
		
		base.OnHideWindow ();

	}

	public void PlayOnline(){

		if (Application.internetReachability == NetworkReachability.NotReachable) {

			MNAndroidNative.showMessage (LocalizationManager.GetTranslation ("without_connection"), LocalizationManager.GetTranslation ("check_and_retry_connection"), "Ok" , MNAndroidDialogTheme.ThemeHoloLight);
			return;
		}

		TerrainGenerator.instance.UseLastTerrain ();
		OnlineManager.instance.FindMatch ();
		StartOnlineWindow.instance.SetRandomSkinItem (true);
		StartOnlineWindow.instance.ShowWaitingBanners ();
	}

	public void OnShownVideo(){
		OnlineManager.instance.GetMonto ();
	}
}
