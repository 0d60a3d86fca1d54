using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Settings popup of the skin editor; closed with ResetTextureWindow after a preset is chosen.
/// </summary>
public class SkinSettingsWindow : MonoBehaviour
{
    public static SkinSettingsWindow instance;

    public GameObject window;

    public Image background;

    private void Awake()
    {
        instance = this;
    }

    public void OnHideWindow()
    {
        window.transform.DOKill(true);
        window.transform.DOPunchScale(Vector3.one * 0.2f, 0.25f, 5, 2f).SetEase(Ease.OutBounce);
        background.CrossFadeAlpha(0f, 0.3f, true);
        // Deactivated once the close punch has mostly played.
        Invoke("DisableWindow", 0.2f);
    }

    public void DisableWindow()
    {
        window.SetActive(false);
    }
}
