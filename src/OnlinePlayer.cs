/*
 * Holds one player's online profile and round state, filled from SimpleJSON nodes. SetData loads
 * the full profile and saves hash and id to PlayerPrefs. UpdateData refreshes only the values that
 * change between rounds, and does nothing on an error reply. Both go through the properties, so
 * trophies are clamped to 0 to 5000 and, when you is set, the VirtualCurrency labels are
 * refreshed.
 */
using System;
using UnityEngine;
using SimpleJSON;

[System.Serializable]
public class OnlinePlayer {

	public bool you;
	public string ID, hash, name, location, selectedSkin;
	public int startPosition;
	public int _trophies, _legtrophies, _diamonds;
	public JSONNode _questData;
		
	public int Trophies{
		
		get{
			return _trophies;
		}
		set{
			this._trophies = value;
			// Clamp example: setting 5200 stores 5000 and setting -30 stores 0; LegTrophies uses
			// the same range.
			this._trophies = Mathf.Clamp(this._trophies,0,5000);
			// Only the local player's setter touches the HUD, so changing an opponent's trophies
			// updates no label.
			if(you)
				VirtualCurrency.instance.UpdateTrophiesLabel ();
		}
	}
	public int LegTrophies{

		get{
			return _legtrophies;
		}
		set{
			this._legtrophies = value;
			this._legtrophies = Mathf.Clamp(this._legtrophies,0,5000);
			if(you)
				VirtualCurrency.instance.UpdateLegendaryTrophiesLabel ();
		}
	} 

	public int Diamonds{

		get{
			return _diamonds;
		}
		set{
			// Diamonds has no clamp, unlike the two trophy counts.
			this._diamonds = value;
			if(you)
				VirtualCurrency.instance.UpdateCurrencyLabel ();
		}
	}

	public float x;
	public int progress;
	public int skinID;
	public int meshID;
	public bool died;
	public int racha, lastRacha;
	public int monto, nmonto;
	public string lastOfflineID = "0";
	public float otime;
	public DieType dieType;
	public int trunkID;
	public int trunkBlockID;
	public int canWinTrophies = 0;
	public int canLoseTrophies = 0;
	public int totalwin = 0;
	public int totalearnings = 0;

	public void SetData(JSONNode jNode){

		hash = OnlineManager.instance.GetJsonField (jNode, "hash");
		ID = OnlineManager.instance.GetJsonField (jNode , "id");
		// PlayerPrefs keeps the hash and player id across app restarts.
		PlayerPrefs.SetString ("hash", hash);
		PlayerPrefs.SetString ("playerid", ID);
		location = OnlineManager.instance.GetJsonField (jNode, "local");
		name = OnlineManager.instance.GetJsonField (jNode, "name");
		// Each int.Parse throws on a field that is not an integer string, and SetData then stops
		// with the earlier fields already assigned.
		Trophies = int.Parse(OnlineManager.instance.GetJsonField (jNode, "trophies"));
		Diamonds = int.Parse(OnlineManager.instance.GetJsonField (jNode, "diamonds"));
		selectedSkin = OnlineManager.instance.GetJsonField (jNode, "skin");
		totalwin = int.Parse(OnlineManager.instance.GetJsonField (jNode, "win"));
		totalearnings = int.Parse(OnlineManager.instance.GetJsonField (jNode, "totalearnings"));
		monto = int.Parse(OnlineManager.instance.GetJsonField (jNode, "monto"));
		nmonto = int.Parse(OnlineManager.instance.GetJsonField (jNode, "nmonto"));
		racha = int.Parse(OnlineManager.instance.GetJsonField (jNode, "racha"));
		lastRacha = int.Parse(OnlineManager.instance.GetJsonField (jNode, "lastracha"));
		_questData = jNode ["quest"];
		// The skin string starts with a numeric id before any comma, as hasSkinEdited reads it.
		MarketController.instance.lastSelectedSkin_ServerID = int.Parse(selectedSkin.Split(',')[0]);
	}

	public void UpdateData(JSONNode jNode){

		if (OnlineManager.instance.GetError (jNode)) {
			Debug.Log ("ERROR: UpdateData");
			return;
		}

		// Id, hash, name, location, the win and earnings totals and the quest data keep the values
		// SetData gave them.
		Diamonds = int.Parse(OnlineManager.instance.GetJsonField (jNode, "diamonds"));
		Trophies = int.Parse(OnlineManager.instance.GetJsonField (jNode, "trophies"));
		selectedSkin = OnlineManager.instance.GetJsonField (jNode, "skin");
		monto = int.Parse(OnlineManager.instance.GetJsonField (jNode, "monto"));
		nmonto = int.Parse(OnlineManager.instance.GetJsonField (jNode, "nmonto"));
		racha = int.Parse(OnlineManager.instance.GetJsonField (jNode, "racha"));
		lastRacha = int.Parse(OnlineManager.instance.GetJsonField (jNode, "lastracha"));

		MarketController.instance.lastSelectedSkin_ServerID = int.Parse(selectedSkin.Split(',')[0]);
		
		// This reads the racha of OnlineManager's own player, not of this object; at 6 or more
		// GetMonto is requested, at 5 it is not.
		if (OnlineManager.instance.yourPlayer.racha >= 6)
			OnlineManager.instance.GetMonto ();
	}

	public bool hasSkinEdited{
		get{
			// Split with no comma yields the whole string, so "-3,1" and "-3" both give id -3 and
			// return true, while "12" returns false.
			string[] fields = selectedSkin.Split(',');
			int skinID = int.Parse (fields[0]);
			return skinID < 0;
		}
	}
}
