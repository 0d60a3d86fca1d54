using System.Collections;
using UnityEngine;

/// <summary>
/// Background music on this object's AudioSource: the menu, in-game and matchmaking tracks.
/// Track changes fade the playing one out and the new one in, and the volume eases toward its
/// target every frame, so fades need no coroutine of their own and survive StopAllCoroutines.
/// musicEnabled is the player's setting; off, the source is muted but keeps playing.
/// </summary>
public class MusicManager : MonoBehaviour
{
	public static MusicManager instance;

	public AudioClip menuMusic;
	public AudioClip gameMusic;
	public AudioClip findingMusic;

	public bool musicEnabled = true;
	public float maxVolume = 0.5f;
	// Volume while the cards machine is open.
	public float lowVolume = 0.15f;
	// Seconds to fade from silence to maxVolume.
	public float fadeTime = 0.5f;

	private AudioSource source;
	private AudioClip nextClip;
	private float targetVolume;

	private void Awake()
	{
		instance = this;
		source = GetComponent<AudioSource>();
		targetVolume = maxVolume;
	}

	private void Update()
	{
		float step = Time.deltaTime * maxVolume / fadeTime;
		if (nextClip != null)
		{
			source.volume = Mathf.MoveTowards(source.volume, 0f, step);
			if (source.volume > 0f && source.isPlaying)
			{
				return;
			}
			source.clip = nextClip;
			nextClip = null;
			source.loop = true;
			source.volume = 0f;
			source.Play();
		}
		source.volume = Mathf.MoveTowards(source.volume, targetVolume, step);
	}

	/// <summary>
	/// true starts the in-game track at once; false stops the music (a run ended or a power
	/// brings its own).
	/// </summary>
	public void PlayMusic(bool play)
	{
		if (play)
		{
			PlayMusic(gameMusic);
			return;
		}
		nextClip = null;
		source.Stop();
	}

	/// <summary>
	/// Plays the clip at once, from its start and looping, at the current target volume.
	/// </summary>
	public void PlayMusic(AudioClip clip)
	{
		nextClip = null;
		source.clip = clip;
		source.loop = true;
		source.volume = targetVolume;
		source.Play();
	}

	public void FadeToMenu()
	{
		FadeTo(menuMusic);
	}

	/// <summary>
	/// Fades to the matchmaking track, or back to the menu track when toMenu (search cancelled),
	/// and ends when the new track is at full volume.
	/// </summary>
	public IEnumerator DoFadeToFinding(bool toMenu)
	{
		FadeTo(toMenu ? menuMusic : findingMusic);
		while (nextClip != null || source.volume != targetVolume)
		{
			yield return null;
		}
	}

	public void DowngradeVolume()
	{
		targetVolume = lowVolume;
	}

	public void UpgradeVolume()
	{
		targetVolume = maxVolume;
	}

	public void InitMusicState(bool enabled)
	{
		musicEnabled = enabled;
		source.mute = !enabled;
	}

	public void ChangeMusicState()
	{
		InitMusicState(!musicEnabled);
	}

	// The track already playing just comes back to its volume.
	private void FadeTo(AudioClip clip)
	{
		nextClip = (source.isPlaying && source.clip == clip) ? null : clip;
	}
}
