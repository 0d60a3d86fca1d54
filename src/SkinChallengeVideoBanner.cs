using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Entry to a skin challenge: a rewarded video, after which AdsManager hands over to
/// SkinChallengesController (OnVideoFinished, or OnVideoCancelled).
/// </summary>
public class SkinChallengeVideoBanner : BannerBase
{
    /// <summary>
    /// The same test as FinishWindow's skin-challenge button: an ad is ready and some skin is
    /// still locked.
    /// </summary>
    public override bool ShouldShow()
    {
        return AdsManager.instance.IsAdReady() && !MarketController.instance.HasAllSkinsBought();
    }

    public void OnClickVideo()
    {
        if (AdsManager.instance.IsAdReady())
        {
            AdsManager.instance.ShowVideo(VideoType.SKINCHALLENGE);
        }
        else
        {
            // The ad was lost since the banner was shown, so it no longer qualifies.
            OnHide();
        }
    }
}
