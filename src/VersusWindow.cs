/*
 * Drives the online versus flow through VersusState values. ShowWindow runs ShowWindowRoutine as a
 * coroutine. The routine ignores a repeat of currentState, records the new state and applies that
 * state's effects, with WIN, LOST and DRAW waiting 3 s. WIN and LOST move the opponent's trophies
 * by challenge values and request user data, and WIN then moves on by itself. CreateSkins sets up
 * both players from the opponent's skin string, and OnGetSkinTextureFromBBDD paints a received
 * texture on the opponent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using SimpleJSON;
using I2.Loc;

public class VersusWindow : WindowBase {
	public static VersusWindow instance;
	/// <summary>
	/// Only NONE, PLAYING, FINISHED, LOST, WIN, DRAW and TAKE_OR_FIND have effects in
	/// ShowWindowRoutine; any other state only becomes currentState.
	/// </summary>
	public enum VersusState{
		NONE,
		START,
		START_FOUND,
		WAITING_OPPONENT,
		PLAYING,
		FINISHED,
		WIN,
		LOST,
		DRAW,
		FOUND_OPPONENT,
		TAKE_OR_FIND,
		VIDEO_OR_EXIT,
		NO_VIDEO
	}
	public GameObject window;

	public GameObject cancelButton;

	/// <summary>
	/// If either flag is set, CancelRacha returns; waitingCancel is raised by CancelRacha and
	/// lowered by CancelRachaFailed.
	/// </summary>
	public bool waitingVideo;
	public bool waitingCancel;

	public Transform yourSkinParent;
	public Transform opponentSkinParent;
	public Texture defaultPhoto;

	public AudioClip waitingVsMusic;

	public GameObject treasure;

	public GameObject onlineUI;
	public GameObject resultLabels;

	public GameObject winFlakes;

	public Transform currentRachaBorder;

	public Color deselectedColor;
	public Color selectedColor;

	public VersusState currentState;

	public Color emptyCardBackgroundColor;
	public Color emptyCardColor;

	public override void OnShowWindow (){
		base.OnShowWindow ();
	}

	public override void OnHideWindow(){
		base.OnHideWindow ();
	}

	void Awake(){
		instance = this;

		waitingCancel = false;
		waitingVideo = false;
	}

	public void ShowWindow(VersusState state){
		StartCoroutine ("ShowWindowRoutine", state);
	}

	public void UpdateRachasLines(){
		OnGetServerData ();
	}

	public IEnumerator ShowWindowRoutine(VersusState state){

		// A repeat call for the current state ends at once, so two ShowWindow(WIN) calls adjust
		// trophies only once.
		if (currentState == state)
			yield break;

		currentState = state;

		switch (state) {
		case VersusState.NONE:
			this.winFlakes.SetActive (false);
			MusicManager.instance.PlayMusic (false);
			break;
		case VersusState.START:
			break;
		case VersusState.WAITING_OPPONENT:
			break;
		case VersusState.FOUND_OPPONENT:
			break;
		case VersusState.PLAYING:
			this.winFlakes.SetActive (false);
			this.window.SetActive (false);
			MusicManager.instance.PlayMusic (false);
			break;
		case VersusState.FINISHED:

			GameController.instance.gState = GameController.GameState.Finished;
			OnlineManager.instance.challengeState = OnlineManager.OnlineChallengeState.none;
			MusicManager.instance.PlayMusic (false);
			AudioManager.instance.PlayClip ("hud", "bell");

			break;
		case VersusState.LOST:
			// Example: with you at 100 and the opponent at 150, the opponent gains w; with you at
			// 150 or more it gains b, and the Trophies setter clamps the result.
			if (OnlineManager.instance.yourPlayer.Trophies < OnlineManager.instance.opponentPlayer.Trophies)
				OnlineManager.instance.opponentPlayer.Trophies += OnlineManager.instance.challenge.w;
			else
				OnlineManager.instance.opponentPlayer.Trophies += OnlineManager.instance.challenge.b;
			OnlineManager.instance.GetUserData ();

			yield return new WaitForSeconds (3);
			
			break;
		case VersusState.WIN:
			// WIN mirrors LOST with the values swapped and subtracted: you at 100 against 150
			// takes b from the opponent, otherwise w.
			if (OnlineManager.instance.yourPlayer.Trophies < OnlineManager.instance.opponentPlayer.Trophies)
				OnlineManager.instance.opponentPlayer.Trophies -= OnlineManager.instance.challenge.b;
			else
				OnlineManager.instance.opponentPlayer.Trophies -= OnlineManager.instance.challenge.w;
			OnlineManager.instance.GetUserData ();
			yield return new WaitForSeconds (3);
			// Equal monto and nmonto with racha above 0 goes straight to ClickTakeAmount.
			// Otherwise a new routine shows TAKE_OR_FIND, which differs from WIN and so is not
			// ignored.
			if (OnlineManager.instance.yourPlayer.monto == OnlineManager.instance.yourPlayer.nmonto && OnlineManager.instance.yourPlayer.racha > 0) 
				ClickTakeAmount ();
			else 
				ShowWindow (VersusState.TAKE_OR_FIND);
			break;
		case VersusState.DRAW:
			AudioManager.instance.PlayClip ("hud", "draw");
			cancelButton.GetComponent<BoxCollider> ().enabled = true;
			yield return new WaitForSeconds (3);
			break;
		case VersusState.TAKE_OR_FIND:
			RemoveOpponentSkin ();
			MusicManager.instance.PlayMusic (false);
			cancelButton.GetComponent<BoxCollider> ().enabled = true;
			break;
		}

		yield return null;
	}

	public void CancelRachaFailed(){
		waitingCancel = false;
	}

	public void OnClickFindNextOpponent(){
		OnlineManager.instance.FindMatch ();
	}

	public void ClickTakeAmount(){

		FinishWindow.instance.OnHideWindow ();

	}
	/// <summary>
	/// ClickTakeAmountWithVideo does the same as ClickTakeAmount: it only hides FinishWindow.
	/// </summary>
	public void ClickTakeAmountWithVideo(){
		FinishWindow.instance.OnHideWindow ();
	}

	public void RemoveOpponentSkin(){
		
		// The count check keeps GetChild(0) from failing on an empty parent; only the first child
		// is destroyed.
		if (this.opponentSkinParent.transform.childCount > 0)	
			DestroyImmediate(this.opponentSkinParent.transform.GetChild (0).gameObject);
	}

	public void EnableCancelButton(){
		cancelButton.GetComponent<BoxCollider> ().enabled = true;
	}

	public void ResetMarcador(){
		
		OnlineManager.instance.yourPlayer.progress = 0;
		OnlineManager.instance.opponentPlayer.progress = 0;
		HUDController.instance.playingTimer.SetActive (false);
	}

	public void CreateSkins(string skinData, int startPoint){
		
		// Fields 0 and 1 are always read as skin id and customized flag. Fields 2, 3 and 4 (mesh
		// id, scale, power type) are read only when field 1 is 1, as in "12,1,3,1.5,2".
		string[] datas = skinData.Split (','); 
		int skinId = int.Parse (datas [0]);
		int customized = int.Parse (datas [1]);

		OnlineManager.instance.opponentPlayer.skinID = skinId;
		MarketItemInfo currentOppSkin = MarketController.instance.GetItemByID (skinId);

		PlayersManager.instance.opponent.gameObject.SetActive (true);

		//skin editada?
		if (customized == 1) {

			int newMeshID = int.Parse (datas [2]);
			OnlineManager.instance.opponentPlayer.meshID = newMeshID;

			int powerType = int.Parse (datas [4]);
			currentOppSkin.powerType = (MarketController.SkinPowerType)powerType;

		}

		// With startPoint 2, the opponent's last Initialize argument is 4 and the player's is 5;
		// any other value swaps them.
		if (startPoint == 2) {
			PlayersManager.instance.opponent.Initialize (currentOppSkin, 5, 4);
			PlayersManager.instance.player.Initialize (MarketController.instance.currentSelection.currentInfo, 5, 5);
		} else {
			PlayersManager.instance.opponent.Initialize (currentOppSkin, 5, 5);
			PlayersManager.instance.player.Initialize (MarketController.instance.currentSelection.currentInfo, 5, 4);
		}


		if (customized == 1) {
			// The scale is written with a decimal point (MarketItemInfo.ToString), so it is read
			// with the invariant culture whatever the device's locale.
			float scale = float.Parse (datas [3], System.Globalization.CultureInfo.InvariantCulture);
			PlayersManager.instance.opponent.transform.GetChild (0).localScale = new Vector3 (scale, scale, scale);
			OnlineManager.instance.GetSkinTextureById ();
		}
	}

	public void OnGetSkinTextureFromBBDD(SimpleJSON.JSONNode jNode){

		int skinId = int.Parse ((string)jNode ["skin"]);

		// A texture whose skin id differs from the opponent's current skinID is dropped, so it
		// cannot paint a different skin.
		if (skinId == PlayersManager.instance.opponent.skinID) {
			string base64String = (string)jNode ["data"];

			if (!string.IsNullOrEmpty (base64String)) {
				byte[] imageBytes = System.Convert.FromBase64String (base64String);

				// LoadImage replaces the 1x1 size with the decoded image's size; Clamp keeps edges
				// from wrapping and Point keeps pixels from blurring.
				Texture2D texture = new Texture2D (1, 1, TextureFormat.ARGB32, false);
				texture.LoadImage (imageBytes);
				texture.wrapMode = TextureWrapMode.Clamp;
				texture.filterMode = FilterMode.Point;
				texture.Apply ();

				Material charaterMat = new Material(MarketController.instance.diffuseShader);
				charaterMat.mainTexture = texture;

				MarketController.instance.SetMaterialToCharacter (PlayersManager.instance.opponent.gameObject, charaterMat, false);
			}
		}

	}

	public void OnClickCancelMatch(){

		// In TAKE_OR_FIND and in the final branch, a Finished game resets to NONE and restarts
		// after 0.4 s behind the loading fade, while a WaitingToStart game only resets to NONE.
		// Any other game state does nothing. WAITING_OPPONENT cancels the match in both game
		// states.
		if (currentState == VersusState.TAKE_OR_FIND) {

			if (GameController.instance.gState == GameController.GameState.Finished) {
				ShowWindow (VersusState.NONE);
				LoadingPanel.instance.ShowWindowWithFade ();
				GameController.instance.Invoke ("OnRestartGame", 0.4f);
			} else if (GameController.instance.gState == GameController.GameState.WaitingToStart) {
				ShowWindow (VersusState.NONE);
			}

		} else if (currentState == VersusState.WAITING_OPPONENT) {

			if (GameController.instance.gState == GameController.GameState.Finished) {
				OnlineManager.instance.CancelMatch ();
			} else if (GameController.instance.gState == GameController.GameState.WaitingToStart) {
				OnlineManager.instance.CancelMatch ();
			}

		} else {
			
			if (GameController.instance.gState == GameController.GameState.Finished) {
				ShowWindow (VersusState.NONE);
				LoadingPanel.instance.ShowWindowWithFade ();
				GameController.instance.Invoke ("OnRestartGame", 0.4f);
			} else if (GameController.instance.gState == GameController.GameState.WaitingToStart) {
				ShowWindow (VersusState.NONE);
			}
		}
	}

	public void CancelRacha(){

		if (waitingVideo || waitingCancel)
			return;
		// The flag is set before the request, so further taps are ignored until CancelRachaFailed
		// lowers it.
		waitingCancel = true;
		OnlineManager.instance.CancelRacha ();
	}

	public void OnGetServerData(){
		
		JSONNode jNode = JSON.Parse (OnlineManager.instance.lastbetsData);

		// Reads keys r0 to r19 of the first element of lastbetsData and stops at the first missing
		// or empty one.
		for (int i = 0; i < 20; i++) {
			string fechaStart = (string)jNode [0]["r" + i.ToString()];
			if (string.IsNullOrEmpty (fechaStart))
				break;
		}
	}

	public void CloseConnection(){
		OnlineManager.instance.CloseWsConnection ();
	}


	public void LoadOpponentPhoto(string url){
		StartCoroutine ("LoadingOpponentPhoto", url);
	}

	public IEnumerator LoadingOpponentPhoto(string url){
		// An empty url skips the download; otherwise the coroutine waits until the WWW request
		// finishes.
		if (url != string.Empty) {
			WWW loadImage = new WWW (url);
			yield return loadImage;
		}
	}
}
