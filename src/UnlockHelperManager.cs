/*
 * Shows one unlock message label over a world object. SetUnlockMessage does nothing while a
 * message is shown, so the first message stays until FinishMessage. Update keeps the label over
 * the target using the world and UI cameras, and ends the message once the target is null or
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockHelperManager : MonoBehaviour {


    public GameObject unlockMessage;
    public Text messageLabel;
    public bool show;
    public Transform currentTarget;

    public Camera uiCamera, worldCamera;

    public static UnlockHelperManager instance;

    void Awake()
    {
        instance = this;
    }

    public void SetUnlockMessage(Transform t, string message)
    {
        if (show)
            return;

        currentTarget = t;
        messageLabel.text = message;
        StartMessage();
    }

    public void StartMessage()
    {
        unlockMessage.SetActive(true);
        show = true;
    }

    public void FinishMessage() {
        unlockMessage.SetActive(false);
        show = false;
        unlockMessage.transform.position = Vector3.one * 10000;
    }

    void Update()
    {
        if (show)
        {
            if(currentTarget == null)
            {
                FinishMessage();
                return;
            }

            Vector3 viewportPoint = worldCamera.WorldToViewportPoint(currentTarget.position);

            // Only targets between 5 and 95 percent of the viewport height get the label. Outside
            // that range it is moved to 10000 on each axis.
            if (viewportPoint.y > 0.05f && viewportPoint.y < 0.95f)
            {
                Vector3 newPosition = uiCamera.ViewportToWorldPoint(viewportPoint);
                unlockMessage.transform.position = newPosition;
            }
            else
            {
                unlockMessage.transform.position = Vector3.one * 10000;
            }
        }
    }
}
