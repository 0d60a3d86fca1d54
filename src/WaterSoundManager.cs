using UnityEngine;

/// <summary>
/// The water ambience, the twin of RailSoundManager: its AudioSource on this object is muted
/// with the sound setting (SettingsController.UpdateSoundButton).
/// </summary>
public class WaterSoundManager : MonoBehaviour
{
	public static WaterSoundManager instance;

	private void Awake()
	{
		instance = this;
	}
}
