using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the menu pages and popups that show banners. A window takes each banner from
/// BannersManager (one shared instance per type), shows it in its own bannersParent only when the
/// banner's ShouldShow allows it, and hides the banners it showed when it is shown again or hidden.
/// </summary>
public class WindowBase : MonoBehaviour
{
    public VerticalLayoutGroup bannersParent;

    // Banners this window has shown since it last hid them.
    private readonly List<BannerBase> shownBanners = new List<BannerBase>();

    /// <summary>
    /// Also called again to refresh a window that is already shown (IAPManager.UpdateBanners,
    /// HistoryLockedVideoBanner, ConfirmLoseRachaWindow), so the banners shown before are hidden
    /// first; those added again cancel their pending HideNow in BannerBase.OnShow.
    /// </summary>
    public virtual void OnShowWindow()
    {
        HideBanners();
    }

    public virtual void OnHideWindow()
    {
        HideBanners();
    }

    public void AddBanner(Type bannerType)
    {
        BannerBase banner = BannersManager.instance.GetBanner(bannerType);
        if (banner == null)
        {
            Debug.LogError("BannersManager.banners has no " + bannerType.Name);
            return;
        }
        AddBanner(banner);
    }

    public void AddBanner(BannerBase banner)
    {
        if (!banner.ShouldShow())
            return;

        banner.gameObject.SetActive(true);
        banner.Config();
        banner.OnShow(bannersParent);
        // Banners appear in the order they are added, also one that was still in this group.
        banner.transform.SetSiblingIndex(bannersParent.transform.childCount - 1);

        if (!shownBanners.Contains(banner))
            shownBanners.Add(banner);
    }

    public void HideBanners()
    {
        // Copied first: a banner's OnHide may lead back into this window.
        List<BannerBase> toHide = new List<BannerBase>(shownBanners);
        shownBanners.Clear();

        foreach (BannerBase banner in toHide)
        {
            // A banner another window has taken since is left to that window.
            if (banner.state == BannerState.OPENED && banner.transform.parent == bannersParent.transform)
                banner.OnHide();
        }
    }
}
