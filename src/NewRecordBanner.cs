using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Added by FinishWindow after ScoreManager.NewScore has stored a new best distance.
/// </summary>
public class NewRecordBanner : BannerBase
{
    public Text recordLabel;

    public override void OnShow(VerticalLayoutGroup vlg)
    {
        recordLabel.text = ScoreManager.instance.bestScore.ToString();
        base.OnShow(vlg);
    }
}
