using UnityEngine;

/// <summary>
/// Blocking "waiting" overlay shown while an ad, a purchase or a server call runs; the result
/// callback hides it. Hide is often called when nothing is shown (every ad end), which is harmless.
/// </summary>
public class WaitingServerPanel : MonoBehaviour
{
    public static WaitingServerPanel instance;

    // The overlay is a child, so this component stays active and Awake always sets instance.
    public GameObject panel;

    void Awake()
    {
        instance = this;
    }

    public void Show()
    {
        panel.SetActive(true);
    }

    public void Hide()
    {
        panel.SetActive(false);
    }
}
