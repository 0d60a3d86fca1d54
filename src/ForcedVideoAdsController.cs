using UnityEngine;

/// <summary>
/// Keeps a per-install ad percentage that persists between sessions and is seeded at 10 on first
/// launch.
/// </summary>
public class ForcedVideoAdsController : MonoBehaviour
{
    public static ForcedVideoAdsController instance;
    public int videosShown;
    public int forcedVideoCount;
    public int curPercent = 10;

    private void Awake()
    {
        instance = this;
        // Persists across scene loads, so video counts carry on from one scene to the next.
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        if(PlayerPrefs.HasKey("adPercent"))
        {
            curPercent = PlayerPrefs.GetInt("adPercent");
        }
        else
        {
            PlayerPrefs.SetInt("adPercent", 10);
            curPercent = 10;
        }
    }

    public void OnVideoShown()
    {
        videosShown++;
        // Each video takes 80 from the percentage, clamped at zero, so 10 falls to 0; the lowered
        // value is kept in PlayerPrefs for the next sessions.
        curPercent -= 80;
        curPercent = Mathf.Clamp(curPercent, 0, 100);
        PlayerPrefs.SetInt("adPercent", curPercent);
    }

    public void ShowAd()
    {
    }
}
