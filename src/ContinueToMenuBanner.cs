/*
 * Banner whose button closes the finish window; show and hide defer to BannerBase.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinueToMenuBanner : BannerBase {
		public void OnClickButton ()
	{
		FinishWindow.instance.OnHideWindow ();
	}

	public override void OnShow (VerticalLayoutGroup vlg)
	{
		base.OnShow (vlg);
	}

	public override void OnHide ()
	{
		base.OnHide ();
	}
}
