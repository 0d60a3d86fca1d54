/*
 * Banner shown while the current history pack is time-locked. It shows the pack's world icon,
 * counts the remaining lock time down each frame, and offers a rewarded video that can end the
 * lock. OnShow sets the active flag that drives the countdown. Update hides the banner once the
 * timer reaches zero, and OnHide then asks the history manager to unlock only if the banner was
 * still active. The server and video callbacks close the waiting panel, and a confirmed server
 * reply also reloads quest data.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HistoryLockedVideoBanner : BannerBase {
    public Text timer;
    public bool active;
    public Image image;
    public Button videoButton;
    

    public override void OnShow(VerticalLayoutGroup vlg) {
        active = true;
        // Throws if no skin table matches the current pack's world, since Find then returns null.
        image.sprite = MarketTableController.instance.skinTables.Find(l => l.worldType == HistoryManager.instance.currentPack.world).icon;

        bool hasVideo = AdsManager.instance.IsAdReady();
        bool hasInternet = Application.internetReachability != NetworkReachability.NotReachable;
        
        // The button and its flicker effect are enabled only when an ad is loaded and the device
        // reports some network reachability.
        if (hasVideo && hasInternet) {
            videoButton.GetComponent<ButtonSpriteFlick>().OnActive();
        } else {
            videoButton.GetComponent<ButtonSpriteFlick>().OnDeactive();
        }

        videoButton.interactable = hasVideo && hasInternet;

        base.OnShow(vlg);
    }

    public RewardVideoButton adsHelper;

    public override void OnHide() {
        // The active check keeps the unlock request from being sent twice: Update calls OnHide at
        // zero and clears active, so a later OnHide skips the request.
        if (active && HistoryManager.instance.currentPack.timer <= 0) {
            HistoryManager.instance.OnLockedBannerHidden();
        }

        active = false;
        base.OnHide();
    }
    // Update is called once per frame
    void Update() {
        if (!active) return;

        if(HistoryManager.instance.currentPack.timer <= 0) {
            OnHide();
        } else {
            TimeSpan t = TimeSpan.FromSeconds(HistoryManager.instance.currentPack.timer);

			if (t.TotalHours >= 1) {
				// Whole hours count the days too, so 90000 s shows "25h 0m".
				timer.text = ((int)t.TotalHours).ToString() + "h " + t.Minutes.ToString() + "m";
			} else {
				timer.text = t.Minutes.ToString() + "m " + t.Seconds.ToString() + "s";
			}
        }
    }

    public void OnClickVideo() {
        ShowVideo();
    }

    public void ShowVideo() {
        if (AdsManager.instance.IsAdReady()) {
            AdsManager.instance.ShowVideo(VideoType.UNLOCKPACK);
        }
    }
    public void OnVideoFinished() {
        GAController.instance.OnAdFinished(false, "levelsPackUnlocked", VideoType.UNLOCKPACK);
        HistoryManager.instance.OnLockedBannerHidden();
    }

    public void OnServerConfirmed() {
        OnHide();
        HistoryManager.instance.LoadQuestData();
        TrainingManager.instance.OnShowWindow();
        WaitingServerPanel.instance.Hide();
    }
    public void OnServerError() {
        WaitingServerPanel.instance.Hide();
    }
    public void OnVideoCancelled() {
        WaitingServerPanel.instance.Hide();
    }
}
