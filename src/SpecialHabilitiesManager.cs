/*
 * Drives the local player's power button: while charging, Update fills the button over
 * timeToFullPower, and once charged it switches each frame between canUse and cantUse depending on
 * whether the player is idle and off water. A click runs DoPower, which marks the button inUse and
 * calls ExecutePower on currentPower, and OnFinishedPower puts it back to charging. Every write
 * through specialButtonState ends in OnStateChanged, which picks the enabled or disabled sprite.
 * The opponent's power is kept apart in opponentPower, and GetPower chooses between the two by
 * player.
 */
using UnityEngine;
using I2.Loc;
using DG.Tweening;
using UnityEngine.UI;

public class SpecialHabilitiesManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake; the last instance to wake is the one other code reaches.
    /// </summary>
    public static SpecialHabilitiesManager instance;
    public GameObject powerButton;
    public enum specialButtonStates
    {
        none,
        charging,
        charged,
        canUse,
        cantUse,
        inUse
    }

    public int usingEditorPower = -1;

    public specialButtonStates specialButtonState
    {
        get { return _specialButtonState; }
        set
        {
            if (value != _specialButtonState)
            {
                _specialButtonState = value;
                OnStateChanged();
            }
            OnStateChanged();
        }
    }
    /// <summary>
    /// Backing field read by OnStateChanged; writing it directly skips the sprite update the
    /// property performs.
    /// </summary>
    public specialButtonStates _specialButtonState;
    public bool playingWithPower;
    public float timeToFullPower;
    public float timer;

    public Shader greyScaleShader;
    public Shader colorShader;

    public bool tutorialCompleted;
    public Image buttonSprite;
    public Sprite powerButton_disabled;
    public Sprite powerButton_enabled;

    public Image powerBackgroundSprite;

    public Text powerNameButton;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // The tutorial flag is stored as the text true or false under the tutopower key and
        // defaults to false.
        tutorialCompleted = bool.Parse(PlayerPrefs.GetString("tutopower", "false"));
    }
    public ControlledHabilitie currentPower;
    public ControlledHabilitie opponentPower;

    public ControlledHabilitie GetPower(CrossyController cc)
    {
        if(cc == PlayersManager.instance.player)
        {
            return currentPower;
        }else
        {
            return opponentPower;
        }
    }

    public void OnPlayWithPower(ControlledHabilitie newPower,MarketItemInfo mii = null)
    {
        // Without a market item, the current market selection supplies the charge time and power
        // type.
        if(mii == null)
        {
            mii = MarketController.instance.currentSelection.currentInfo;
        }
        currentPower = newPower;
        currentPower.timeToFullPower = mii.chargeTimeValue;

        // The power type picks the normal and grey sprites and the localized name; the button
        // starts grey with the timer at zero.
        var powerKey = MarketController.instance.powerKeys.Find( (KeyByPower pk)=>{ return pk.powerType == mii.powerType; } );
        
        powerButton_enabled = powerKey.normalSprite;
        powerButton_disabled = powerKey.greySprite;
        buttonSprite.sprite = powerButton_disabled;
        powerBackgroundSprite.sprite = powerButton_disabled;

        powerNameButton.text = LocalizationManager.GetTranslation(MarketController.instance.GetKeyByPower(mii.powerType));
        playingWithPower = true;
        timeToFullPower = currentPower.timeToFullPower;
        timer = 0f;
    }

    public void OnPlayWithPowerOpponent(ControlledHabilitie newPower)
    {
        opponentPower = newPower;
    }

    public void OnStartPlaying()
    {
        // The button is shown and starts charging only when a power was chosen and the game is not
        // in the tutorial.
        if (playingWithPower && !HistoryManager.instance.tutorial)
        {
            powerButton.SetActive(true);
            specialButtonState = specialButtonStates.charging;
        }

    }
    public void ActivateButton()
    {
        powerButton.SetActive(true);
        specialButtonState = specialButtonStates.charging;
        // Starting the timer at full makes the next charging Update in the Playing state pass
        // timeToFullPower and mark the button charged.
        timer = timeToFullPower;
    }

    private void Update()
    {
        if (playingWithPower)
        {
            // Charging and the usable check pause while the local player has no block or the game
            // is not in the Playing state.
            if (PlayersManager.instance.player.currentBlockInfo == null || GameController.instance.gState != GameController.GameState.Playing)
            {
                return;
            }

            if (specialButtonState == specialButtonStates.charging)
            {
                timer += Time.deltaTime;
                // fillAmount runs from 0 to 1; with timeToFullPower at 10, five seconds of play
                // gives 0.5.
                buttonSprite.fillAmount = timer / timeToFullPower;

                if (timer > timeToFullPower)
                {
                    powerButton.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 1f), 0.3f, 10);
                    AudioManager.instance.PlayClip("hud", "powerPrepared");
                    // The sprite stays grey on becoming charged; it turns enabled only once a
                    // later frame's check sets canUse.
                    buttonSprite.sprite = powerButton_disabled;
                    specialButtonState = specialButtonStates.charged;
                    timer = 0f;
                }
            }
            else if (specialButtonState == specialButtonStates.charged || specialButtonState == specialButtonStates.cantUse || specialButtonState == specialButtonStates.canUse) 
            {
                    
                // The power counts as usable only while the player's controller state is None and
                // its block is not in a water row.
                if (PlayersManager.instance.player.mState == CrossyController.CrossyControllerState.None)
                {

                    if (PlayersManager.instance.player.currentBlockInfo != null)
                    {
                        if(PlayersManager.instance.player.currentBlockInfo.row.type != TerrainRowType.WATER)
                        {
                            specialButtonState = specialButtonStates.canUse;
                        }else
                        {   
                            specialButtonState = specialButtonStates.cantUse;
                        }
                    }
                    else
                    {
                        specialButtonState = specialButtonStates.cantUse;
                    }
                }
                else
                {
                    specialButtonState = specialButtonStates.cantUse;
                }
            }
        }

    }

    public void PlayWithoutPower()
    {
        usingEditorPower = -1;
        playingWithPower = false;
        powerButton.SetActive(false);
    }


    public void OnLost()
    {
        powerButton.SetActive(false);

        currentPower.ResetPower();
    }

    public void CanExecute()
    {
        powerButton.SetActive(true);
        specialButtonState = specialButtonStates.canUse;
    }

    public void CantExecute()
    {
        powerButton.SetActive(false);
        specialButtonState = specialButtonStates.cantUse;
    }

    public bool firstJump;

    public void DoPower()
    {
        if (firstJump)
        {
            firstJump = false;
            // The analytics tutorial step is reported once, on the first use after firstJump is
            // set.
            GAController.instance.OnTutorialStep(2, "Jump");
        }

        specialButtonState = specialButtonStates.inUse;
        buttonSprite.fillAmount = 0;

        currentPower.ExecutePower();

    }

    public void OnPressPowerButton()
    {
        PlayersManager.instance.player.swipeState = CrossyDirectionController.SwipeState.none;
        PlayersManager.instance.player.ResetScale();
    }

    public void OnClickExecutePower()
    {
        if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            // In online challenges, clicks are ignored when less than 3 seconds of the challenge
            // remain.
            if(OnlineManager.instance.challengeTotalDuration - OnlineManager.instance.challengeElapsedTime < 3f)
            {
                return;
            }
        }

        if (!tutorialCompleted)
        {
            PlayerPrefs.SetString("tutopower", "true");
            tutorialCompleted = true;
        }

        // A power without canAttack must also pass CheckCanExecute; OnStateChanged applies the
        // same rule when choosing the sprite.
        if(specialButtonState == specialButtonStates.canUse)
        {
            if(!currentPower.canAttack)
            {
                if (currentPower.CheckCanExecute())
                {
                    DoPower();

                }
            }
            else
            {
                DoPower();
            }
            
        }
        // Swipe state and scale are reset on every click, even when no power runs.
        PlayersManager.instance.player.swipeState = CrossyDirectionController.SwipeState.none;
        PlayersManager.instance.player.ResetScale();
    }

    public void OnFinishedPower()
    {
        PlayersManager.instance.player.swipeState = CrossyDirectionController.SwipeState.none;
        // Charging resumes from zero, since the timer was reset when the button became charged.
        specialButtonState = specialButtonStates.charging;
    }

    public void OnStateChanged()
    {
        switch (_specialButtonState)
        {
            case specialButtonStates.none:
                buttonSprite.sprite = powerButton_disabled;
                break;
            case specialButtonStates.charging:
                buttonSprite.sprite = powerButton_disabled;
                break;
            case specialButtonStates.charged:
                // The charged state keeps whatever sprite Update set.
                break;
            case specialButtonStates.canUse:
                if (!currentPower.canAttack)
                {
                    if (currentPower.CheckCanExecute())
                    {
                        buttonSprite.sprite = powerButton_enabled;
                    }
                    else
                    {
                        buttonSprite.sprite = powerButton_disabled;
                    }
                }
                else
                {
                    buttonSprite.sprite = powerButton_enabled;
                }
                break;
            case specialButtonStates.cantUse:
                buttonSprite.sprite = powerButton_disabled;
                break;
            case specialButtonStates.inUse:
                buttonSprite.sprite = powerButton_disabled;
                break;
            default:
                break;
        }
    }
}
