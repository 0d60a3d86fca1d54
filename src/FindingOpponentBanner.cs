/*
 * Banner shown while looking for an online opponent. Its button stays hidden until
 * ShowCancelButton shows it disabled, enabling it three seconds later unless OnHide cancels that
 * timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class FindingOpponentBanner : BannerBase
{
    public override void OnShow(VerticalLayoutGroup vlg)
    {
        button.SetActive(false);
        // Only MusicManager's own coroutines stop; the new fade is started on this banner.
        MusicManager.instance.StopAllCoroutines();
        StartCoroutine(MusicManager.instance.DoFadeToFinding(false));

        base.OnShow(vlg);
    }

    public void EnableButton()
    {
        button.GetComponent<Button>().interactable = true;
    }

    public override void OnHide()
    {
        CancelInvoke("EnableButton");
        base.OnHide();
    }

    public void ShowCancelButton()
    {
        button.GetComponent<Button>().interactable = false;
        CancelInvoke("EnableButton");
        Invoke("EnableButton", 3f);
        button.SetActive(true);
    }
}
