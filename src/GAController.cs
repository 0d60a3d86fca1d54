using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Game-progress analytics: each game event the code reports becomes one analytics event that
/// carries the values passed. Lives from the loader scene on.
/// </summary>
public class GAController : MonoBehaviour
{
	public static GAController instance;

	private void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void OnLoadScreen()
	{
		Send("load_screen");
	}

	public void OnTutorialStep(int step, string label)
	{
		Send("tutorial_step", "step", step, "label", label);
	}

	public void OnFinishPlay(GameType type)
	{
		Send("finish_play", "game_type", type.ToString());
	}

	/// <summary>
	/// interstitial: an interstitial closed (AdsManager); otherwise a rewarded video paid for
	/// type, label naming the reward.
	/// </summary>
	public void OnAdFinished(bool interstitial, string label, VideoType type = VideoType.NONE)
	{
		Send("ad_finished", "interstitial", interstitial, "label", label, "video_type", type.ToString());
	}

	/// <summary>
	/// validated: the server accepted the receipt. serverFailed: the check could not be made
	/// (server error, timeout, no answer), as against a receipt it rejected.
	/// </summary>
	public void OnPurchaseDiamonds(string productId, bool validated, bool serverFailed)
	{
		Send("purchase_diamonds", "product", productId, "result", validated ? "validated" : (serverFailed ? "server_error" : "rejected"));
	}

	public void OnPurchaseSkin(MarketItemInfo mii)
	{
		Send("purchase_skin", "skin_id", mii.id, "name", mii.name, "world", mii.worldType.ToString());
	}

	public void OnTookOnlineLoot(int amount)
	{
		Send("online_loot", "amount", amount);
	}

	public void OnFreeChestOpened()
	{
		Send("free_chest_opened");
	}

	public void OnVideoChestOpened()
	{
		Send("video_chest_opened");
	}

	public void OnBackFromPopUpWindowInMenu()
	{
		Send("back_from_popup");
	}

	// keysAndValues: key, value, key, value ...
	private static void Send(string eventName, params object[] keysAndValues)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
		{
			data[(string)keysAndValues[i]] = keysAndValues[i + 1];
		}
		Analytics.CustomEvent(eventName, data);
	}
}
