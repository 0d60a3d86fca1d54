/*
 * Banner whose OnShow just defers to BannerBase's OnShow.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PlayOnlineChallengeBanner : BannerBase
{

	public override void OnShow ( VerticalLayoutGroup vlg)
	{
		base.OnShow (vlg);
	}
}
