/*
 * Pooled one-shot 3D sound: Initialize sets up and plays the clip, then PlayingSound polls every
 * frame until playback stops and recycles the object.
 */
using UnityEngine;
using System.Collections;

public class CustomPlaySound : PoolItem {

	public AudioSource audio;

	public void Initialize(AudioClip clip, Vector3 position, float vol, float minDistance, float maxDistance){
		audio.clip = clip;
		transform.position = position;
		audio.minDistance = minDistance;
		audio.maxDistance = maxDistance;
		audio.spatialBlend = 1;
		audio.volume = vol;
		audio.Play ();
		StartCoroutine ("PlayingSound");
	}

	public IEnumerator PlayingSound(){
		while (audio.isPlaying) {
			yield return null;
		}
		Recycle ();
	}
}
