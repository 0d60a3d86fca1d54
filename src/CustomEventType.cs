/*
 * Base analytics event. The constructor creates the data dictionary and stores
 * realtimeSinceStartup both as eventTime and under "event_time". Subclass constructors run after
 * it and add their own keys.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class CustomEventType
{
	public CCEventType mType;
	public float eventTime;
	public Dictionary<string, object> mData;

	public Dictionary<string, object> eventData{
		get{
			return mData;
		}
		set{
			mData = value;
		}
	}

	public bool save;

	public CustomEventType(){
		eventData = new Dictionary<string, object>();
		
		eventTime = Time.realtimeSinceStartup;
		eventData.Add("event_time", eventTime);
	}

	public virtual Dictionary<string, object> GetEventData(float time){
		return null;
	}
}
