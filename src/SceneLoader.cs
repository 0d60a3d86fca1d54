/*
 * Persists across scene loads, keeps the screen from sleeping and caps the frame rate at 60.
 * DoProgress adds to the loading bar and shows the result as a percentage.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
	public static SceneLoader instance;

	public Slider loadingBar;

	public bool loaded;

	public Text progressText;

	private void Awake()
	{
		instance = this;
		// -1 is Unity's SleepTimeout.NeverSleep.
		Screen.sleepTimeout = -1;
		Application.targetFrameRate = 60;
		DontDestroyOnLoad(gameObject);
	}

	private void Start()
	{
		loadingBar.value = 0f;
		GAController.instance.OnLoadScreen();
	}

	public void OnLoadFirstTime()
	{
	}

	public void LoadScene(int scene)
	{
		SceneManager.LoadScene(scene);
	}

	public void DoProgress(float percent)
	{
		// Adds rather than sets, so four calls of 0.25 fill a 0–1 bar.
		loadingBar.value += percent;
		// The int cast truncates, so 0.999 shows as 99%.
		progressText.text = ((int)(loadingBar.value * 100f)).ToString() + "%";
	}
}
