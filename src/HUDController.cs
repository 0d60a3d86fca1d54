/*
 * Singleton HUD for online matches that shows the remaining time, a countdown over the last three
 * seconds and both players' distance. OnStartOnlineMatch clears the countdown text, resets
 * lastNumber and refreshes the distances. UpdateElapsedTime takes the time in restante and drives
 * the countdown, changing the text and sounds only when the rounded value moves.
 * HideCuentaAtrasLabel hides the countdown again when the challenge finishes.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HUDController : MonoBehaviour {
    
    public static HUDController instance;
    public Camera camera2D;
    public GameObject sideArrowHelper;

    public Text devPowerLabel;
    public GameObject playingTimer;
    public Text cuentaAtrasLbl;
    public Text versusDistance;
    public GameObject opponentDiedSprite;
    public GameObject floorMarker;

    public Text elapsedTimeLabel;

    public Text opponentNameLabel;
    public Image opponentFlagSprite;

    int lastNumber = 0;

    public GameObject skinEditorButton;
    public GameObject skinEditorWindow;

    public Camera mainCamera;
    public GameObject explosionUI;

    public GameObject illuminatiUI;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Returns true as soon as any market item is still locked, and false when all are unlocked or
    /// the item list is empty.
    /// </summary>
    public bool CheckSkinChallengue()
    {
        foreach(MarketItemInfo item in MarketController.instance.items)
        {
            if(!item.unlocked)
            {
                return true;
            }
        }

        return false;
    }

    public void OnStartOnlineMatch()
    {
        cuentaAtrasLbl.text = string.Empty;
        lastNumber = 0;
        UpdatePlayersProgress();
    }

    public void OnOnlineChallengeFinished()
    {
        HideCuentaAtrasLabel();
    }

    public void ShowSideArrow(bool show)
    {
    }

    public void UpdateElapsedTime(float restante)
    {
        // The #### custom format prints a rounded whole number and an empty string for 0.
        elapsedTimeLabel.text = restante.ToString("####");

        if(restante <= 3 && restante >= 0)
        {
            cuentaAtrasLbl.gameObject.SetActive(true);
            // Acts only when the rounded value changes. Mathf.RoundToInt rounds halves to even, so
            // 2.5 gives 2. At 3 the power button is hidden without changing the text, 2 and 1 beep
            // and show the digit, and 0 shows FINISH with the bell.
            if(Mathf.RoundToInt(restante) != lastNumber)
            {
                lastNumber = Mathf.RoundToInt(restante);
                if(lastNumber == 0)
                {
                    cuentaAtrasLbl.text = "FINISH";
                    AudioManager.instance.PlayClip("hud", "bell");
                }
                else if(lastNumber == 3)
                {
                    SpecialHabilitiesManager.instance.powerButton.SetActive(false);
                }
                else
                {
                    AudioManager.instance.PlayClip("hud", "beep");
                    cuentaAtrasLbl.text = lastNumber.ToString();
                }
                // Setting the scale to 1.5 first makes each punch bounce around 1.5 and settle
                // back there.
                cuentaAtrasLbl.transform.localScale = Vector3.one * 1.5f;
                cuentaAtrasLbl.transform.DOPunchScale(Vector3.one * 1.5f, 0.4f);
            } 
        }
    }

    public void UpdatePlayersProgress()
    {
        // Shows each player's currentBlockInfo.z minus 5, so z values of 12 and 9 give "7 - 4".
        versusDistance.text = (PlayersManager.instance.player.currentBlockInfo.z - 5).ToString() + " - " + (PlayersManager.instance.opponent.currentBlockInfo.z - 5).ToString();
    }

    public void HideCuentaAtrasLabel()
    {
        cuentaAtrasLbl.gameObject.SetActive(false);
    }

    public void StartBadConnection()
    {
    }
    public void HideBadConnection()
    {
    }
}
