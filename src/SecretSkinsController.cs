/*
 * Runs the secret-skin quest cutscene. StartQuest stores the quest and starts
 * CameraAnimationStart, which shows the skin cube, hides the player's character, zooms the camera
 * in and then calls ShowVideo. The ad's outcome comes back through OnVideoFinished or
 * OnVideoCancelled. OnVideoFinished runs CameraAnimationEnd, which equips the quest's reward skin
 * and starts playing the quest. OnVideoCancelled runs CameraAnimationEndOnFailed, which puts the
 * scene back and returns to the playing menu. currentQuest has to be set before either callback
 * runs, because both the finished path and CameraAnimationEnd read its reward.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class SecretSkinsController : MonoBehaviour {

	public static SecretSkinsController instance;
	public CanvasGroup group;
	public GameObject selectButton;
	public HistoryQuest currentQuest;
	public GameObject secretSkinCube;
	public RewardVideoButton adsHelper;
	public MarketItemInfo item;

	void Awake() {
		instance = this;
	}

	public void StartQuest(HistoryQuest cQuest){
		currentQuest = cQuest;
		// The quest is stored before the cutscene starts, because the later steps look up
		// currentQuest.reward.
		StartCoroutine ("CameraAnimationStart");
	}

	public void OnQuestCompleted(){
		StartCoroutine ("CelebrateCompletion");
	}

	public void SetSecretSkinItem(bool set){
		secretSkinCube.SetActive (set);
		if (set) {
			// The cube sits at (4, 0.5, 5), and CameraAnimationEnd spawns its particles at (4, 1,
			// 5), half a unit above it.
			secretSkinCube.transform.position = new Vector3 (4f,0.5f,5f);
		}
	}

	public IEnumerator CelebrateCompletion(){
		PoolItem flakes = PoolManager.Spawn("skinBoughtFlakes");
		// The pooled flakes keep their height and depth but are centred on x = 0.
		flakes.trans.position = new Vector3(0f,flakes.trans.position.y,flakes.trans.position.z);
		// The two sounds land 0.1 s and 0.3 s after the flakes spawn.
		yield return new WaitForSeconds (0.1f);
		AudioManager.instance.PlayClip("hud", "confeti");
		yield return new WaitForSeconds (0.2f);
		AudioManager.instance.PlayClip("hud", "paper_fall");
	}

	public IEnumerator CameraAnimationStart(){
		SetSecretSkinItem (true);
		PlayersManager.instance.player.currentCharacter.SetActive (false);
		// Only the zoom below is awaited, so the camera move and the zoom run side by side over
		// the same 0.5 s.
		StartOnlineWindow.instance.gameCam.transform.DOLocalMove (new Vector3(5f,6f,1.3f),0.5f).WaitForCompletion();
		yield return StartOnlineWindow.instance.gameCam.DOOrthoSize(2,0.5f).WaitForCompletion();
		PlayersManager.instance.player.mTrans.DORotate (new Vector3 (0f, 180f, 0f), 0.2f);
		PlayersManager.instance.player.mTrans.DOLocalJump (PlayersManager.instance.player.mTrans.position, 0.4f,1,0.3f);
		// This wait leaves time for the 0.2 s turn and the 0.3 s jump before the ad or the
		// fallback takes over.
		yield return new WaitForSeconds (1.1f);
		ShowVideo ();
	}

	public IEnumerator CameraAnimationEnd () {
		yield return new WaitForSeconds(1f);
		PoolItem pi = PoolManager.Spawn("startOnlineParticles", new Vector3(4f,1f,5f));
		pi.trans.eulerAngles = new Vector3(-90f,0f,0f);
		SetSecretSkinItem (false);
		// The quest is handed to HistoryManager, and its reward item is looked up and kept in
		// item. The player is rebuilt with that item and turned to 180 degrees.
		HistoryManager.instance.currentQuest.hQuest = currentQuest;
		MarketItemInfo mii = MarketController.instance.GetItemByID (currentQuest.reward);
		item = mii;
		PlayersManager.instance.player.Initialize(mii, 5, 4);
		PlayersManager.instance.player.transform.eulerAngles = new Vector3 (0f, 180f, 0f);
		yield return new WaitForSeconds (2f);
		StartOnlineWindow.instance.gameCam.transform.DOLocalMove (CameraMovement.instance.camStartPosition,0.5f).WaitForCompletion();
		PlayersManager.instance.player.mTrans.DORotate (new Vector3 (0f, 0f, 0f), 0.2f);
		PlayersManager.instance.player.mTrans.DOLocalJump (PlayersManager.instance.player.mTrans.position, 0.4f,1,0.3f);
		yield return StartOnlineWindow.instance.gameCam.DOOrthoSize(3.4f,0.5f).WaitForCompletion();
		// Once the camera is back at its start position and size 3.4, the terrain, the game state,
		// the quest window and the quest itself are started in this order.
		TerrainGenerator.instance.useGlobalTime = false;
		TerrainGenerator.instance.UseLastTerrain ();
		GameController.instance.OnStartPlaying ();
		PlayingHistoryWindow.instance.OnShowWindow ();
		HistoryManager.instance.StartPlayingQuest ();
	}

	public IEnumerator CameraAnimationEndOnFailed () {
		SetSecretSkinItem (false);
		PlayersManager.instance.player.currentCharacter.SetActive (true);
		StartOnlineWindow.instance.gameCam.transform.DOLocalMove (CameraMovement.instance.camStartPosition,0.5f).WaitForCompletion();
		PlayersManager.instance.player.mTrans.DORotate (new Vector3 (0f, 0f, 0f), 0.2f);
		PlayersManager.instance.player.mTrans.DOLocalJump (PlayersManager.instance.player.mTrans.position, 0.4f,1,0.3f);
		yield return StartOnlineWindow.instance.gameCam.DOOrthoSize(3.4f,0.5f).WaitForCompletion();
		TerrainGenerator.instance.useGlobalTime = false;
		// The failure path shows the character again and goes back to the PLAYING menu without
		// starting the quest.
		MenuManager.instance.ShowMenu ((int)MenuType.PLAYING);
	}

	public void OnVideoFinished() {
		VariablesGenerales.gameType = GameType.History;
		// The quest's skin: item is only set by CameraAnimationEnd, after this call.
		GAController.instance.OnAdFinished (false, MarketController.instance.GetItemByID (currentQuest.reward).name, VideoType.SECRETSKIN);
		WaitingServerPanel.instance.Hide ();
		StartCoroutine ("CameraAnimationEnd");
	}

	public void ShowVideo() {	
		// If no ad is ready, the cancel path runs at once, so the cutscene never waits on a video.
		if (AdsManager.instance.IsAdReady ()) {
			AdsManager.instance.ShowVideo (adsHelper.videoType);
		} else {
			OnVideoCancelled ();
		}
	}

	public void OnVideoCancelled() {
		WaitingServerPanel.instance.Hide ();
		StartCoroutine ("CameraAnimationEndOnFailed");
	}
}
