/*
 * Concrete analytics events passed to AnalyticsManager.SaveEventOfType. Each constructor sets
 * mType and save, then adds its fields to the dictionary the base constructor created. When save
 * is false the event is only kept in AnalyticsManager's history and not sent. Keys must differ
 * from "event_time", because Dictionary.Add throws on a duplicate key.
 */
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;

[Serializable]
public class GameOverEvent : CustomEventType {
	/// <summary>
	/// Reads its fields from live singletons at construction, so it must be built while they still
	/// describe the run that just ended. Distance is stored as a string.
	/// </summary>
	public GameOverEvent(int playTime = 0){
		mType = CCEventType.gameOver;
		save = true;
		
		eventData.Add("selected_skin", MarketController.instance.currentSelection.currentInfo.id);
		eventData.Add("gameover_type", OnlineManager.instance.yourPlayer.dieType.ToString());
		eventData.Add("distance", PlayersManager.instance.player.maxForwardDistance.ToString());
		eventData.Add("gameMode", VariablesGenerales.gameType.ToString());
		eventData.Add("gameLevel", TerrainsManager.instance.currentClima.ToString());
	}
}

[Serializable]
public class EnterSkinWindowEvent : CustomEventType {
	public EnterSkinWindowEvent()
	{
		mType	= CCEventType.enter_skins_window;
		save = false;
	}
}

[Serializable]
public class EnterIapWindowEvent : CustomEventType {
	public EnterIapWindowEvent()
	{
		mType	= CCEventType.enter_iap_window;
		save = false;
	}
}

[Serializable]
public class EnterBetsWindowEvent : CustomEventType {
	public EnterBetsWindowEvent()
	{
		mType	= CCEventType.enter_bets_window;
		save = false;
	}
}

[Serializable]
public class BuySkinEvent : CustomEventType {
	public BuySkinEvent(MarketItemInfo item)
	{
		mType	= CCEventType.buy_skin;
		save = true;

		
		eventData.Add("skin_id", item.id);
		eventData.Add("skin_name", item.name);
	}
}

[Serializable]
public class BuyIapEvent : CustomEventType {
	public BuyIapEvent(IAPOption item)
	{
		mType	= CCEventType.buy_iap;
		save = true;

		
		eventData.Add("iap_id", item.id);
		eventData.Add("diamonds_amount", item.diamonds);
	}
}

[Serializable]
public class VideoChestOpenedEvent : CustomEventType {
	public VideoChestOpenedEvent(int diamonds)
	{
		mType	= CCEventType.video_chest_opened;
		
		save = true;

		eventData.Add("diamonds_amount", diamonds);
	}
}

[Serializable]
public class GiftChestOpenedEvent : CustomEventType {
	public GiftChestOpenedEvent(int diamonds)
	{
		mType	= CCEventType.gift_chest_opened;
		
		save = true;
		eventData.Add("diamonds_amount", diamonds);;
	}
}

[Serializable]
public class UnlockSkinEvent : CustomEventType {
	public UnlockSkinEvent(MarketItemInfo mii)
	{
		mType	= CCEventType.unlock_skin;

		save = true;
		eventData.Add("skin_id", mii.id);
		eventData.Add("skin_name", mii.name);

	}
}
