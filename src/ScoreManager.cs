/*
 * Tracks the best distance per world in PlayerPrefs under "topRecord_" plus the world number, and
 * shows the current and best distances on labels. NewScore saves a new best and plays a sound.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class ScoreManager : MonoBehaviour
{
	public static ScoreManager instance;

	public Text currentDistanceLabel;

	public Text topDistanceLabel;

	public Text worldName;

	public int bestScore;

	public TextMesh shareScoreText;

	public const string recordKey = "topRecord";

	private void Awake()
	{
		instance = this;
		// Moves an old single-record key to world 0's key and deletes it, so this happens only
		// once.
		if (PlayerPrefs.HasKey(recordKey))
		{
			PlayerPrefs.SetInt("topRecord_" + 0.ToString(), PlayerPrefs.GetInt(recordKey));
			PlayerPrefs.DeleteKey(recordKey);
		}
	}

	public void Initialize()
	{
		// A world with no saved record starts at 0.
		bestScore = PlayerPrefs.GetInt("topRecord_" + ((int)TerrainGenerator.instance.currentWorld.world).ToString(), 0);
		topDistanceLabel.text = bestScore.ToString();
		// Find returns null when no table matches the current world, and reading titleName then
		// throws.
		worldName.text = LocalizationManager.GetTranslation(MarketTableController.instance.skinTables.Find((TableBySkinType w) => w.worldType == TerrainGenerator.instance.currentWorld.world).titleName);
		UpdateUI();
	}

	public void UpdateUI()
	{
		// Negative distances are shown as 0.
		currentDistanceLabel.text = Mathf.Clamp(PlayersManager.instance.player.maxForwardDistance, 0f, float.PositiveInfinity).ToString();
		if (PlayersManager.instance.player.maxForwardDistance > bestScore)
		{
			// Shows the current run as the best while it exceeds the record, without saving
			// anything.
			topDistanceLabel.text = PlayersManager.instance.player.maxForwardDistance.ToString();
		}
	}

	public bool NewScore()
	{
		if (PlayersManager.instance.player.maxForwardDistance > bestScore)
		{
			// The clamp keeps the stored best at 0 or above.
			bestScore = (int)Mathf.Clamp(PlayersManager.instance.player.maxForwardDistance, 0f, float.PositiveInfinity);
			topDistanceLabel.text = bestScore.ToString();
			AudioManager.instance.PlayClip("Effects", "taskCompleted");
			// Saves the raw distance under the current world's key.
			PlayerPrefs.SetInt("topRecord_" + ((int)TerrainGenerator.instance.currentWorld.world).ToString(), PlayersManager.instance.player.maxForwardDistance);
			UpdateUI();
			return true;
		}
		UpdateUI();
		return false;
	}
}
