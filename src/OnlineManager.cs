using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using SimpleJSON;
using GooglePlayGames;

/// <summary>
/// The game's client for its server at serverURL: the account and its data as JSON requests over HTTP
/// (each one a POST to serverURL/path, answered with a JSON object, "error" naming an ErrorType), and the
/// online duel over a WebSocket at serverURL/duel. Socket messages arrive on a background task and are
/// handed on in Update, on the main thread. It lives across scene reloads.
/// </summary>
public class OnlineManager : MonoBehaviour {

	public enum DataState { none, registering, registered, ok }
	public enum ErrorType { NONE, ERROR, OFFLINE, INVALID_SESSION, DEPRECATED_API, MAINTENANCE }
	public enum ConnectionState { none, needVerification, verified }
	public enum OnlineChallengeState { none, playing, died }

	public static OnlineManager instance;

	[Header("Server")]
	public string serverURL;
	public string version = "1.0.0";
	// Wait before LoadAccountRoutine tries again after the extra data failed.
	public float retryDelay = 2f;
	// How long the end of a duel waits for the server's result.
	public float resultTimeout = 10f;

	public OnlinePlayer yourPlayer;
	public OnlinePlayer opponentPlayer;
	public Challenge challenge;
	public DataState dataState;
	public ErrorType lastError;
	public ConnectionState conState;
	public OnlineChallengeState challengeState;
	public bool showAccountPicker, paidUser, mustFinishMatch;
	public float challengeElapsedTime, challengeTotalDuration;
	public string lastSkinsTable, lastPlayerBoughtSkins, lastbetsData;
	public JSONNode lastTerrainData;

	// The server's clock at the last answer, advanced locally in real time.
	double serverTime;
	float serverTimeAt;
	public double lastServerTime { get { return serverTime + (Time.realtimeSinceStartup - serverTimeAt); } }

	// Diamonds the server has counted; more on this device (gems picked up, doubled by a video) go with the next request.
	// Until a request takes them they are kept in the prefs too, so that the register of the next start sends them.
	int syncedDiamonds;

	public void SavePendingDiamonds () {
		PlayerPrefs.SetInt ("pendingDiamonds", yourPlayer.Diamonds - syncedDiamonds);
	}

	ClientWebSocket ws;
	Task sendChain = Task.CompletedTask;
	readonly object sendGate = new object ();
	readonly ConcurrentQueue<string> inbox = new ConcurrentQueue<string> ();
	bool searching, inMatch, socketLost;
	string result;
	// The duel socket is open: from FindMatch to the end of the match (or the search).
	public bool socketOpen { get { return ws != null; } }

	void Awake () {
		if (instance != null && instance != this) {
			Destroy (gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad (gameObject);
		if (yourPlayer == null) yourPlayer = new OnlinePlayer ();
		if (opponentPlayer == null) opponentPlayer = new OnlinePlayer ();
		if (challenge == null) challenge = new Challenge ();
		yourPlayer.you = true;
		opponentPlayer.you = false;
	}

	void Update () {
		string text;
		while (inbox.TryDequeue (out text)) {
			try {
				Receive (JSON.Parse (text));
			} catch (Exception e) {
				Debug.LogError ("[Online] duel message " + text + ": " + e);
			}
		}
	}

	void OnDestroy () {
		if (instance == this) CloseWsConnection ();
	}

	#region JSON helpers
	public string GetJsonField (JSONNode n, string key) {
		return (string)n [key];
	}

	public bool GetError (JSONNode n) {
		return n == null || !string.IsNullOrEmpty ((string)n ["error"]);
	}

	static JSONClass Body (params string[] keysAndValues) {
		JSONClass b = new JSONClass ();
		for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
			b [keysAndValues [i]] = keysAndValues [i + 1] ?? "";
		return b;
	}

	static string Invariant (float f) {
		return f.ToString (CultureInfo.InvariantCulture);
	}
	#endregion

	#region Requests
	void Post (string path, JSONClass body, Action<JSONNode> ok, Action<ErrorType> fail = null) {
		StartCoroutine (Call (path, body, ok, fail));
	}

	/// <summary>
	/// One request with the session. Every answer sets the server time and, when it holds one, the diamonds.
	/// On failure lastError is set and fail runs; a lost session, an old version or maintenance also show
	/// the loading panel's message, whose button reconnects.
	/// </summary>
	IEnumerator Call (string path, JSONClass body, Action<JSONNode> ok, Action<ErrorType> fail) {
		body ["id"] = yourPlayer.ID ?? "";
		body ["hash"] = yourPlayer.hash ?? "";
		int pending = yourPlayer.Diamonds - syncedDiamonds;
		if (pending > 0) {
			body ["pending"] = pending.ToString ();
			syncedDiamonds += pending;
			SavePendingDiamonds ();
		}
		var headers = new Dictionary<string, string> { { "Content-Type", "application/json" } };
		WWW www = new WWW ((serverURL ?? "").TrimEnd ('/') + "/" + path, Encoding.UTF8.GetBytes (body.ToString ()), headers);
		yield return www;

		JSONNode n = null;
		ErrorType err = ErrorType.NONE;
		if (!string.IsNullOrEmpty (www.error)) {
			err = www.responseHeaders.ContainsKey ("STATUS") ? ErrorType.ERROR : ErrorType.OFFLINE;
		} else {
			try { n = JSON.Parse (www.text); } catch (Exception) { n = null; }
			if (n == null) err = ErrorType.ERROR;
		}
		if (n != null) {
			if (!string.IsNullOrEmpty ((string)n ["time"])) {
				serverTime = n ["time"].AsDouble;
				serverTimeAt = Time.realtimeSinceStartup;
			}
			if (!string.IsNullOrEmpty ((string)n ["diamonds"])) {
				syncedDiamonds = n ["diamonds"].AsInt;
				yourPlayer.Diamonds = syncedDiamonds;
				SavePendingDiamonds ();
			}
			if (GetError (n)) {
				ErrorType named;
				err = Enum.TryParse ((string)n ["error"], out named) ? named : ErrorType.ERROR;
			}
		} else if (pending > 0) {
			syncedDiamonds -= pending;
			SavePendingDiamonds ();
		}

		if (err == ErrorType.NONE) {
			try {
				ok (n);
				yield break;
			} catch (Exception e) {
				Debug.LogError ("[Online] " + path + ": " + e);
				err = ErrorType.ERROR;
			}
		}
		lastError = err;
		Debug.LogWarning ("[Online] " + path + " failed: " + err + (string.IsNullOrEmpty (www.error) ? "" : " (" + www.error + ")"));
		if (fail != null) fail (err);
		if ((err == ErrorType.INVALID_SESSION || err == ErrorType.DEPRECATED_API || err == ErrorType.MAINTENANCE) && path != "register" && path != "extra")
			LoadingPanel.instance.ShowMessageOnError (true);
	}

	static string DeviceId () {
		try {
			return AndroidIdRetriever.Retrieve () ?? "";
		} catch (Exception) {
			return "";
		}
	}

	/// <summary>
	/// Logs in with the hash and id saved by OnlinePlayer.SetData (a new account without them), linking the
	/// Google account when signed in; waits for a sign-in still under way.
	/// </summary>
	public IEnumerator Registering () {
		float waited = 0;
		while (SocialManager.instance != null && SocialManager.instance.googleState == SocialManager.GoogleState.AUTHENTICATE && waited < 10f) {
			waited += Time.deltaTime;
			yield return null;
		}
		if (PlayerPrefs.HasKey ("hash") && PlayerPrefs.HasKey ("playerid")) {
			yourPlayer.hash = PlayerPrefs.GetString ("hash");
			yourPlayer.ID = PlayerPrefs.GetString ("playerid");
		}
		JSONClass b = Body ("version", version, "device", DeviceId (), "pending", PlayerPrefs.GetInt ("pendingDiamonds").ToString ());
		if (SocialManager.instance != null && SocialManager.instance.googleState == SocialManager.GoogleState.CONNECTED && Social.localUser.authenticated) {
			PlayGamesLocalUser user = (PlayGamesLocalUser)Social.localUser;
			b ["google"] = user.id;
			b ["image"] = user.AvatarURL ?? "";
		}
		yield return Call ("register", b, (JSONNode n) => {
			yourPlayer.SetData (n);
			yourPlayer.LegTrophies = n ["crowns"].AsInt;
			syncedDiamonds = yourPlayer.Diamonds;
			paidUser = n ["paid"].AsBool;
			conState = ConnectionState.verified;
			dataState = DataState.registered;
		}, (ErrorType e) => {
			if (e == ErrorType.INVALID_SESSION) {
				// The server does not know the saved session: the next try registers anew.
				PlayerPrefs.DeleteKey ("hash");
				PlayerPrefs.DeleteKey ("playerid");
				yourPlayer.ID = yourPlayer.hash = null;
			}
			LoadingPanel.instance.ShowMessageOnError (true);
		});
	}

	/// <summary>
	/// Skins table, bought skins, story packs, quests and progress, presents and edited textures.
	/// </summary>
	public IEnumerator TryGetExtraData () {
		yield return Call ("extra", new JSONClass (), (JSONNode n) => {
			lastSkinsTable = n ["skins"].ToString ();
			lastPlayerBoughtSkins = n ["bought"];
			lastbetsData = n ["bets"].ToString ();
			paidUser = n ["paid"].AsBool;
			yourPlayer._questData = n ["quest"];
			HistoryManager.instance.LoadData (n ["quests"], n ["packs"]);
			HistoryManager.instance.LoadQuestData ();
			ApplyPresents (n);
			MarketController.instance.OnGetEditedTextures (n ["edited"].ToString ());
			dataState = DataState.ok;
		}, null);
		if (dataState != DataState.ok)
			yield return new WaitForSecondsRealtime (retryDelay);
	}

	void ApplyPresents (JSONNode n) {
		foreach (bool video in new [] { false, true }) {
			JSONNode p = n ["presents"] [video ? "video" : "free"];
			PresentsController.instance.SetRewardToPresent (video, p ["d"].AsInt);
			PresentsController.instance.SetFinishTimeToPresent (video, p ["t"].AsDouble);
		}
	}

	public void GetUserData () {
		Post ("user", new JSONClass (), (JSONNode n) => {
			yourPlayer.UpdateData (n);
			yourPlayer.LegTrophies = n ["crowns"].AsInt;
			ApplyPresents (n);
			PresentsController.instance.OnGetUserData ();
		});
	}

	public void GetPlayerData (string id) {
		Post ("player", Body ("of", id), (JSONNode n) => AccountInfoWindow.instance.OnGetOtherPlayerData (n ["name"], n ["local"],
			n ["trophies"].AsInt, n ["crowns"].AsInt, n ["win"].AsInt, n ["total"].AsInt, n ["totalearnings"].AsInt, n ["skins"], n ["image"]));
	}

	public void SetName (string name) {
		Post ("name", Body ("name", name), (JSONNode n) => yourPlayer.name = n ["name"]);
	}

	public void StartOffline () {
		Post ("offline/start", new JSONClass (), (JSONNode n) => yourPlayer.lastOfflineID = n ["run"]);
	}

	public void EndOffline () {
		Post ("offline/end", Body ("run", yourPlayer.lastOfflineID, "duration", Invariant (GameController.instance.lastDurationOffline),
			"distance", PlayersManager.instance.player.maxForwardDistance.ToString ()), (JSONNode n) => {
			yourPlayer.lastOfflineID = "0";
			Debug.Log ("[Online] run saved, best distance " + (string)n ["best"]);
		});
	}

	public void SaveSkins (string skins) {
		Post ("skins", Body ("skins", skins), (JSONNode n) => lastPlayerBoughtSkins = n ["bought"]);
	}

	public void SaveNewSkin (MarketItemInfo mii) {
		Post ("skin/buy", Body ("skin", mii.id.ToString ()), (JSONNode n) => {
			lastPlayerBoughtSkins = n ["bought"];
			MarketController.instance.OnBoughtSkin (mii);
		});
	}

	public void SaveEditedSkin (string skinToString) {
		Post ("skin/edited", Body ("skin", skinToString), (JSONNode n) => {
			lastPlayerBoughtSkins = n ["bought"];
			MarketController.instance.GetItemByID (int.Parse (skinToString.Split (',') [0])).unlocked = true;
			MarketController.instance.ActivateEdition ();
		});
	}

	public IEnumerator TrySaveSelectedSkin (string skinId) {
		yield return Call ("skin/select", Body ("skin", skinId), (JSONNode n) => yourPlayer.UpdateData (n), null);
	}

	public void GetRandomSkinFree (int map) {
		Post ("machine", Body ("map", map.ToString ()), (JSONNode n) => {
			if (n ["none"].AsBool) {
				MachinePanel.instance.NoAvailableSkinsFound ();
				return;
			}
			lastPlayerBoughtSkins = n ["bought"];
			MachinePanel.instance.OnReceivedNewSkin (n ["skin"].AsInt);
		}, (ErrorType e) => MachinePanel.instance.OnFailedGetRandomSkin ());
	}

	/// <summary>
	/// The chest opens with the amount just credited; then the present's next time and reward are set.
	/// </summary>
	public void GetFreeReward () {
		Post ("present/free", new JSONClass (), (JSONNode n) => {
			PresentsController.instance.SetRewardToPresent (false, n ["amount"].AsInt);
			PresentsController.instance.OnGetPresent ();
			PresentsController.instance.SetRewardToPresent (false, n ["d"].AsInt);
			PresentsController.instance.SetFinishTimeToPresent (false, n ["t"].AsDouble);
		});
	}

	/// <summary>
	/// The server credits and re-arms the video present; the chest opens when the video ends
	/// (PresentsController.OnVideoFinished), showing the credited amount.
	/// </summary>
	public void GetVideoReward () {
		Post ("present/video", new JSONClass (), (JSONNode n) => {
			PresentsController.instance.SetRewardToPresent (true, n ["amount"].AsInt);
			PresentsController.instance.SetFinishTimeToPresent (true, n ["t"].AsDouble);
			PresentsController.instance.OnGetVideoPresent ();
		});
	}

	/// <summary>
	/// Collects the streak prize. The chest reads the streak still held here; it refreshes the account when done.
	/// </summary>
	public void GetMonto () {
		Post ("streak/take", new JSONClass (), (JSONNode n) => {
			if (n ["amount"].AsInt > 0)
				ChestController.instance.OnShowWindowOnGetMonto ();
		});
	}

	public void CancelRacha () {
		Post ("streak/cancel", new JSONClass (), (JSONNode n) => {
			yourPlayer.UpdateData (n);
			VersusWindow.instance.waitingCancel = false;
			ConfirmLoseRachaWindow.instance.OnRachaCanceled ();
		}, (ErrorType e) => {
			ConfirmLoseRachaWindow.instance.OnRachaCancelFailed ();
			VersusWindow.instance.CancelRachaFailed ();
		});
	}

	public void UnlockHistoryQuest () {
		HistoryLockedVideoBanner banner = (HistoryLockedVideoBanner)BannersManager.instance.GetBanner (typeof (HistoryLockedVideoBanner));
		Post ("story/unlock", Body ("p", HistoryManager.instance.currentPack.packID.ToString ()), (JSONNode n) => {
			yourPlayer._questData = n ["quest"];
			banner.OnServerConfirmed ();
		}, (ErrorType e) => banner.OnServerError ());
	}

	/// <summary>
	/// first: opens the current pack. Otherwise the current quest is done: the finish window shows it,
	/// then the progress is read again (the next quest, or the next pack).
	/// </summary>
	public void EndHistoryQuest (bool first = false) {
		HistoryManager h = HistoryManager.instance;
		JSONClass b = first ? Body ("p", h.currentPack.packID.ToString (), "first", "true") : QuestBody ();
		Post ("story/end", b, (JSONNode n) => {
			yourPlayer._questData = n ["quest"];
			lastPlayerBoughtSkins = n ["bought"];
			if (!first)
				FinishWindow.instance.OnHistoryFinished (true);
			h.LoadQuestData ();
		});
	}

	JSONClass QuestBody () {
		HistoryQuest q = HistoryManager.instance.currentQuest.hQuest;
		return Body ("p", q.packID.ToString (), "q", q.id.ToString ());
	}

	public void FailedHistoryQuest () {
		Post ("story/fail", QuestBody (), (JSONNode n) => Debug.Log ("[Online] quest failures: " + (string)n ["fails"]));
	}

	/// <summary>
	/// Only reported: HistoryManager.ForceComplete, right after, completes the quest through EndHistoryQuest.
	/// </summary>
	public void CompleteHistoryQuestWithVideo () {
		Post ("story/video", QuestBody (), (JSONNode n) => Debug.Log ("[Online] quests completed by video: " + (string)n ["videos"]));
	}

	public void GetTopRankings () { GetRankings ("ladder", false); }
	public void GetTopLegendaryRankings () { GetRankings ("legladder", false); }
	public void GetTopLocalRankings () { GetRankings ("ladder", true); }
	public void GetTopLegendaryLocalRankings () { GetRankings ("legladder", true); }

	void GetRankings (string kind, bool local) {
		Post ("rankings", Body ("kind", kind, "local", local ? "true" : "false"),
			(JSONNode n) => OnlineRankingsWindow.instance.OnGetrankings (n ["list"].ToString ()));
	}

	public void CheckInApp (string packageName, string productId, string token) {
		Post ("inapp", Body ("package", packageName, "product", productId, "token", token), (JSONNode n) => {
			paidUser = true;
			WaitingServerPanel.instance.Hide ();
			IAPManager.instance.AddValidated ();
			IAPManager.instance.OnIAPDone (productId);
			if (!string.IsNullOrEmpty ((string)n ["skin"])) {
				lastPlayerBoughtSkins = n ["bought"];
				MarketController.instance.OnBoughtByIAP (productId);
			}
			IAPBoughtWindowCOntroller.instance.OnItemPurchased ();
			GetUserData ();
		}, (ErrorType e) => {
			WaitingServerPanel.instance.Hide ();
			if (e == ErrorType.OFFLINE) IAPManager.instance.AddError ();
			else IAPManager.instance.AddNotValidated ();
			IAPBoughtWindowCOntroller.instance.OnFailedPurchase ();
		});
	}

	public void GetSkinTextureById () {
		Post ("skin/texture", Body ("of", opponentPlayer.ID, "skin", opponentPlayer.skinID.ToString ()),
			(JSONNode n) => VersusWindow.instance.OnGetSkinTextureFromBBDD (n));
	}
	#endregion

	#region Duel socket
	/// <summary>
	/// Opens the duel socket and asks for an opponent with the selected skin, sending the match terrain:
	/// the game's own rows for the skin's world, that the server hands back to both players in the match.
	/// The server answers "searching", later "match", or "canceled" after StopFindMatch.
	/// </summary>
	public void FindMatch () {
		JSONClass find = Body ("t", "find", "skin", MarketController.instance.currentSelection.currentInfo.ToString ());
		TerrainGenerator.instance.GenerateTerrain (-1, -1, false);
		find ["terrain"] = TerrainGenerator.instance.lastTerrain;
		CloseWsConnection ();
		inbox.Clear ();
		searching = true;
		socketLost = false;
		ClientWebSocket socket = new ClientWebSocket ();
		ws = socket;
		Uri uri = new Uri (SocketAddress ((serverURL ?? "").TrimEnd ('/')) + "/duel?id=" + Uri.EscapeDataString (yourPlayer.ID ?? "") + "&hash=" + Uri.EscapeDataString (yourPlayer.hash ?? ""));
		Task connect = socket.ConnectAsync (uri, CancellationToken.None);
		lock (sendGate) sendChain = connect;
		SendBySocket (find);
		Task.Run (async () => {
			string why = "closed";
			try {
				await connect;
				byte[] buf = new byte[1 << 16];
				while (socket.State == WebSocketState.Open) {
					MemoryStream ms = new MemoryStream ();
					WebSocketReceiveResult r;
					do {
						r = await socket.ReceiveAsync (new ArraySegment<byte> (buf), CancellationToken.None);
						ms.Write (buf, 0, r.Count);
					} while (!r.EndOfMessage && r.MessageType != WebSocketMessageType.Close);
					if (r.MessageType == WebSocketMessageType.Close) break;
					inbox.Enqueue (Encoding.UTF8.GetString (ms.ToArray ()));
				}
			} catch (Exception e) {
				why = e.GetBaseException ().Message;
			}
			if (ws == socket) {
				JSONClass closed = Body ("t", "closed", "why", why);
				inbox.Enqueue (closed.ToString ());
			}
		});
	}

	static string SocketAddress (string http) {
		return http.StartsWith ("https") ? "wss" + http.Substring (5) : "ws" + http.Substring (Math.Min (4, http.Length));
	}

	void SendBySocket (JSONClass m) {
		ClientWebSocket socket = ws;
		if (socket == null) return;
		byte[] bytes = Encoding.UTF8.GetBytes (m.ToString ());
		lock (sendGate)
			sendChain = sendChain.ContinueWith (async t => {
				if (socket.State == WebSocketState.Open)
					await socket.SendAsync (new ArraySegment<byte> (bytes), WebSocketMessageType.Text, true, CancellationToken.None);
			}).Unwrap ();
	}

	/// <summary>
	/// Cancels the search; the server's "canceled" (or a socket that never opened) brings
	/// StartOnlineWindow.OnSearchCanceled, which hides the waiting panel shown here.
	/// </summary>
	public void StopFindMatch () {
		WaitingServerPanel.instance.Show ();
		if (searching && ws != null && ws.State == WebSocketState.Open) {
			SendBySocket (Body ("t", "stop"));
		} else {
			searching = false;
			CloseWsConnection ();
			StartOnlineWindow.instance.OnSearchCanceled ();
		}
	}

	public void CancelMatch () {
		StopFindMatch ();
	}

	public void CloseWsConnection () {
		ClientWebSocket socket = ws;
		ws = null;
		if (socket == null) return;
		lock (sendGate)
			sendChain = sendChain.ContinueWith (async t => {
				try {
					if (socket.State == WebSocketState.Open)
						await socket.CloseOutputAsync (WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
				} catch (Exception) {
					socket.Abort ();
				}
			}).Unwrap ();
	}

	void Send (string type, BlockInfo at, params string[] more) {
		JSONClass m = Body (more);
		m ["t"] = type;
		if (at != null) {
			m ["x"] = at.x.ToString ();
			m ["z"] = at.z.ToString ();
		}
		m ["o"] = Invariant (challengeElapsedTime);
		SendBySocket (m);
	}

	// A power's message with its blocks, sent from the player's own block.
	void SendBlocks (string type, List<BlockInfo> blocks) {
		BlockInfo at = PlayersManager.instance.player.currentBlockInfo;
		JSONClass m = Body ("t", type, "x", at.x.ToString (), "z", at.z.ToString ());
		JSONArray a = new JSONArray ();
		foreach (BlockInfo b in blocks)
			a.Add (b.GetJSON ());
		m ["b"] = a;
		SendBySocket (m);
	}

	void Moved (BlockInfo at) {
		yourPlayer.x = at.x;
		yourPlayer.progress = at.z;
		HUDController.instance.UpdatePlayersProgress ();
	}

	public void SendPositionBySocket () {
		CrossyLocal p = PlayersManager.instance.player;
		Moved (p.currentBlockInfo);
		Send ("pos", p.currentBlockInfo, "d", p.movingDirection.ToString (), "j", "true");
	}

	public void SendPlatformJumpBySocket (PlatformBlockBehaviour trunkBlock, int platformId) {
		CrossyLocal p = PlayersManager.instance.player;
		Moved (p.currentBlockInfo);
		Send ("trunk", p.currentBlockInfo, "d", p.movingDirection.ToString (), "p", platformId.ToString (), "b", trunkBlock.id.ToString (), "j", "true");
	}

	public void SendLookDirectionBySocket () {
		Send ("look", null, "d", PlayersManager.instance.player.lastLookDirection.ToString ());
	}

	public void SendStartPowerBySocket (BlockInfo target) {
		Send ("power", target);
	}

	public void SendStartPowerBySocket (List<BlockInfo> blocks) {
		SendBlocks ("power", blocks);
	}

	public void SendEndPowerBySocket (BlockInfo block) {
		Send ("powerEnd", block);
	}

	public void SendEndPowerBySocket (List<BlockInfo> blocks) {
		SendBlocks ("powerEnd", blocks);
	}

	public void SendDiedBySocket () {
		yourPlayer.died = true;
		Moved (PlayersManager.instance.player.currentBlockInfo);
		Send ("died", PlayersManager.instance.player.currentBlockInfo, "k", yourPlayer.dieType.ToString ());
	}

	public void SendGetInShock () {
		Send ("shock", null);
	}

	public void SendEmojiBySocket (int id) {
		Send ("emoji", null, "i", id.ToString ());
	}

	static CrossyDirectionController.SwipeDirection Dir (JSONNode m) {
		return (CrossyDirectionController.SwipeDirection)Enum.Parse (typeof (CrossyDirectionController.SwipeDirection), (string)m ["d"]);
	}

	static List<BlockInfo> Blocks (JSONNode list) {
		if (list == null || !(list is JSONArray)) return null;
		List<BlockInfo> blocks = new List<BlockInfo> ();
		foreach (JSONNode b in list.AsArray)
			blocks.Add (TerrainGenerator.instance.RowInZ (b ["z"].AsInt).BlockInfoInX (b ["x"].AsInt));
		return blocks;
	}

	/// <summary>
	/// A message from the server, on the main thread: the search's answers, the opponent's moves during
	/// the match, and the result.
	/// </summary>
	void Receive (JSONNode m) {
		if (m == null) return;
		string type = m ["t"];
		switch (type) {
		case "searching":
			((FindingOpponentBanner)BannersManager.instance.GetBanner (typeof (FindingOpponentBanner))).ShowCancelButton ();
			return;
		case "canceled":
			searching = false;
			CloseWsConnection ();
			StartOnlineWindow.instance.OnSearchCanceled ();
			return;
		case "match":
			if (searching) OnMatchFound (m);
			return;
		case "closed":
			Debug.LogWarning ("[Online] duel socket closed: " + (string)m ["why"]);
			if (searching) {
				searching = false;
				lastError = ErrorType.OFFLINE;
				StartOnlineWindow.instance.OnSearchCanceled ();
			} else if (inMatch) {
				socketLost = true;
				HUDController.instance.StartBadConnection ();
			}
			return;
		case "result":
			result = m ["r"];
			yourPlayer.progress = m ["you"].AsInt;
			opponentPlayer.progress = m ["opp"].AsInt;
			return;
		}
		// The opponent's moves count only while the match runs.
		if (!inMatch || result != null) return;
		OnlinePlayer o = opponentPlayer;
		CrossyOnline opp = PlayersManager.instance.opponent;
		switch (type) {
		case "pos":
			o.x = m ["x"].AsFloat;
			o.progress = m ["z"].AsInt;
			o.otime = m ["o"].AsFloat;
			opp.StartCoroutine (opp.JumpToBlock (Dir (m), o.x, o.progress, m ["j"].AsBool));
			HUDController.instance.UpdatePlayersProgress ();
			break;
		case "trunk":
			o.x = m ["x"].AsFloat;
			o.progress = m ["z"].AsInt;
			o.otime = m ["o"].AsFloat;
			o.trunkID = m ["p"].AsInt;
			o.trunkBlockID = m ["b"].AsInt;
			opp.StartCoroutine (opp.JumpToTrunk (Dir (m), o.x, o.progress, o.trunkID, o.trunkBlockID, m ["j"].AsBool));
			HUDController.instance.UpdatePlayersProgress ();
			break;
		case "look":
			opp.LookTo (Dir (m));
			break;
		case "power":
		case "powerEnd":
			List<BlockInfo> blocks = Blocks (m ["b"]);
			int z = m ["z"].AsInt;
			float x = m ["x"].AsFloat;
			if (type == "power") {
				if (blocks == null) opp.UsePower (z, x);
				else opp.UsePower (z, x, blocks);
			} else {
				if (blocks == null) opp.FinishPower (z, x);
				else opp.FinishPower (z, x, blocks);
			}
			break;
		case "shock":
			opp.StartCoroutine (opp.GetInShock ());
			break;
		case "died":
			o.died = true;
			o.dieType = (DieType)Enum.Parse (typeof (DieType), (string)m ["k"]);
			o.x = m ["x"].AsFloat;
			o.progress = m ["z"].AsInt;
			opp.Die ();
			HUDController.instance.opponentDiedSprite.SetActive (true);
			break;
		case "emoji":
			EmojisManager.instance.ReceivedEmoji (m ["i"].AsInt);
			break;
		case "left":
			EmojisManager.instance.OnOpponentPlayerDead ();
			break;
		}
	}

	/// <summary>
	/// The opponent, the challenge, the start lane and the match terrain (the one FindMatch sent, the same for
	/// both players) are in from the server; both players are placed on it and the intro starts.
	/// </summary>
	void OnMatchFound (JSONNode m) {
		searching = false;
		JSONNode op = m ["opponent"];
		opponentPlayer.ID = op ["id"];
		opponentPlayer.name = op ["name"];
		opponentPlayer.location = op ["local"];
		opponentPlayer.Trophies = op ["trophies"].AsInt;
		opponentPlayer.racha = op ["racha"].AsInt;
		opponentPlayer.selectedSkin = op ["skin"];
		opponentPlayer.died = false;
		JSONNode c = m ["challenge"];
		challenge = new Challenge ();
		challenge.world = (WorldType)c ["world"].AsInt;
		challenge.timer = c ["timer"].AsFloat;
		challenge.b = c ["b"].AsInt;
		challenge.w = c ["w"].AsInt;
		challenge.wc = c ["wc"].AsInt;
		challenge.wa = c ["wa"].AsInt;
		challengeTotalDuration = challenge.timer;
		challengeElapsedTime = 0;
		mustFinishMatch = false;
		result = null;
		inMatch = true;
		yourPlayer.startPosition = m ["start"].AsInt;
		yourPlayer.died = false;
		challengeState = OnlineChallengeState.playing;
		WaitingServerPanel.instance.Hide ();

		VariablesGenerales.gameType = GameType.OnlineChallenge;
		TerrainGenerator.instance.useGlobalTime = true;
		lastTerrainData = m ["terrain"];

		StartOnlineWindow.instance.HideBanners ();
		VersusWindow.instance.ResetMarcador ();
		GameController.instance.InitScene ();
		VersusWindow.instance.CreateSkins (opponentPlayer.selectedSkin, yourPlayer.startPosition);
		HUDController.instance.opponentNameLabel.text = opponentPlayer.name;
		HUDController.instance.opponentFlagSprite.sprite = SettingsController.instance.GetFlagByName (opponentPlayer.location);
		HUDController.instance.opponentDiedSprite.SetActive (false);
		TextMesh label = PlayersManager.instance.opponent.nameObject.GetComponentInChildren<TextMesh> ();
		if (label != null) label.text = opponentPlayer.name;
		StartOnlineWindow.instance.OnShowWindow ();
	}

	/// <summary>
	/// The shared duel clock, from the end of the intro to challengeTotalDuration. Then moves stop, the
	/// server is told how far this side got and its result ends the match (no result: ended by error).
	/// </summary>
	public IEnumerator ChallengeTimer () {
		SendBySocket (Body ("t", "start"));
		challengeElapsedTime = 0;
		while (challengeElapsedTime < challengeTotalDuration) {
			challengeElapsedTime = Mathf.Min (challengeElapsedTime + Time.deltaTime, challengeTotalDuration);
			HUDController.instance.UpdateElapsedTime (challengeTotalDuration - challengeElapsedTime);
			yield return null;
		}
		mustFinishMatch = true;
		SendBySocket (Body ("t", "end", "z", yourPlayer.progress.ToString ()));
		float waited = 0;
		while (result == null && !socketLost && waited < resultTimeout) {
			waited += Time.deltaTime;
			yield return null;
		}
		inMatch = false;
		CloseWsConnection ();
		if (result != null) {
			FinishWindow.instance.OnOnlineChallengeFinished ();
		} else {
			GameController.instance.gState = GameController.GameState.Finished;
			challengeState = OnlineChallengeState.none;
			FinishWindow.instance.OnOnlineChallengeFinishedByError ();
		}
	}
	#endregion
}
