using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // Scene 0: the loading screen and the services that last across loads (each keeps itself with
    // DontDestroyOnLoad; the plug-in wrappers without it ride on the object of the service they serve).
    static void BuildLoader()
    {
        var loader = Art.Obj<SceneLoader>("SceneLoader");
        loader.loadingBar = Art.UI<Slider>("loadingBar", loader.transform);
        loader.progressText = Art.Text("progressText", loader.transform);

        var online = Art.Obj<OnlineManager>("OnlineManager");
        online.serverURL = ServerUrl;

        var audio = Art.Obj<AudioManager>("AudioManager");
        audio.gameObject.AddComponent<AudioSource>();

        var ads = Art.Obj<AdsManager>("AdsManager");
        ads.gameObject.AddComponent<ForcedVideoAdsController>();
        ads.gameObject.AddComponent<TapDaqController>();

        var analytics = Art.Obj<GAController>("Analytics");
        analytics.gameObject.AddComponent<AnalyticsManager>();
        analytics.gameObject.AddComponent<GoogleAnalyticsV4>();
        analytics.gameObject.AddComponent<AppsflyerController>();
    }
}
