/*
 * Keeps history-mode quest progression: packs of ordered quests built from two JSON lists, the
 * player's saved progress, and the row of quest buttons in the UI. LoadData must run first to
 * build the packs. LoadQuestData then applies saved progress, picks the current pack and sets
 * hState, and UpdateHistoryBanners marks each button as done, current or pending. During play, the
 * in-game event hooks advance the current quest's counter, and OnUpdatedQuestData refreshes the
 * label and progress bar and reports completion once.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;

public enum historyState { NONE, COMPLETED, LEVEL_AVAILABLE, LOCKED };

[System.Serializable]
public class HistoryQuest{
    public int id;
    public int packID;
    public HistoryQuestType questType;
    /// <summary>
    /// Target count: OnUpdatedQuestData treats the quest as done once currentAmount reaches it.
    /// </summary>
    public int questVar;
    /// <summary>
    /// Market item id, checked for its unlocked state by Available.
    /// </summary>
    public int reward;
    public int currentAmount;
    /// <summary>
    /// For secret-skin quests this is the skin id that IsSkinAvailable compares.
    /// </summary>
    public int extra;
        

    public HistoryQuest(int i, int pid, int qType, int qVar, int amount, int x){
        id = i;
        packID = pid;

        questType = (HistoryQuestType)qType;
        questVar = qVar;
        reward = amount;
        extra = x;
    }

    /// <summary>
    /// True only while the reward item is still locked and the player's current pack is at or past
    /// hp in order. For example, a current orderID of 3 passes hp with orderID 2 but not hp with
    /// orderID 4. Callers pass the pack that holds this quest.
    /// </summary>
    public bool Available(HistoryPack hp) {
        if(!MarketController.instance.GetItemByID(reward).unlocked && HistoryManager.instance.currentPack.orderID >= hp.orderID) {
            return true;
        } else { 
            return false;
        }
    }
}
[System.Serializable]
public class HistoryPack{
    public int packID;
    public int orderID;
    public List<HistoryQuest> quests;
    public List<HistoryQuest> secretSkinQuests;

    /// <summary>
    /// Id of the next quest to play, one past the position given to SetProgress.
    /// </summary>
    public int current;
    /// <summary>
    /// Server time in seconds at which the lock ends; timer measures against it.
    /// </summary>
    public double finishTime;
    public int leftTime;
    public WorldType world;
    public bool completed;
    public bool notStarted;

    public HistoryPack(int id, int oid, int w) {
        packID = id;
        orderID = oid;
        world = (WorldType)w;

        quests = new List<HistoryQuest>();
        secretSkinQuests = new List<HistoryQuest>();
        notStarted = true;
    }

    /// <summary>
    /// Seconds left on the lock, recomputed on every read and cached in leftTime; zero or less
    /// means unlocked. For a finishTime of 1000 and a server time of 940 it returns 60. The int
    /// cast truncates the fraction.
    /// </summary>
    public int timer {
        get {
            leftTime = (int)(finishTime - OnlineManager.instance.lastServerTime);
            return leftTime;
        }
    }
    
    /// <summary>
    /// q is the last finished quest position; q at or beyond the quest count marks the pack
    /// completed. Any call clears notStarted. For q = 2, current becomes 3.
    /// </summary>
    public void SetProgress(int q, double t) {
        if(q >= quests.Count) {
            completed = true;
        }
        notStarted = false;

        current = q+1;
        finishTime = t;
    }

    /// <summary>
    /// Returns null when no quest id equals current, as happens past the last quest.
    /// </summary>
    public HistoryQuest GetNextQuest() {
        return quests.Find((HistoryQuest q) => { return q.id == current; });
    }
}
[System.Serializable]
public class HistoryButtonQuest{
    public HistoryQuest hQuest;
    public GameObject item;
    public Text priceTxt;
    public bool enabled;
    public Image medal;
    public Image questTypeIcon;

    public void Enable() {
        enabled = true;
        item.gameObject.SetActive(true);

        Update();
    }

    public void Update() {
        // Throws if questsInfo has no entry for the quest type, since Find then returns null.
        questTypeIcon.sprite = HistoryManager.instance.questsInfo.Find((QuestInfo qi) => { return qi.type == hQuest.questType; }).GetMedalIcon();
    }

    public void Disable() {
        enabled = false;
        item.gameObject.SetActive(false);
    }

    /// <summary>
    /// Differs from SetCompleted only in playing the "flick" animator state instead of "bright".
    /// </summary>
    public void SetCurrent() {
        questTypeIcon.gameObject.SetActive(true);
        medal.sprite = HistoryManager.instance.medalCompleted;
        medal.GetComponent<Animator>().Play("flick");
    }

    public void SetCompleted() {
        questTypeIcon.gameObject.SetActive(true);
        medal.sprite = HistoryManager.instance.medalCompleted;
        medal.GetComponent<Animator>().Play("bright");
    }

    public void SetNotCompleted() {
        questTypeIcon.gameObject.SetActive(false);
        medal.sprite = HistoryManager.instance.medalNotCompleted;
        medal.GetComponent<Animator>().Play("none");
    }
}

/// <summary>
/// Scene singleton. Most methods read state set by LoadData and LoadQuestData, so those must run
/// before quest UI or gameplay calls.
/// </summary>
public class HistoryManager : MonoBehaviour {
    public static HistoryManager instance;

    public List<QuestInfo> questsInfo;

    public List<HistoryPack> historyPacks;
    
    public List<HistoryButtonQuest> currentLevels;

    public HistoryPack currentPack;
    public HistoryButtonQuest currentQuest;

    public historyState hState;
    public bool playing;
    public bool tutorial;

    public Sprite medalCompleted;
    public Sprite medalNotCompleted;
    public Slider questProgressBar;

    /// <summary>
    /// Failures on the current quest; OnFailedQuest adds one and OnCompletedQuest resets it to
    /// zero.
    /// </summary>
    public int lastQuestTries;

    public Sprite secretSkinMedalSprite;

    public bool completed;

    public HistoryCurrentQuestBanner banner;

	void Awake () {
        instance = this;
        hState = historyState.NONE;
	}

    /// <summary>
    /// N holds quests and N2 holds packs. Packs are built first so each quest can be attached to
    /// its pack by packid, and quests whose packid matches no pack are dropped. Every field must
    /// parse as an integer, or int.Parse throws.
    /// </summary>
    public void LoadData(JSONNode N, JSONNode N2) {
        historyPacks = new List<HistoryPack>();
        int count = N2.Count;
        for (int i = 0; i < count; i++) {
            int pid = int.Parse(N2[i]["packid"]);
            int oid = int.Parse(N2[i]["orderid"]);
            int w = int.Parse(N2[i]["worldid"]);
            
            historyPacks.Add(new HistoryPack(pid, oid, w));
        }

        count = N.Count;
        for (int i = 0; i < count; i++) {
            int pid = int.Parse(N[i]["packid"]);
            int oid = int.Parse(N[i]["orderid"]);
            int qType = int.Parse(N[i]["questType"]);
            int qVar = int.Parse(N[i]["questVar"]);
            int qAmount = int.Parse(N[i]["reward"]);
            int extra = int.Parse(N[i]["extra"]);

            HistoryPack pack = historyPacks.Find((HistoryPack hp) => { return hp.packID == pid; });

            if (pack != null) {
                // Secret-skin quests go to their own list, so they never take a button slot.
                if(qType == (int)HistoryQuestType.SECRET_SKIN) {
                    pack.secretSkinQuests.Add(new HistoryQuest(oid, pid, qType, qVar, qAmount, extra));
                } else {
                    pack.quests.Add(new HistoryQuest(oid, pid, qType, qVar, qAmount, extra));
                }
            }
        }
    }

    /// <summary>
    /// True if any pack has a secret-skin quest granting skinID that passes Available for that
    /// pack.
    /// </summary>
    public bool IsSkinAvailable(int skinID) {
        foreach (HistoryPack item in historyPacks) {
            foreach (HistoryQuest hq in item.secretSkinQuests) {
                if (hq.extra == skinID && hq.Available(item)) {
                    return true;
                }
            }
        }
        return false;
    }

    public void OnLockedBannerHidden() {
        OnlineManager.instance.UnlockHistoryQuest();
    }

    /// <summary>
    /// Disables every slot, then fills one slot per regular quest in order, so currentLevels needs
    /// at least as many slots as the pack has quests. Medals change only in LEVEL_AVAILABLE, and
    /// the loop covers all slots, disabled ones included. For example, with quest ids 1 to 3 and
    /// current 2, slot 1 shows completed, slot 2 shows current and slot 3 shows not completed.
    /// </summary>
    public void UpdateHistoryBanners() {
        foreach (HistoryButtonQuest item in currentLevels) {
            item.Disable();
        }
        
        int i = 0;
        foreach (HistoryQuest hq in currentPack.quests) {
            currentLevels[i].hQuest = hq;
            currentLevels[i].Enable();
            i++;
        }

        if (hState == historyState.LEVEL_AVAILABLE) {
            bool found = false;
            HistoryQuest lastQ = currentPack.GetNextQuest();

            foreach (HistoryButtonQuest hbq in currentLevels) {
                if (hbq.hQuest == lastQ) {
                   currentQuest = hbq;
                    hbq.SetCurrent();
                    found = true;
                } else if(found) {
                    hbq.SetNotCompleted();
                } else {
                    hbq.SetCompleted();
                }
            }
        }
    }

    /// <summary>
    /// Applies saved progress rows (p pack id, q position, t finish time). A pack id missing from
    /// historyPacks makes Find return null and throws. tutorial turns on when there are no rows or
    /// a row shows pack 0 at position 0.
    /// </summary>
    public void LoadQuestData() {
        JSONNode N = OnlineManager.instance.yourPlayer._questData;

		tutorial = false;

        int count = N.Count;
		if (count == 0) instance.tutorial = true;
		for (int i = 0; i < count; i++) {
			int pid = int.Parse (N [i] ["p"]);
			int qpos = int.Parse (N [i] ["q"]);
			// t is parsed as an int and widened to double, so a value that isn't an int-sized
			// whole number throws.
			double timer = int.Parse (N [i] ["t"]);

			historyPacks.Find((HistoryPack hp) => { return hp.packID == pid; }).SetProgress (qpos, timer);

			if (pid == 0 && qpos == 0)
				instance.tutorial = true;
		}

        

        // Starts from the last listed pack and keeps the not-completed pack with the lowest
        // orderID below it. If every earlier pack is completed, the last pack stays the choice.
        // With orders 1 (completed), 2 and 3 (last), it picks 2.
        HistoryPack current = historyPacks[historyPacks.Count-1];
        foreach (HistoryPack item in historyPacks) {
            if(item.orderID < current.orderID && !item.completed) {
                current = item;
            }
        }

        currentPack = current;
        
        // A pack with no progress calls EndHistoryQuest(true) and returns without touching the
        // buttons. A completed pack also returns before UpdateHistoryBanners.
        if(currentPack.notStarted) {
            OnlineManager.instance.EndHistoryQuest(true);
            hState = historyState.NONE;
            return;
        } else if(currentPack.completed) {
            hState = historyState.COMPLETED;
            return;
        } else if(currentPack.timer <= 0) {
            hState = historyState.LEVEL_AVAILABLE;
        } else {
            hState = historyState.LOCKED;
        }

        UpdateHistoryBanners();
    }

    public bool IsAvailableToPlay() {
        if(hState == historyState.LEVEL_AVAILABLE) {

            return true;
        } else {
            return false;
        }
    }
    public bool IsAvailableToUnlock() {
        if (hState == historyState.LOCKED) {

            return true;
        } else {
            return false;
        }
    }

    public bool WorldAvailable() {
        // True when the equipped skin's world equals the current pack's world.
        if(currentPack.world == MarketController.instance.GetItemByID(MarketController.instance.currentSkinID).worldType) {
                return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Resets the counter before the refresh. playing must be true so that OnUpdatedQuestData can
    /// report completion.
    /// </summary>
    public void StartPlayingQuest() {
        PauseController.instance.ShowPause(true);

        playing = true;
        currentQuest.hQuest.currentAmount = 0;
        OnUpdateQuestDescription();
        OnUpdatedQuestData();
    }



    /// <summary>
    /// Returns the first secret-skin quest, in pack order, from a pack whose world matches the
    /// equipped skin's world and that passes Available, or null if none does.
    /// </summary>
    public HistoryQuest GetAvailableSkinForCurrentWorld() {
        foreach (HistoryPack item in historyPacks) {
            foreach (HistoryQuest hq in item.secretSkinQuests) {
                if (item.world == MarketController.instance.GetItemByID(MarketController.instance.currentSkinID).worldType && hq.Available(item)) {
                    return hq;
                }
            }
        }
        return null;
    }
    public void OnHistoryQuestFailed() {
        playing = false;
        FinishWindow.instance.OnHistoryFinished(false);
    }

    #region Ingame updates
    /// <summary>
    /// Each in-game hook ignores events outside the Playing state or History mode. It counts only
    /// events that match the current quest type, but refreshes the display for any event.
    /// </summary>
    public void OnJumpToNewPlatform() {
        if (GameController.instance.gState != GameController.GameState.Playing) {
            return;
        }

        if (VariablesGenerales.gameType == GameType.History) {
            if (currentQuest.hQuest.questType == HistoryQuestType.JUMP_TRUNKS) {
                currentQuest.hQuest.currentAmount++;
            }
            OnUpdatedQuestData();
        }
    }
    public void OnUpdateDistance() {
        if (GameController.instance.gState != GameController.GameState.Playing) {
            return;
        }
        if (VariablesGenerales.gameType == GameType.History) {
            if (currentQuest.hQuest.questType == HistoryQuestType.DISTANCE || currentQuest.hQuest.questType == HistoryQuestType.SECRET_SKIN) {
                // Distance and secret-skin quests copy the player's best forward distance instead
                // of counting events.
                currentQuest.hQuest.currentAmount = PlayersManager.instance.player.maxForwardDistance;
            }
            OnUpdatedQuestData();
        }
    }
    public void OnNewCreeperDefeated() {
        if (GameController.instance.gState != GameController.GameState.Playing) {
            return;
        }
        if (VariablesGenerales.gameType == GameType.History) {
            if (currentQuest.hQuest.questType == HistoryQuestType.CREEPER) {
                currentQuest.hQuest.currentAmount++;
            }
            OnUpdatedQuestData();
        }
    }
    public void OnNewObstacleDestroyed() {
        if (GameController.instance.gState != GameController.GameState.Playing) {
            return;
        }
        if (VariablesGenerales.gameType == GameType.History) {
            if (currentQuest.hQuest.questType == HistoryQuestType.DESTROY) {
                currentQuest.hQuest.currentAmount++;
            }
            OnUpdatedQuestData();
        }
    }

    public void OnNewItemTaken() {
        if (GameController.instance.gState != GameController.GameState.Playing) {
            return;
        }
        if (VariablesGenerales.gameType == GameType.History) {
            if (currentQuest.hQuest.questType == HistoryQuestType.PICK_UP) {
                currentQuest.hQuest.currentAmount++;
            }
            OnUpdatedQuestData();
        }
    }

    /// <summary>
    /// Sets playing so that the refresh reports completion once the amount equals the target.
    /// </summary>
    public void ForceComplete() {
        playing = true;
        currentQuest.hQuest.currentAmount = currentQuest.hQuest.questVar;
        OnUpdatedQuestData();
    }
    #endregion

    public void OnUpdatedQuestData() {
        // Shows amount/target; for example, 3 of 12 reads "3/12" and tweens the bar to 0.25.
        banner.infoLabel.text = currentQuest.hQuest.currentAmount.ToString() + "/" + (currentQuest.hQuest.questVar.ToString()) + "   ";
        // Kills any running tween first so that quick updates don't stack.
        questProgressBar.DOKill();
        questProgressBar.DOValue((float)currentQuest.hQuest.currentAmount / (float)currentQuest.hQuest.questVar, 0.25f);
        if (currentQuest.hQuest.currentAmount >= currentQuest.hQuest.questVar && playing) {
            // Clearing playing before EndHistoryQuest means later events past the target don't
            // send it again.
            playing = false;
            OnlineManager.instance.EndHistoryQuest();
        }
    }

    public void OnUpdateQuestDescription() {
        // Pick-up and jump quests have a * in their translated text, which is replaced by the
        // current world's translated pick-up or platform name. Other types use the translation as
        // it is.
        if (currentQuest.hQuest.questType != HistoryQuestType.PICK_UP && currentQuest.hQuest.questType != HistoryQuestType.JUMP_TRUNKS) {
            banner.description.text = LocalizationManager.GetTranslation(questsInfo.Find((QuestInfo qi) => { return qi.type == currentQuest.hQuest.questType; }).descriptionKey);
        } else {
            string des = LocalizationManager.GetTranslation(questsInfo.Find((QuestInfo qi) => { return qi.type == currentQuest.hQuest.questType; }).descriptionKey);
            string p = string.Empty;
            if (currentQuest.hQuest.questType == HistoryQuestType.PICK_UP) {
                p = LocalizationManager.GetTranslation(TerrainGenerator.instance.worlds.Find((WorldData w) => { return w.world == currentPack.world; }).pickUpName);
            } else {
                p = LocalizationManager.GetTranslation(TerrainGenerator.instance.worlds.Find((WorldData w) => { return w.world == currentPack.world; }).platformName);
            }


            des = des.Replace("*", p);
            banner.description.text = des;
        }

    }

    /// <summary>
    /// Records the failed try and notifies the online manager.
    /// </summary>
    public void OnFailedQuest() {
        completed = false;
        lastQuestTries++;
        OnlineManager.instance.FailedHistoryQuest();
    }

    public void OnCompletedQuest() {
        completed = true;
        lastQuestTries = 0;
    }

    /// <summary>
    /// With finishTime at zero, each pack's timer is zero or negative for any non-negative server
    /// time, so every lock reads as expired.
    /// </summary>
    public void OnRemoveTimes() {
        foreach (HistoryPack item in historyPacks) {
            item.finishTime = 0;
        }
    }
}

[System.Serializable]
public class QuestInfo {
    public HistoryQuestType type;
    public string descriptionKey;
    public Sprite medalIcon;
    public Sprite questIcon;
    

    public Sprite GetMedalIcon() {
        if (type != HistoryQuestType.PICK_UP) {
            return medalIcon;
        } else {
            return TerrainGenerator.instance.currentWorld.medalSprite;
        }
    }
}
