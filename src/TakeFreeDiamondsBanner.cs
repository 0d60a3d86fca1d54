/*
 * Shows the free present as a banner: a take button when the present is new, otherwise a
 * countdown. Start caches the present that needs no video, and while the banner is shown Update
 * redraws it every frame through UpdateBanner.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TakeFreeDiamondsBanner : BannerBase
{
    public Text timer;
    public bool active;

    public Sprite backgroundTake, backgroundTimer;

    public PresentOption present;

    public ButtonSpriteFlick flickButton;


    void Start()
    {
        present = PresentsController.instance.presents.Find(p=> p.needVideo == false);
    }

    public override void OnShow(UnityEngine.UI.VerticalLayoutGroup vlg)
    {
        active = true;
        timer.gameObject.SetActive(true);
        button.SetActive(false);

        UpdateBanner();

        base.OnShow(vlg);
    }


    /// <summary>
    /// After a finished game the banner is offered only if the free present is new or has under 30
    /// left; in any other game state it is always offered.
    /// </summary>
    public override bool ShouldShow()
    {
        if(GameController.instance._gameState == GameController.GameState.Finished)
        {
            if (PresentsController.instance.presents.Find(p => p.needVideo == false).newPresent || PresentsController.instance.presents.Find(p => p.needVideo == false).leftTime < 30)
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

            // The seconds are split into parts: 3725 gives "1h 2m", 125 gives "2m 5s" and 45 gives
            // "45s". Hours leaves out whole days, so 90000 reads "1h 0m".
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

    public void OnClickOpen()
    {
        OnlineManager.instance.GetFreeReward();

        // The banner hides itself right away only after a finished game.
        if (GameController.instance.gState == GameController.GameState.Finished)
            OnHide();
    }
}
