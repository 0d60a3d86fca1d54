/*
 * Banner whose show step only defers to BannerBase.
 */
using UnityEngine;
using UnityEngine.UI;

public class DrawOnlineChallengeBanner : BannerBase {
	public override void OnShow (VerticalLayoutGroup vlg)
	{
		base.OnShow (vlg);
	}
}
