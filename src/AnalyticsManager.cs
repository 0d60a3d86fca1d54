using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Analytics;

public enum CCEventType{
	gameOver,
	enter_skins_window,
	enter_iap_window,
	enter_bets_window,
	enter_loot_window,
	enter_skin_market_window,
	buy_skin,
	buy_iap,
	video_chest_opened,
	gift_chest_opened,
	unlock_skin
}

public class AnalyticsManager : MonoBehaviour
{
	public static AnalyticsManager instance;
	
	public List<CustomEventType> lastEvents;

	void Awake(){
		lastEvents = new List<CustomEventType>();
		DontDestroyOnLoad(this.gameObject);
		instance = this;
	}

	/// <summary>
	/// lastEventsAmount &gt; 0 attaches recent history to a saved event. Example: 10 stored events,
	/// amount 3 gives firstEvent = clamp(9-3, 0, 9) = 6, so events 6 to 9 are added as "type_0" to
	/// "type_3", which is four entries.
	/// </summary>
	public void SaveEventOfType(CustomEventType mEvent, int lastEventsAmount = 0){

		if (mEvent.save){
			if (lastEvents.Count>0 && lastEventsAmount>0){
				int firstEvent = Mathf.Clamp(lastEvents.Count-1 - lastEventsAmount, 0, lastEvents.Count-1);
				
				int i = 0;
				for (int j = firstEvent; j< lastEvents.Count; j++){
					mEvent.eventData.Add(lastEvents[j].mType.ToString() + "_" + i.ToString(), lastEvents[j].eventTime);
					i++;
				}
			}

			if (mEvent.eventData!=null && mEvent.eventData.Count>0){
				Analytics.CustomEvent(mEvent.mType.ToString(), mEvent.eventData);
			}else{
				Analytics.CustomEvent(mEvent.mType.ToString());
			}
		}

		// Every event is recorded in history, including ones with save=false that are never sent.
		lastEvents.Add(mEvent);
	}

}
