/*
 * Base behaviour for banner panels listed in BannersManager. OnShow moves the banner into the
 * given layout group, applies its showEffect and marks it OPENED. OnHide marks it CLOSED at once
 * but deactivates it 0.3 s later in HideNow, which moves it back under
 * BannersManager.bannersParent. Subclasses override the virtual hooks and call these bases.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BannerBase : MonoBehaviour
{
	public BannerState state;
	public ShowEffect showEffect;
	
	public GameObject button;

	public Image buttonImage;

	public Image backgroundImage;

	public Text title;

	public Text description;


	public virtual bool ShouldShow()
	{

		return true;
	}

	public virtual void Config()
	{

	}

	/// <summary>
	/// BASIC resets the height scale to 1, keeping the banner's other axes.
	/// </summary>
	public virtual void OnShow(VerticalLayoutGroup vlg)
	{
		// Cancels a HideNow still pending from an earlier OnHide, so a banner shown again within
		// 0.3 s is not deactivated.
		CancelInvoke("HideNow");

		transform.SetParent(vlg.transform);

		switch(showEffect){
			case ShowEffect.BASIC:
				Vector3 scale = transform.localScale;
				scale.y = 1;
				transform.localScale = scale;
			break;

			// The banner starts ten times taller and transparent. Over 0.5 s the background fades
			// in and the scale tweens to one.
			case ShowEffect.FULLSCREEN:
				scale = transform.localScale;
				scale.y = 10;
				transform.localScale = scale;
				GetComponent<CanvasRenderer>().SetAlpha(0);
				backgroundImage.CrossFadeAlpha(1, 0.5f, true);
				transform.DOScale(Vector3.one, 0.5f);
				
			break;

			case ShowEffect.NONE:
				transform.localScale = Vector3.one;
			break;
		}

		state = BannerState.OPENED;
	}

	public virtual void UpdateBanner()
	{

	}

	public virtual void OnHide(){
		
		state = BannerState.CLOSED;

		Invoke("HideNow", 0.3f);
	}

	public virtual void HideNow(){
		// Stops any running tween on the transform first, so an unfinished FULLSCREEN scale tween
		// can't keep changing the hidden banner.
		transform.DOKill();
		gameObject.SetActive(false);
		transform.SetParent(BannersManager.instance.bannersParent.gameObject.transform);
	}

}
