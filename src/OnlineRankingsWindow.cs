/*
 * Leaderboard popup. ShowRankings clears the rows, marks the pressed buttons and asks
 * OnlineManager for one of four lists, chosen by the local and trophies flags. OnGetrankings turns
 * a JSON answer into one row per ranked player under the layout group. Opening and closing play a
 * punch tween and a background fade. Closing deactivates the window 0.2 s later through Invoke,
 * which opening cancels.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using DG.Tweening;
using UnityEngine.UI;

public class OnlineRankingsWindow : WindowBase {

	public static OnlineRankingsWindow instance;

	public GameObject linePrefab;
	public GameObject window;
	/// <summary>
	/// Every row made by OnGetrankings is kept here so RemoveCreatedLines can destroy all of them
	/// before a new list is built.
	/// </summary>
	public List<GameObject> createdLines;
	public VerticalLayoutGroup parent;
	public Image background;

	public Image localButton;
	public Image globalButton;

	public Image trophiesButton;
	public Image crownsButton;

	public Sprite normalSprite;
	public Sprite pressedSprite;

	public Sprite normalSmallSprite;
	public Sprite pressedSmallSprite;

	public GameObject menuButtonAlert;

	public Image banner;
	public Sprite trophiesBanner;
	public Sprite crownsBanner;

	public Image crownBackground;

	public bool local;
	public bool trophies = true;

	void Awake(){
		instance = this;
		createdLines = new List<GameObject>();
	}

	public void SetAlertInSettingsButton(bool set){
		menuButtonAlert.SetActive (set);
	}

	public override void OnShowWindow (){

		AudioManager.instance.PlayClip ("hud", "openPopUp");

		SetAlertInSettingsButton (false);

		// A close still pending from a quick hide would deactivate the window just shown.
		CancelInvoke ("DisableWindow");
		window.SetActive (true);
		// DOKill with complete set to true finishes any running tween first, so reopening quickly
		// does not stack punch scales.
		window.transform.DOKill (true);
		window.transform.DOPunchScale (Vector3.one*0.2f, 0.2f, 5, 2).SetEase(Ease.InBounce);


		// Alpha is forced to 0 so the fade always starts from transparent and rises to 0.8 over
		// 0.3 s.
		background.GetComponent<CanvasRenderer> ().SetAlpha (0);
		background.CrossFadeAlpha (0.8f, 0.3f, true);

		this.ShowRankings ();

		GoogleAnalyticsV4.instance.LogScreen ("Leaderboards");

	}

	public override void OnHideWindow(){
		
		AudioManager.instance.PlayClip ("hud", "closePopUp");
		window.transform.DOKill (true);
		window.transform.DOPunchScale (Vector3.one*0.2f, 0.2f, 5, 2).SetEase(Ease.OutBounce);
		background.CrossFadeAlpha (0, 0.3f, true);

		// The 0.2 s delay equals the punch length, so the window is disabled once the closing
		// animation ends.
		Invoke ("DisableWindow", 0.2f);
		GAController.instance.OnBackFromPopUpWindowInMenu ();
	}

	public void DisableWindow(){
		this.window.SetActive (false);
	}

	/// <summary>
	/// Unlike the local and global handlers, these two have no guard, so pressing the active tab
	/// still plays the sound and reloads the list.
	/// </summary>
	public void ChangeRankingsToTrophies(){
		
		AudioManager.instance.PlayClip ("hud", "openPopUp");
		this.trophies = true;
		this.ShowRankings();
	}
	public void ChangeRankingsToCrown(){
		
		AudioManager.instance.PlayClip ("hud", "openPopUp");
		this.trophies = false;
		this.ShowRankings();
	}


	public void ClickShowLocal(){
		// Pressing the scope already shown returns before any sound or request.
		if (local)
			return;
		AudioManager.instance.PlayClip ("hud", "openPopUp");
		local = true;
		ShowRankings ();
	}
	public void ClickShowGlobal(){
		if (!local)
			return;
		AudioManager.instance.PlayClip ("hud", "openPopUp");
		local = false;
		ShowRankings ();
	}

	public void ShowRankings(){
		
		if (this.createdLines.Count > 0)
			this.RemoveCreatedLines ();
		
		if (!local) {
			globalButton.sprite = pressedSprite;
			localButton.sprite = normalSprite;
			if(this.trophies)
				OnlineManager.instance.GetTopRankings ();
			else
				OnlineManager.instance.GetTopLegendaryRankings ();
		} else {
			globalButton.sprite = normalSprite;
			localButton.sprite = pressedSprite;
			if(this.trophies)
				OnlineManager.instance.GetTopLocalRankings ();
			else
				OnlineManager.instance.GetTopLegendaryLocalRankings ();
		}


		if (this.trophies) {
			trophiesButton.sprite = pressedSmallSprite;
			crownsButton.sprite = normalSmallSprite;
		} else {
			trophiesButton.sprite = normalSmallSprite;
			crownsButton.sprite = pressedSmallSprite;

		}
	}

	public void RemoveCreatedLines(){
		// DestroyImmediate removes rows at once rather than at the end of the frame, so they are
		// gone before new rows are parented in the same call.
		foreach (GameObject go in this.createdLines)
			DestroyImmediate (go);
		this.createdLines.Clear ();
	}

	public void OnGetrankings(string rankings){

		// The lines of an answer to an earlier tab go, so that two answers never mix in the list.
		this.RemoveCreatedLines ();
		if (this.trophies) {
			crownBackground.enabled = false;
			banner.sprite = trophiesBanner;
		} else {
			crownBackground.enabled = true;
			banner.sprite = crownsBanner;
		}

		// The answer is read as an array of objects with id, nombre, ladder or legladder, and
		// local fields.
		JSONNode jNode = JSON.Parse (rankings);
		int count = jNode.Count;
		for (int i = 0; i < count; ++i) {

			string id = ((string)jNode[i]["id"]);
			string name = ((string)jNode[i]["nombre"]);
			string troph = string.Empty;
			if(this.trophies)
				troph = ((string)jNode[i]["ladder"]);
			else
				troph = ((string)jNode[i]["legladder"]);
			
			string location = ((string)jNode[i]["local"]);
			// Entries at 0 or below are skipped but still use up a rank: if the third entry is
			// skipped, the next row shown reads "4.".
			if (int.Parse (troph) <= 0)
				continue;
			GameObject go = Instantiate (this.linePrefab) as GameObject;

			go.transform.Find ("number").GetComponent<Text> ().text = ((i + 1).ToString())+ ".";
			go.transform.Find ("name").GetComponent<Text> ().text = name;
			go.transform.Find ("trophies").GetComponent<Text> ().text = troph;

			if(location == null || location == string.Empty){
				go.transform.Find ("flag").gameObject.SetActive (false);
			}
			else
				go.transform.Find ("flag").GetComponent<Image> ().sprite = SettingsController.instance.GetFlagByName (location.ToLower ());

			go.GetComponent<RankingLine> ().SetSprite (this.trophies ? 0 : 1, id);
			go.transform.SetParent (this.parent.transform);
			// SetParent keeps the world placement by default, so position and scale are reset to
			// put the row at the layout origin at unit size.
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			this.createdLines.Add (go);
		}
	}
}
