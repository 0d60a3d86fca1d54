using UnityEngine;

/// <summary>
/// The in-game pause button: shown while a record, history or training run is played, hidden
/// when it ends and in online duels.
/// </summary>
public class PauseController : MonoBehaviour
{
	public static PauseController instance;

	public GameObject pauseButton;

	private void Awake()
	{
		instance = this;
	}

	public void ShowPause(bool show)
	{
		pauseButton.SetActive(show);
	}
}
