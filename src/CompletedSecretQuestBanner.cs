using UnityEngine;
using UnityEngine.UI;

public class CompletedSecretQuestBanner : BannerBase {
	public Image medalIcon;
	public Animator medalAnim;

	public override void OnShow (VerticalLayoutGroup vlg)
	{
		medalAnim.Play ("bright");
		base.OnShow (vlg);
	}

	public void HideRetarded ()
	{
		FinishWindow.instance.OnHideWindow ();
		// OnHidden is invoked by name but this class defines no such method, so nothing runs after
		// the delay.
		Invoke ("OnHidden", 0.3f);
	}
}
