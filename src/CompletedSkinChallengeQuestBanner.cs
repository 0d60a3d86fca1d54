/*
 * Banner that plays the medal's bright animation and then the base banner display.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompletedSkinChallengeQuestBanner : BannerBase {
	public Image medalIcon;
	public Animator medalAnim;

	public override void OnShow (VerticalLayoutGroup vlg)
	{
		medalAnim.Play ("bright");
		base.OnShow (vlg);
	}
}
