/*
 * Central sound player: a scene-persistent singleton that plays clips through its own AudioSource.
 * Start copies the clip groups from the AudioContentHolder asset in Resources. String-based calls
 * then find a group by groupName, an item inside it by itemName, and a random clip variant from
 * that item. Every playback method returns at once when mute is set, and missing groups or items
 * are logged as warnings. Positional sounds are played on a pooled object spawned per call instead
 * of on this source.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	public static AudioManager instance;

	public List<CustomAudioClipGroup> groupList;
	public GameObject audioClip_prefab;

	
	public string testKey;
	public string testGroupName;
	public string testItemName;

	public bool mute;

	public AudioSource audio;

	void Awake()
	{
		instance = this;

		// Every non-positional sound goes through this one source, so the GameObject needs an
		// AudioSource next to this component.
		audio = GetComponent<AudioSource>();
		if (audio == null) {
			Debug.LogError("El AudioManager no tiene Source");
		}

		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		AudioContentHolder aHolder = Resources.Load("AudioContentHolder") as AudioContentHolder;

		// Builds a new list over the asset's groups. Adding or removing groups here leaves the
		// asset's list untouched, but the group objects themselves are shared.
		groupList = new List<CustomAudioClipGroup>(aHolder.aGroups);
	}

	[ContextMenu("GetClipForKey")]
	public void GetClipForKey()
	{
	}

	/// <summary>
	/// Returns null when the group or the item is missing. Matching is exact and case-sensitive,
	/// and when names repeat the first group wins.
	/// </summary>
	public CustomAudioClip GetClip(string groupKey, string subGroupKey)
	{
		CustomAudioClipGroup aGroup = groupList.Find(g => g.groupName.Equals(groupKey));

		if (aGroup == null) {
			Debug.LogWarning("No existe el grupo " + groupKey);
		} else {
			CustomAudioClip aClip = aGroup.GetRandomClip(subGroupKey);
			if (aClip == null) {
				Debug.LogWarning("No hay clips en el grupo solicitado.");
			} else {
				return aClip;
			}
		}
		return null;
	}

	/// <summary>
	/// PlayOneShot lets sounds overlap on the same source instead of replacing its current clip.
	/// </summary>
	public void PlayClip(AudioClip clip, float volume)
	{
		if (mute) {
			return;
		}

		audio.PlayOneShot(clip, volume);
	}

	public void PlayClip(AudioClip clip)
	{
		if (mute) {
			return;
		}

		audio.PlayOneShot(clip, 1);
	}

	/// <summary>
	/// Resolves the clip by name, then plays it through the AudioClip overload with the caller's
	/// volume. The clip's own stored volume is not used here.
	/// </summary>
	public void PlayClipAtPoint(string group, string clipName, Vector3 position, float vol = 1, float minDistance = 2, float maxDistance = 4) {

		if (mute) {
			return;
		}

		CustomAudioClip aClip = GetClip(group, clipName);
		if (aClip != null) {
			PlayClipAtPoint(aClip.clip, position, vol, minDistance, maxDistance);
		} else {
			Debug.LogError("No se ha encontrado el clip para reproducir");
		}
	}

	public void PlayClipAtPoint(AudioClip clip, Vector3 position, float vol = 1, float minDistance = 2, float maxDistance = 4) {

		if (mute) {
			return;
		}

		// Spawns one pooled object under the key "customSoundAtPoint" for each call.
		// CustomPlaySound then positions it and plays the clip with the given distance range.
		CustomPlaySound sound = PoolManager.Spawn("customSoundAtPoint").GetComponent<CustomPlaySound>();
		sound.Initialize(clip, position, vol, minDistance, maxDistance);
	}

	/// <summary>
	/// Uses the stored per-clip volume, unlike the AudioClip overloads, which take the caller's
	/// volume or 1.
	/// </summary>
	public void PlayClip(string groupKey, string subGroupKey)
	{

		if (mute) {
			return;
		}

		CustomAudioClipGroup aGroup = groupList.Find(g => g.groupName.Equals(groupKey));

		if (aGroup == null) {
			Debug.LogWarning("No existe el grupo " + groupKey);
		} else {
			CustomAudioClip aClip = aGroup.GetRandomClip(subGroupKey);
			if (aClip == null) {
				Debug.LogWarning("No hay clips en el grupo solicitado.");
			} else {
				audio.PlayOneShot(aClip.clip, aClip.volume);
			}
		}

	}


	/// <summary>
	/// Replaces the source's main clip instead of using PlayOneShot, so it stops what was playing.
	/// setLoop is not applied.
	/// </summary>
	public void PlayClip(string groupKey, string subGroupKey, bool setLoop)
	{
		if (mute) {
			return;
		}

		CustomAudioClipGroup aGroup = groupList.Find(g => g.groupName.Equals(groupKey));

		if (aGroup == null) {
			Debug.LogWarning("No existe el grupo " + groupKey);
		} else {
			CustomAudioClip aClip = aGroup.GetRandomClip(subGroupKey);
			if (aClip == null) {
				Debug.LogWarning("No hay clips en el grupo solicitado.");
			} else {
				audio.clip = aClip.clip;
				audio.Play();
			}
		}
	}

	public void PlayClip(string groupKey, string subGroupKey, float delay)
	{
		if (mute) {
			return;
		}

		CustomAudioClipGroup aGroup = groupList.Find(g => g.groupName.Equals(groupKey));

		if (aGroup == null) {
			Debug.LogWarning("No existe el grupo " + groupKey);
		} else {
			CustomAudioClip aClip = aGroup.GetRandomClip(subGroupKey);
			if (aClip == null) {
				Debug.LogWarning("No hay clips en el grupo solicitado.");
			} else {
				audio.PlayOneShot(aClip.clip, aClip.volume);
			}
		}
	}

	public void Play(AudioClip clip, float volume = 1f)
	{
		if (mute) {
			return;
		}

		audio.PlayOneShot(clip, volume);
	}

}
