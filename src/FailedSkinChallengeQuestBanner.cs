/*
 * Banner added by FinishWindow when a skin challenge fails.
 */
using UnityEngine;

public class FailedSkinChallengeQuestBanner : BannerBase
{
	public void ClickResetyQuest()
    {
        
    }
}
