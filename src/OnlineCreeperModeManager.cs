using UnityEngine;
using System.Collections;

/// <summary>
/// Spawns creeper heads over and over during an online match.
/// </summary>
public class OnlineCreeperModeManager : MonoBehaviour {

	public static OnlineCreeperModeManager instance;
	void Awake(){
		instance = this;
	}

	public void StartMode(){
		if(OnlineManager.instance.challengeState == OnlineManager.OnlineChallengeState.playing)
			StartCoroutine ("CreateOnlineCreepers");
	}

	public IEnumerator CreateOnlineCreepers(){

		// One head is spawned every frame until the game leaves the Playing state.
		while (GameController.instance.gState == GameController.GameState.Playing) {

			PoolItem ch = PoolManager.Spawn ("creeperHead");
			ch.GetComponent<CreeperHeadBehaviour> ().Initialize ();
			yield return null;
		}
	}
}
