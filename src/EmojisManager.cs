/*
 * Drives an emoji chat between the local player and an online opponent: a bar that slides in to
 * pick an emoji, plus a sent and a received speech bubble that follow their characters on screen.
 * Sending shows the local bubble, plays one of the emoji's sounds and passes the id to
 * OnlineManager; ReceivedEmoji shows the opponent's. UpdateEmoji, started as a coroutine,
 * positions a bubble every frame until it is deactivated, and a delayed Invoke of the matching
 * Disable method hides ordinary emojis after 2.5 seconds. Death and disconnection bubbles get no
 * timed disable. The enabled setting persists in PlayerPrefs under "emojisEnabled".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// The send and receive paths index the emojis list by position rather than by id, and pick a
/// random entry of sounds, so an entry needs at least one clip.
/// </summary>
[System.Serializable]
public class Emoji
{
    public Sprite emojiSprite;
    public int id;
    public AudioClip[] sounds;
}

public class EmojisManager : MonoBehaviour
{
    public static EmojisManager instance;
    public GameObject emojisPanel;
    public RectTransform emojisBar;
    public GameObject sentEmoji;
    public GameObject receivedEmoji;
    public Sprite deadSprite, disconnectedSprite;
    public AnimationCurve appearEmoji, hideEmoji;
    /// <summary>
    /// True while the bar is at its open position; OnClickBar toggles on it and CloseDelayed acts
    /// only while it is set.
    /// </summary>
    public bool opened;

    [SerializeField]
    public List<Emoji> emojis;

    /// <summary>
    /// Only blocks incoming emojis with an id of 0 or more; sending is not checked against it.
    /// </summary>
    public bool emojisEnabled;

    public Sprite enabledEmojisSprite, disabledEmojisSprite;
    public Image emojisStateImage;

    // The UpdateEmoji running for each bubble, stopped when the bubble is shown again.
    Coroutine sentTracker, receivedTracker;

    void Awake()
    {
        instance = this;
        // A missing key reads as 1, so emojis start enabled on the first run.
        emojisEnabled = PlayerPrefs.GetInt("emojisEnabled", 1) == 1;
        emojisStateImage.sprite = (emojisEnabled) ? enabledEmojisSprite : disabledEmojisSprite;
    }

    public void ShowBar()
    {
        emojisPanel.gameObject.SetActive(true);
        // Showing or hiding the panel always resets the bar to its closed position almost
        // instantly.
        Close(false);
    }

    public void HideBar()
    {
        emojisPanel.gameObject.SetActive(false);
        Close(false);
    }

    public void OnClickBar()
    {
        if (!opened)
        {
            Open(true);
        }
        else
        {
            Close(true);
        }
    }

    void Close(bool withEffect)
    {
        // Without this, a timer left by an earlier Open could close a bar that was closed and
        // reopened before its own 3 seconds pass.
        CancelInvoke("CloseDelayed");

        if (withEffect)
        {
            // -950 is the hidden anchored Y and -7 the open one; the 0.01 s tween stands in for an
            // immediate jump.
            emojisBar.DOAnchorPosY(-950, 0.3f);
        }
        else
        {
            emojisBar.DOAnchorPosY(-950, 0.01f);
        }

        opened = false;
    }

    void Open(bool withEffect)
    {
        if (withEffect)
        {
            emojisBar.DOAnchorPosY(-7, 0.3f);
        }
        else
        {
            emojisBar.DOAnchorPosY(-7, 0.01f);
        }

        opened = true;
        // Auto-closes after 3 seconds unless a close happens first and cancels it.
        Invoke("CloseDelayed", 3f);
    }

    public void CloseDelayed()
    {
        if (opened)
        {
            Close(true);
        }
    }

    /// <summary>
    /// Each frame takes a point one unit above the character, converts it to Camera.main viewport
    /// coordinates, keeps it inside a margin and maps it back through the HUD's camera2D. The
    /// background's z rotation turns toward the character or toward the screen edge it left by. The
    /// do-while places the bubble at least once, and the loop ends on the first frame the bubble
    /// object is inactive.
    /// </summary>
    public IEnumerator UpdateEmoji(GameObject emoji, CrossyController player, bool isDead = false)
    {
        Transform emojiBackground = emoji.transform.Find("background").transform;

        do
        {
            Vector3 playerPos = Vector3.zero;

            // A dead character is followed at its block's playerPosition instead of its transform;
            // which died flag is read depends on whether this is the local player.
            if (player == PlayersManager.instance.player)
            {
                if(OnlineManager.instance.yourPlayer.died)
                {
                    playerPos = player.currentBlockInfo.playerPosition + Vector3.up;
                }
                else
                {
                    playerPos = player.mTrans.position + Vector3.up;
                }
            }
            else
            {
                if (OnlineManager.instance.opponentPlayer.died)
                {
                    playerPos = player.currentBlockInfo.playerPosition + Vector3.up;
                }
                else
                {
                    playerPos = player.mTrans.position + Vector3.up;
                }
            }

            // Keeps the tracked height between 1 and 10 world units whatever the character's Y.
            playerPos.y = Mathf.Clamp(playerPos.y, 1f, 10f);

            Vector3 viewportPoint = Camera.main.WorldToViewportPoint(playerPos);

            // On screen means at least 5% away from every viewport edge.
            bool insideCamera = viewportPoint.y >= 0.05f && viewportPoint.y <= 0.95f && viewportPoint.x >= 0.05f && viewportPoint.x <= 0.95f;

            if (insideCamera)
            {
                if (isDead)
                {
                    emojiBackground.eulerAngles = new Vector3(0f, 0f, -90f);
                }
                else
                {
                    // An ordinary emoji is shifted toward the screen centre: x 0.7 becomes 0.625
                    // with rotation 0, x 0.3 becomes 0.375 with the background turned 180.
                    if (viewportPoint.x > 0.5f)
                    {
                        viewportPoint.x -= 0.075f;
                        emojiBackground.eulerAngles = new Vector3(0f, 0f, 0f);
                    }
                    else
                    {
                        viewportPoint.x += 0.075f;
                        emojiBackground.eulerAngles = new Vector3(0f, 0f, 180f);
                    }
                }
            }
            else
            {
                // The checks go bottom, top, left, right, so a point off a corner takes the
                // vertical edge's rotation.
                if (viewportPoint.y < 0.05f)
                {
                    emojiBackground.eulerAngles = new Vector3(0f, 0f, -90f);
                }
                else if (viewportPoint.y > 0.95f)
                {
                    emojiBackground.eulerAngles = new Vector3(0f, 0f, 90f);
                }
                else if (viewportPoint.x < 0.05f)
                {
                    emojiBackground.eulerAngles = new Vector3(0f, 0f, 180f);
                }
                else if (viewportPoint.x > 0.95f)
                {
                    emojiBackground.eulerAngles = new Vector3(0f, 0f, 0f);
                }

                // Pins the bubble just inside the edge: a y of -0.2 becomes 0.065.
                viewportPoint.y = Mathf.Clamp(viewportPoint.y, 0.065f, 0.935f);
                viewportPoint.x = Mathf.Clamp(viewportPoint.x, 0.065f, 0.935f);
            }

            Vector3 newPosition = HUDController.instance.camera2D.ViewportToWorldPoint(viewportPoint);

            emoji.transform.position = newPosition;
            yield return null;
        } while (emoji.activeSelf);
    }

    /// <summary>
    /// An id of -1 means the opponent died; that message gets through even when the player has
    /// turned emojis off. An id outside the emoji list shows nothing.
    /// </summary>
    public void ReceivedEmoji(int id)
    {
        // Ids from emojis.Count upward are dropped, e.g. id 5 with five entries.
        if ((!emojisEnabled && id >= 0) || emojis.Count <= id)
        {
            return;
        }

        // A disable still pending for an earlier bubble would hide this one early.
        CancelInvoke("DisableReceivedEmoji");
        receivedEmoji.SetActive(true);

        // Killing tweens first stops a delayed shrink from an earlier bubble from hiding this one
        // partway.
        receivedEmoji.transform.DOKill();
        receivedEmoji.transform.localScale = Vector3.zero;
        receivedEmoji.transform.DOScale(Vector3.one, 0.25f).SetEase(appearEmoji);

        if (id == -1)
        {
            receivedEmoji.transform.Find("emoji").GetComponent<Image>().sprite = deadSprite;
        }
        else
        {
            receivedEmoji.transform.Find("emoji").GetComponent<Image>().sprite = emojis[id].emojiSprite;
            AudioManager.instance.Play(emojis[id].sounds[Random.Range(0, emojis[id].sounds.Length)]);
            // The shrink starts at 2.4 s and lasts 0.1 s, so it ends just as this disable fires;
            // the death bubble gets neither and stays.
            Invoke("DisableReceivedEmoji", 2.5f);
            receivedEmoji.transform.DOScale(Vector3.zero, 0.1f).SetEase(hideEmoji).SetDelay(2.4f);
        }

        if (receivedTracker != null) StopCoroutine(receivedTracker);
        receivedTracker = StartCoroutine(UpdateEmoji(receivedEmoji, PlayersManager.instance.opponent, id == -1));
    }

    /// <summary>
    /// The id is an index into emojis and is sent unchanged; emojisEnabled does not stop sending.
    /// </summary>
    public void OnClickSendEmoji(int id)
    {
        Close(true);

        sentEmoji.SetActive(true);
        sentEmoji.transform.Find("emoji").GetComponent<Image>().sprite = emojis[id].emojiSprite;

        sentEmoji.transform.DOKill();
        sentEmoji.transform.localScale = Vector3.zero;
        sentEmoji.transform.DOScale(Vector3.one, 0.25f).SetEase(appearEmoji);
        if (sentTracker != null) StopCoroutine(sentTracker);
        sentTracker = StartCoroutine(UpdateEmoji(sentEmoji, PlayersManager.instance.player));

        OnlineManager.instance.SendEmojiBySocket(id);

        AudioManager.instance.Play(emojis[id].sounds[Random.Range(0, emojis[id].sounds.Length)]);
        sentEmoji.transform.DOScale(Vector3.zero, 0.1f).SetEase(hideEmoji).SetDelay(2.4f);
        // Dropping the earlier timer keeps a quick second send from being hidden before its own
        // 2.5 seconds.
        CancelInvoke("DisableSentEmoji");
        Invoke("DisableSentEmoji", 2.5f);
    }

    public void SendDeadEmoji()
    {
        HideBar();
        // The bubble of an emoji sent just before stays: its tracker and pending disable end here.
        if (sentTracker != null) StopCoroutine(sentTracker);
        CancelInvoke("DisableSentEmoji");

        sentEmoji.SetActive(true);

        sentEmoji.transform.DOKill();
        sentEmoji.transform.localScale = Vector3.zero;
        sentEmoji.transform.DOScale(Vector3.one, 0.25f).SetEase(appearEmoji);
        sentEmoji.transform.Find("emoji").GetComponent<Image>().sprite = deadSprite;
        sentTracker = StartCoroutine(UpdateEmoji(sentEmoji, PlayersManager.instance.player, true));

        // Sends the same -1 that ReceivedEmoji turns into the death sprite.
        OnlineManager.instance.SendEmojiBySocket(-1);
    }

    public void OnOpponentPlayerDead()
    {
        // When the opponent is already marked died, the disconnection bubble is not shown, leaving
        // any death bubble in place.
        if (OnlineManager.instance.opponentPlayer.died)
        {
            return;
        }

        if (receivedTracker != null) StopCoroutine(receivedTracker);
        CancelInvoke("DisableReceivedEmoji");

        receivedEmoji.SetActive(true);

        receivedEmoji.transform.DOKill();
        receivedEmoji.transform.localScale = Vector3.zero;
        receivedEmoji.transform.DOScale(Vector3.one, 0.25f).SetEase(appearEmoji);
        receivedEmoji.transform.Find("emoji").GetComponent<Image>().sprite = disconnectedSprite;

        // isDead is true, so the bubble is anchored at the opponent's block position with the
        // background at -90, and no timed disable is scheduled.
        receivedTracker = StartCoroutine(UpdateEmoji(receivedEmoji, PlayersManager.instance.opponent, true));
    }

    /// <summary>
    /// Deactivating also ends that bubble's UpdateEmoji loop at its next check.
    /// </summary>
    public void DisableSentEmoji()
    {
        sentEmoji.transform.DOKill();
        sentEmoji.SetActive(false);
    }

    public void DisableReceivedEmoji()
    {
        receivedEmoji.transform.DOKill();
        receivedEmoji.SetActive(false);
    }

    public void ChangeEmojisState()
    {
        // The new state is saved through OnEnableEmojis or OnDisableEmojis as 1 or 0, the values
        // Awake reads back.
        emojisEnabled = !emojisEnabled;
        emojisStateImage.sprite = (emojisEnabled) ? enabledEmojisSprite : disabledEmojisSprite;

        if (emojisEnabled)
        { OnEnableEmojis(); }
        else
        { OnDisableEmojis(); }
    }

    public void OnDisableEmojis()
    {
        PlayerPrefs.SetInt("emojisEnabled", 0);
    }

    public void OnEnableEmojis()
    {
        PlayerPrefs.SetInt("emojisEnabled", 1);
    }
}
