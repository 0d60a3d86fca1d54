/*
 * Banner added by FinishWindow when a secret-skin history quest fails.
 */
using UnityEngine;

public class FailedSecretQuestBanner : BannerBase
{
    public void ClickResetyQuest()
    {
        
    }
}
