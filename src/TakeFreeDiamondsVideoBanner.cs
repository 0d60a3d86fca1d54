/*
 * Works like the free present banner but for the present that needs a video, with the same
 * take-or-countdown display refreshed every frame while shown. On show it also turns the video
 * button on or off.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TakeFreeDiamondsVideoBanner : BannerBase
{
    public Text timer;
    public bool active;

    public Sprite backgroundTake, backgroundTimer;

    public PresentOption present;

    public Button videoButton;

    void Start()
    {
        present = PresentsController.instance.presents.Find(p => p.needVideo == true);
    }

    public override void OnShow(UnityEngine.UI.VerticalLayoutGroup vlg)
    {
        active = true;

        base.OnShow(vlg);

        //ADS//
        bool videoAvailable = AdsManager.instance.IsAdReady() && Application.internetReachability != NetworkReachability.NotReachable;

        // A video counts as available only when an ad is ready and the device has some network
        // reachability. The same flag drives the flick effect and whether the button can be
        // pressed.
        if (videoAvailable)
        {
            videoButton.GetComponent<ButtonSpriteFlick>().OnActive();
        }
        else
        {
            videoButton.GetComponent<ButtonSpriteFlick>().OnDeactive();
        }

        videoButton.interactable = videoAvailable;
    }

    public override bool ShouldShow()
    {
        if (GameController.instance._gameState == GameController.GameState.Finished)
        {
            //ADS//
            if (AdsManager.instance.IsAdReady())
                return false;

            // Reached after a finished game only when no ad is ready. The banner then shows if the
            // video present is new or has under 30 left; any other game state always shows it.
            if (PresentsController.instance.presents.Find(p => p.needVideo == true).newPresent || PresentsController.instance.presents.Find(p => p.needVideo == true).leftTime < 30)
            {
                return true;
            }
            return false;
        }

        return true;
    }

    public override void OnHide()
    {
        active = false;
        base.OnHide();
    }

    void Update()
    {
        if (!active)
            return;

        //UpdateTimer
        UpdateBanner();
    }

    public override void UpdateBanner()
    {
        if (present.newPresent)
        {
            backgroundImage.sprite = backgroundTake;
            timer.gameObject.SetActive(false);

            button.SetActive(true);
        }
        else
        {
            backgroundImage.sprite = backgroundTimer;

            timer.gameObject.SetActive(true);
            button.SetActive(false);

            // Formatted the same way as the free banner: 3725 s reads "1h 2m" and 45 s reads
            // "45s".
            TimeSpan time = TimeSpan.FromSeconds(present.timer);

            if (time.Hours > 0)
                timer.text = time.Hours.ToString() + "h " + time.Minutes.ToString() + "m";
            else if (time.Minutes > 0)
                timer.text = time.Minutes.ToString() + "m " + time.Seconds.ToString() + "s";
            else
                timer.text = time.Seconds.ToString() + "s";
        }

        base.UpdateBanner();
    }

    public void OnClickVideo()
    {
        OnlineManager.instance.GetVideoReward();

        // The banner hides itself only when the game is finished.
        if(GameController.instance.gState == GameController.GameState.Finished)
        OnHide();
    }
}
