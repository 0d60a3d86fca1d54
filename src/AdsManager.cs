/*
 * Runs rewarded and interstitial ads through the MobusiMediation SDK and routes their outcomes
 * back into the game. SDK callbacks record each outcome by appending a MobusiResponseEvent to
 * eventsList. The WaitingEvents coroutine, started by ShowVideo, drains that queue on the main
 * loop and turns each entry into a reward, a cancellation or an interstitial report. videoType is
 * set when a video is requested and decides which controller or banner OnVideoFinished notifies.
 * The component is a scene-persistent singleton reached through instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdsManager : MonoBehaviour, MobusiMediationDelegate{
	public static AdsManager instance;
	
	bool bannerLoaded;
	bool interLoaded;
	bool videoLoaded;
	bool rewardedLoaded;
	public List<MobusiResponseEvent> eventsList;
	public int playCount;
	/// <summary>
	/// Starts true and becomes false once a watched interstitial is processed. OnClose uses it to
	/// label interstitial events "firstAd" or "afterPlay".
	/// </summary>
	public bool firstAd;
	/// <summary>
	/// This value is kept between calls. ShowVideo() with the default NONE leaves the previous
	/// value in place, so the result goes to whichever feature last set a type.
	/// </summary>
	public VideoType videoType;
	public AdNetwork currentNetwork;

	void Awake(){
		instance = this;
		DontDestroyOnLoad(gameObject);
		firstAd = true;
	}

	public void Start(){
		MobusiMediation.InitWithAppId("YOUR_MOBUSI_APP_ID", this);
		eventsList = new List<MobusiResponseEvent>();
	}

	public void AddPlayCount(){
	}

	public void InitTest() {
		MobusiMediation.InitTest("YOUR_MOBUSI_APP_ID"); // Use this method to obtain TestAd ids for the different Ad Networks.
		
	}

	/// <summary>
	/// Consumes one queued SDK event per frame, newest first, because it takes the last entry.
	/// Example: a queue holding [REWARDED, watched] calls OnVideoFinished(), removes the entry,
	/// finds the queue empty and stops. An unwatched rewarded entry calls OnVideoFinished(false).
	/// Interstitial entries act only when watched, and entries of any other type are just removed.
	/// </summary>
	public IEnumerator WaitingEvents(){
		while (true){
			if (eventsList.Count>0){
				MobusiResponseEvent response = eventsList[eventsList.Count - 1];
				if (response.type == MobusiMediation.AdTypes.REWARDED_VIDEO){
					if (response.watched){
                        OnVideoFinished();
                    }else{
                        OnVideoFinished(false);
                    }
				}else if (response.type==MobusiMediation.AdTypes.INTERSTITIAL && response.watched){
					firstAd = false;
					GAController.instance.OnAdFinished(true, response.label);
				}
				eventsList.Remove(response);

				if (eventsList.Count==0){
					// Ends the coroutine once the queue is drained. ShowVideo starts it by name,
					// which lets this string overload stop it.
					StopCoroutine("WaitingEvents");
				}
			}
				
			yield return null;
		}
	}

	/// <summary>
	/// Both overloads report only whether a rewarded video is ready.
	/// </summary>
	public bool IsAdReady(){
		return MobusiMediation.isRewardedVideoReady();
	}

	public bool IsAdReady(AdNetwork network){
		return MobusiMediation.isRewardedVideoReady();
	}

	/// <summary>
	/// When a video is ready, it shows the waiting panel and clears stale events so an earlier
	/// result can't be taken for this showing. It then starts the event pump, mutes audio and shows
	/// the video with an empty zone. Otherwise it only asks the SDK to fetch a rewarded video, and
	/// nothing else happens on this call.
	/// </summary>
	public void ShowVideo(VideoType type = VideoType.NONE){
		if (type!=VideoType.NONE){
			videoType = type;
		}
		
		if (MobusiMediation.isRewardedVideoReady()) {
			WaitingServerPanel.instance.Show();
			eventsList.Clear();
			
			StartCoroutine("WaitingEvents");
			
			// Audio is restored in OnClose for every ad type.
			SettingsController.instance.MuteAudioAndMusic();
			MobusiMediation.ShowVideoRewardedWithZone(string.Empty);
		} else {
			MobusiMediation.FetchRewardedVideoAd();
		}
	}
	
	/// <summary>
	/// valid true calls the success handler for videoType, and false calls the cancel handler.
	/// Either way the waiting panel is hidden and currentNetwork is reset. ONLINEREWARD and
	/// DUPLICATE have handlers only in the success branch, so a cancel for them just hides the
	/// panel.
	/// </summary>
	public void OnVideoFinished(bool valid = true){
		if (valid){
			switch (videoType){
				case VideoType.SKINCHALLENGE:
					SkinChallengesController.instance.OnVideoFinished();
				break;
				
				case VideoType.SECRETSKIN:
					SecretSkinsController.instance.OnVideoFinished();
				break;
				
				case VideoType.DIAMONDS:
					PresentsController.instance.OnVideoFinished();
				break;

				case VideoType.UNLOCKPACK:
					// GetBanner matches on exact runtime type, so the cast is to the type that was
					// looked up.
					HistoryLockedVideoBanner b = (HistoryLockedVideoBanner) BannersManager.instance.GetBanner(typeof(HistoryLockedVideoBanner));
					
					b.OnVideoFinished();
				break;

				case VideoType.COMPLETEQUEST:
					CompleteHistoryQuestWithVideoBanner c = (CompleteHistoryQuestWithVideoBanner) BannersManager.instance.GetBanner(typeof(CompleteHistoryQuestWithVideoBanner));
					
					c.OnVideoFinished();
				break;

				case VideoType.EDITSKIN:
					MarketController.instance.OnVideoForEditionFinished();
				break;

				case VideoType.ONLINEREWARD:
					PlayNextOnlineChallengeBanner d = (PlayNextOnlineChallengeBanner) BannersManager.instance.GetBanner(typeof(PlayNextOnlineChallengeBanner));
					d.OnVideoFinished();
				break;

				case VideoType.DUPLICATE:
					DuplicateDiamondsBanner e = (DuplicateDiamondsBanner) BannersManager.instance.GetBanner(typeof(DuplicateDiamondsBanner));
					e.OnVideoShown();
				break;
			}
		}else{
			switch (videoType){
				case VideoType.SKINCHALLENGE:
					SkinChallengesController.instance.OnVideoCancelled();
				break;
				
				case VideoType.SECRETSKIN:
					SecretSkinsController.instance.OnVideoCancelled();
				break;
				
				case VideoType.DIAMONDS:
					PresentsController.instance.OnVideoCancelled();
				break;

				case VideoType.UNLOCKPACK:
					HistoryLockedVideoBanner b = (HistoryLockedVideoBanner) BannersManager.instance.GetBanner(typeof(HistoryLockedVideoBanner));
					
					b.OnVideoCancelled();
				break;

				case VideoType.COMPLETEQUEST:
					CompleteHistoryQuestWithVideoBanner c = (CompleteHistoryQuestWithVideoBanner) BannersManager.instance.GetBanner(typeof(CompleteHistoryQuestWithVideoBanner));

					c.OnVideoCancelled();
				break;

				case VideoType.EDITSKIN:
					MarketController.instance.OnVideoForEditionCancelled();
				break;
			}
		}
		
		WaitingServerPanel.instance.Hide();
		// Only valid finishes are reported through OnVideoWatched.
		if (valid) AppsflyerController.instance.OnVideoWatched();
		currentNetwork = AdNetwork.NONE;

	}

	public void OnMediationLoaded(MobusiMediation.AdTypes adType){
		switch (adType){
			case MobusiMediation.AdTypes.BANNER:
				bannerLoaded = true;
			break;
			
			case MobusiMediation.AdTypes.INTERSTITIAL:
				interLoaded = true;
			break;
			
			case MobusiMediation.AdTypes.VIDEO:
				videoLoaded = true;
			break;
			
			case MobusiMediation.AdTypes.REWARDED_VIDEO:
				rewardedLoaded = true;
			break;
		}
	}

	public void ShowBanner(){
		MobusiMediation.ShowBannerWithZone("YOUR_TAG");
	}

	#region MobusiMediationInterface

		/// <summary>
		/// Errors are queued as unwatched with an empty provider. For a rewarded video this becomes
		/// a cancellation in WaitingEvents, while an unwatched interstitial entry is simply
		/// dropped.
		/// </summary>
		public void OnError(string description, MobusiMediation.AdTypes type, string zoneId) {
			eventsList.Add(new MobusiResponseEvent(type, string.Empty, zoneId, false));
		}

		public void OnClick(MobusiMediation.AdTypes adType, string provider, string zoneId) {
		}

		/// <summary>
		/// Interstitial closes are queued, labelled by firstAd, and a rewarded video closed with no
		/// event queued (no reward yet) is queued unwatched, as a cancellation; audio is restored for
		/// every ad type.
		/// </summary>
		public void OnClose(MobusiMediation.AdTypes adType, string provider, string zoneId) {
			if (adType==MobusiMediation.AdTypes.INTERSTITIAL){
				eventsList.Add(new MobusiResponseEvent(adType, provider, zoneId, true, firstAd ? "firstAd" : "afterPlay"));
			}else if (adType==MobusiMediation.AdTypes.REWARDED_VIDEO && !eventsList.Exists(e => e.type==adType)){
				eventsList.Add(new MobusiResponseEvent(adType, provider, zoneId, false));
			}

			SettingsController.instance.RestoreAudioAndMusicState();
		}

		public void OnShow(MobusiMediation.AdTypes adType, string provider, string zoneId) {
		}

		/// <summary>
		/// Queued as watched. If this arrives before OnClose, OnClose finds a rewarded entry and
		/// adds no cancellation.
		/// </summary>
		public void OnReward(MobusiMediation.AdTypes adType, string provider, string zoneId) {
			Debug.Log(zoneId + " onReward");
			eventsList.Add(new MobusiResponseEvent(adType, provider, zoneId, true));
		}
	#endregion
	

}

/// <summary>
/// Plain record of one SDK callback. label defaults to empty and is set only for interstitial
/// closes in this class.
/// </summary>
public class MobusiResponseEvent{
	public bool watched;
	public MobusiMediation.AdTypes type;
	public string prov;
	public string zone;
	public string label;

	public MobusiResponseEvent(MobusiMediation.AdTypes t, string p, string z, bool w, string l = ""){
		type = t;
		prov = p;
		zone = z;
		watched = w;
		label = l;
	}
}
