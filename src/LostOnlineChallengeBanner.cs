/*
 * Loss banner for an online challenge. It plays the lose sound, shows the trophies lost and adds
 * the same amount to the opponent's trophies. It hides the next button while lastRacha is above
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LostOnlineChallengeBanner : BannerBase {

    public Text lostTrophiesLabel;

    public GameObject nextButton;

    public override void OnShow(VerticalLayoutGroup vlg)
    {
        AudioManager.instance.PlayClip("hud", "lose");    
        base.OnShow(vlg);
        // Below the opponent uses challenge.w, above uses challenge.b, and equal uses challenge.w.
        // The player's own Trophies are not changed here.
        if(OnlineManager.instance.yourPlayer.Trophies < OnlineManager.instance.opponentPlayer.Trophies)
        {
            // With a w of 12 the label reads -12 and the opponent gains 12.
            lostTrophiesLabel.text = "-"+OnlineManager.instance.challenge.w.ToString();
            OnlineManager.instance.opponentPlayer.Trophies += OnlineManager.instance.challenge.w;
        }
        else
        if(OnlineManager.instance.yourPlayer.Trophies > OnlineManager.instance.opponentPlayer.Trophies)
        {
            lostTrophiesLabel.text = "-"+OnlineManager.instance.challenge.b.ToString();
            OnlineManager.instance.opponentPlayer.Trophies += OnlineManager.instance.challenge.b;
        }
        else
        if(OnlineManager.instance.yourPlayer.Trophies == OnlineManager.instance.opponentPlayer.Trophies)
        {
            lostTrophiesLabel.text = "-"+OnlineManager.instance.challenge.w.ToString();
            OnlineManager.instance.opponentPlayer.Trophies += OnlineManager.instance.challenge.w;
        }

        if(OnlineManager.instance.yourPlayer.lastRacha > 0)
        {
            nextButton.SetActive(false);
        }
        else
        {
            nextButton.SetActive(true);
        }
    }
}
