using UnityEngine;

/// <summary>
/// Cross-promotion banner in the shop: opens the store page of another game.
/// </summary>
public class NewGameBanner : BannerBase
{
    public string gameURL;

    // Without a page to open there is nothing to promote.
    public override bool ShouldShow()
    {
        return !string.IsNullOrEmpty(gameURL);
    }

    public void OnClickDownload()
    {
        Application.OpenURL(gameURL);
    }
}
