/*
 * Shows a tutorial hand or arrow on the HUD. SetHand plays a touch or swipe animation at a preset
 * spot from handDatas, or in POINT mode starts UpdateArrow, which follows a world object each
 * frame and hides the hand when it stops. Hiding is skipped while an arrow tracks a live target
 * during play. In the pick-up quest of story pack 0, a hide turns into pointing at the nearest
 * pickup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
    using System;

public class TutorialHand : MonoBehaviour
{

    public static TutorialHand instance;

    public Animation anim;

    public handState state;
    public GameObject hand;

    [SerializeField]
    public List<HandData> handDatas;

    public Transform lastTransformToFollow;

    public Sprite handSprite, arrowSprite;
    public Image handImage;

    public enum handState { HIDDEN, TOUCH, SWIPE_RIGHT, SWIPE_LEFT, POINT }

    void Awake()
    {
        instance = this;
    }


    public void SetHand(handState hState, HandPosition pos, Transform reference = null)
    {

        // Pointing is refused unless the game state is Playing (the arrow follows its target only
        // during play), and the hand is hidden.
        if(hState == handState.POINT && GameController.instance._gameState != GameController.GameState.Playing)
        {
            hand.SetActive(false);
            StopAllCoroutines();
            return;
        }

            switch (hState)
        {
            case handState.HIDDEN:

                if(state == handState.POINT && lastTransformToFollow != null && GameController.instance._gameState == GameController.GameState.Playing)
                {
                    return;
                }

                if (VariablesGenerales.gameType == GameType.History)
                {
                    // When this holds and a pickup exists, the call recurses into POINT and
                    // returns, so state ends as POINT, set by the inner call.
                    bool tutorial = HistoryManager.instance.currentPack.packID == 0 && HistoryManager.instance.currentQuest.hQuest.questType == HistoryQuestType.PICK_UP;
                    if (tutorial)
                    {
                        Transform nearest = PickUpsManager.instance.GetNearestPickUp(PlayersManager.instance.player.transform.position);
                        if (nearest != null)
                        {
                            SetHand(handState.POINT, HandPosition.CENTER, nearest);
                            return;
                        }
                    }

                }

                hand.SetActive(false);
                StopAllCoroutines();
                break;
            case handState.TOUCH:

                handImage.sprite = handSprite;
                hand.SetActive(true);
                anim.Play("animTouch");
                break;
            case handState.SWIPE_RIGHT:

                handImage.sprite = handSprite;
                hand.SetActive(true);
                anim.Play("sideArrowAnim");
                break;
            case handState.SWIPE_LEFT:

                handImage.sprite = handSprite;
                hand.SetActive(true);
                anim.Play("sideArrowAnimLeft");
                break;
            case handState.POINT:

                // Without a target nothing changes, not even state.
                if (reference != null)
                {
                    handImage.sprite = arrowSprite;
    
                    hand.SetActive(true);
                lastTransformToFollow = reference.transform;

                anim.Play("animTouch");
                StopCoroutine("UpdateArrow");
                StartCoroutine("UpdateArrow");

                }
                else
                    return;

                break;
        }

        // A hand with a reference is placed by UpdateArrow instead. Otherwise handDatas must hold
        // an entry for pos, because the hand copies that entry's position and rotation.
        if (reference == null)
        {
            HandData h = handDatas.Find(delegate (HandData x) { return x.position == pos; });
            transform.position = h.reference.position;
            transform.rotation = h.reference.rotation;
        }

        state = hState;
    }

    public IEnumerator UpdateArrow()
    {
        transform.eulerAngles = new Vector3(0, 0, 0);
        do
        {
            // The target is projected with the main camera and raised by 0.2 of the viewport
            // height, so y 0.5 becomes 0.7. The hand is then placed at that point for the HUD's 2D
            // camera.
            Vector3 viewportPoint = Camera.main.WorldToViewportPoint(lastTransformToFollow.position);
            viewportPoint.y += 0.20f;

            Vector3 newPosition = HUDController.instance.camera2D.ViewportToWorldPoint(viewportPoint);

            transform.position = newPosition;

            yield return null;
        }
        while (gameObject.activeSelf && lastTransformToFollow != null && lastTransformToFollow.gameObject.activeSelf && GameController.instance._gameState == GameController.GameState.Playing);

        // The loop runs at least once and stops when the hand or target goes inactive, the target
        // is destroyed or play ends. Clearing the target first lets the hide below pass the HIDDEN
        // guard.
        lastTransformToFollow = null;

        SetHand(handState.HIDDEN, HandPosition.CENTER);

    }


}



/// <summary>
/// Pairs a HandPosition with the RectTransform whose position and rotation SetHand copies for it;
/// Serializable so the list can be filled in the Inspector.
/// </summary>
[Serializable]
public class HandData
{
    public HandPosition position;
    public RectTransform reference;
}
