/*
 * Serializable data for the audio library. A group is looked up by groupName and holds items
 * looked up by itemName, and each item holds clip variants with their own volume. A group's
 * GetRandomClip returns null for an unknown item and otherwise a uniformly chosen variant.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class CustomAudioClipGroup
{
	public string groupName;
	public List<CustomAudioClipItem> clipItems;
	[HideInInspector]
	public bool open;
	public string aboutClip = "Como es este sonido?";

	public CustomAudioClipGroup()
	{
		clipItems = new List<CustomAudioClipItem>();
	}

	public CustomAudioClip GetRandomClip(string subGroupName)
	{
		CustomAudioClipItem cItem = clipItems.Find(c => c.itemName.Equals(subGroupName));

		if (cItem != null) {
			return cItem.GetRandomClip();
		}
		return null;
	}
}

[Serializable]
public class CustomAudioClipItem
{
	public string itemName;
	[HideInInspector]
	public bool open;
	public List<CustomAudioClip> clips;

	public CustomAudioClipItem()
	{
		clips = new List<CustomAudioClip>();
	}

	public CustomAudioClip GetRandomClip()
	{
		// The int overload of Random.Range excludes its maximum, so indices 0 to Count-1 can be
		// picked.
		return clips[UnityEngine.Random.Range(0, clips.Count)];
	}
}

[Serializable]
public class CustomAudioClip
{
	public AudioClip clip;
	//Valor normalizado para ponerlos todos a la misma escala
	public float volume = 1;
}
