/*
 * Fades the AudioSource volume to zero or up to max over 2 seconds. Each fade first stops the
 * other by name, which only takes effect when the fades were started with StartCoroutine and a
 * string name.
 */
using UnityEngine;
using System.Collections;

public class RailSoundManager : MonoBehaviour
{
	public static RailSoundManager instance;

	public AudioClip railSound;

	public float max = 0.3f;

	private void Awake()
	{
		instance = this;
	}

	public IEnumerator DownVolume()
	{
		StopCoroutine("UpVolume");
		// Starts from the current volume, so a reversed fade continues from where the last one
		// stopped. For example, 0.15 fades down to 0 over the full 2 s.
		float startVolume = GetComponent<AudioSource>().volume;
		float timer = 0f;
		float lerpTime = 2f;
		while (timer / lerpTime < 1f)
		{
			timer += Time.deltaTime;
			GetComponent<AudioSource>().volume = Mathf.Lerp(startVolume, 0f, timer / lerpTime);
			yield return null;
		}
		GetComponent<AudioSource>().volume = 0f;
	}

	public IEnumerator UpVolume()
	{
		StopCoroutine("DownVolume");
		float startVolume = GetComponent<AudioSource>().volume;
		float timer = 0f;
		float lerpTime = 2f;
		while (timer / lerpTime < 1f)
		{
			timer += Time.deltaTime;
			// Mathf.Lerp clamps t to 1, so the volume never overshoots max.
			GetComponent<AudioSource>().volume = Mathf.Lerp(startVolume, max, timer / lerpTime);
			yield return null;
		}
		GetComponent<AudioSource>().volume = max;
	}
}
