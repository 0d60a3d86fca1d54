using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Duel won: the mirror of LostOnlineChallengeBanner. The opponent loses the trophies you win; your
/// own count comes back from the server (FinishWindow asks for the user data).
/// </summary>
public class WinOnlineChallengeBanner : BannerBase {

    public Text wonTrophiesLabel;

    public override void OnShow(VerticalLayoutGroup vlg)
    {
        AudioManager.instance.PlayClip("hud", "confeti");
        base.OnShow(vlg);

        // As in VersusWindow's WIN case: b when you had fewer trophies than the opponent, else w.
        int won = OnlineManager.instance.yourPlayer.Trophies < OnlineManager.instance.opponentPlayer.Trophies
            ? OnlineManager.instance.challenge.b
            : OnlineManager.instance.challenge.w;

        wonTrophiesLabel.text = "+" + won.ToString();
        OnlineManager.instance.opponentPlayer.Trophies -= won;
    }
}
