// Stand-in for the Mobusi ad-mediation SDK: a plain ad service; showing an ad logs it and gives the delegate a finished ad's callbacks. No money.
using System.Collections.Generic;
using UnityEngine;

public interface MobusiMediationDelegate
{
    void OnMediationLoaded(MobusiMediation.AdTypes adType);
    void OnError(string description, MobusiMediation.AdTypes type, string zoneId);
    void OnClick(MobusiMediation.AdTypes adType, string provider, string zoneId);
    void OnClose(MobusiMediation.AdTypes adType, string provider, string zoneId);
    void OnShow(MobusiMediation.AdTypes adType, string provider, string zoneId);
    void OnReward(MobusiMediation.AdTypes adType, string provider, string zoneId);
}

public static class MobusiMediation
{
    public enum AdTypes { BANNER, INTERSTITIAL, VIDEO, REWARDED_VIDEO }
    const string Provider = "PlainAds";
    static MobusiMediationDelegate listener;
    static readonly HashSet<AdTypes> loaded = new HashSet<AdTypes>();
    /// <summary>The viewer closes the next rewarded video before its end (set by a test): no reward, only its close.</summary>
    public static bool CloseNextVideo;

    public static void InitWithAppId(string appId, MobusiMediationDelegate mediationDelegate)
    {
        Debug.Log("[Ads] init " + appId);
        listener = mediationDelegate;
        loaded.Clear();
        foreach (AdTypes t in System.Enum.GetValues(typeof(AdTypes))) Load(t);
    }

    public static void InitTest(string appId) => Debug.Log("[Ads] test mode requested for " + appId + ": every ad here is a test ad");

    static void Load(AdTypes type)
    {
        if (listener == null || !loaded.Add(type)) return;
        listener.OnMediationLoaded(type);
    }

    public static bool isInterstitialReady() => loaded.Contains(AdTypes.INTERSTITIAL);
    public static bool isRewardedVideoReady() => loaded.Contains(AdTypes.REWARDED_VIDEO);
    public static void FetchRewardedVideoAd() { Debug.Log("[Ads] fetch rewarded video"); Load(AdTypes.REWARDED_VIDEO); }

    public static void ShowBannerWithZone(string zone) => Show(AdTypes.BANNER, zone);
    public static void ShowInterstitialWithZone(string zone) => Show(AdTypes.INTERSTITIAL, zone);
    public static void ShowVideoRewardedWithZone(string zone) => Show(AdTypes.REWARDED_VIDEO, zone);

    // A shown ad is used up and the next one loaded, as the mediation does; a banner stays on screen.
    static void Show(AdTypes type, string zone)
    {
        if (listener == null || !loaded.Contains(type)) { Debug.Log("[Ads] no " + type + " ad ready"); listener?.OnError("no ad ready", type, zone); return; }
        Debug.Log("[Ads] showing " + type + " (zone '" + zone + "')");
        listener.OnShow(type, Provider, zone);
        if (type == AdTypes.BANNER) return;
        loaded.Remove(type);
        if (type == AdTypes.REWARDED_VIDEO && CloseNextVideo) { CloseNextVideo = false; Debug.Log("[Ads] video closed before its end"); }
        else if (type == AdTypes.REWARDED_VIDEO) listener.OnReward(type, Provider, zone);
        listener.OnClose(type, Provider, zone);
        Load(type);
    }
}
