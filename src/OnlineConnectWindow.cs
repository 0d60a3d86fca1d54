/*
 * Keeps a static reference to itself from Awake and shows or hides its panel by toggling the
 * window object's active state.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlineConnectWindow : MonoBehaviour {
    public static OnlineConnectWindow instance;

    public GameObject window;
    public GameObject connectButton;

    private void Awake() {
        instance = this;
    }

    public void ShowWindow() {
        window.SetActive(true);
    }

    public void HideWindow() {
        window.SetActive(false);
    }
}
