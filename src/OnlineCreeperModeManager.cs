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

		// One head at a time is spawned, the next once the last has gone back to its pool, until the
		// game leaves the Playing state.
		while (GameController.instance.gState == GameController.GameState.Playing) {

			PoolItem ch = PoolManager.Spawn ("creeperHead");
			ch.GetComponent<CreeperHeadBehaviour> ().Initialize ();
			yield return new WaitWhile (() => ch.gameObject.activeSelf);
		}
	}
}
