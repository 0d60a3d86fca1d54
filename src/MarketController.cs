/*
 * Keeps the skin shop's catalogue of MarketItemInfo entries, loaded from a Resources asset and
 * then overwritten by server data, and turns purchases, machine rewards and edited-skin uploads
 * into unlocked, selected cards. UpdateSkinsData merges the server skin table with the player's
 * bought list, while SendSkinsToServer writes ownership back in the same colon-separated format
 * that MarketItemInfo.ToString produces. Selection flows through currentSelection: PrepareShop
 * sets it after the table builds its cards, ChangeSelection updates it, and OnHideWindow saves it.
 * The colour getters map each skin's type and level onto Inspector colours, and the edit-skin flow
 * goes ad video, then server save or editor.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GooglePlayGames;
using SimpleJSON;
using Random = UnityEngine.Random;

public class MarketController : WindowBase
{
    /// <summary>
    /// Set in Awake; other classes and this class's own callbacks reach the shop through it.
    /// </summary>
    public static MarketController instance;

    [Header("Fondos skin")] public Color cardBackgroundColorNormal;
    public Color cardBackgroundColorEspecial;
    public Color cardBackgroundColorEpic;
    public Color cardBackgroundColorEditable;
    public Color cardBackgroundColorHidden;

    [Header("Color carta comprada")] public Color cardColorEditable;
    public Color cardColorNormal;
    public Color cardColorEspecial;
    public Color cardColorEpic;
    public Color cardColorHidden;

    [Header("Borde nombre")] public Color outlineColorEditable;
    public Color outlineColorNormal;
    public Color outlineColorEspecial;
    public Color outlineColorEpic;
    public Color outlineColorHidden;

    [Header("Color carta no comprada")] public Color availableCardColorEditable;
    public Color availableCardColorNormal;
    public Color availableCardColorEspecial;
    public Color availableCardColorEpic;
    public Color availableCardColorHidden;
    public Color cardBackgroundColorNotBought;
    public Color notEnoughTrophiesColor;

    /// <summary>
    /// GetKeyByPower looks powers up here, so every SkinPowerType it is asked for needs an entry in
    /// this list.
    /// </summary>
    [Header("Powers")] public List<KeyByPower> powerKeys;


    public Texture editableDefault;

    public List<MarketItemInfo> items;
    public Transform skinShopButtonParent;

    /// <summary>
    /// Falls back to the server-saved ID until PrepareShop or a purchase assigns currentSelection.
    /// </summary>
    public int currentSkinID
    {
        get
        {
            if (currentSelection != null)
                return currentSelection.currentInfo.id;
            else
                return lastSelectedSkin_ServerID;
        }
    }

    /// <summary>
    /// Returns the key of the first KeyByPower whose powerType matches.
    /// </summary>
    public string GetKeyByPower(SkinPowerType type)
    {
        return powerKeys.Find(t => type == t.powerType).key;
    }

    public Shader greyScaleShader;
    public Shader diffuseShader;
    public Shader hiddenShader;
    /// <summary>
    /// Filled in Awake with the built-in unlit texture shader rather than assigned in the
    /// Inspector.
    /// </summary>
    [HideInInspector] public Shader colorShader;
    public GameObject notification;
    public LayerMask UILayer;

    public MarketItem currentSelection;
    public int lastSkin = 0;
    public int lastSelectedSkin_ServerID = 0; //Debe guardarse en el player en el servidor.
    public Color cardColorHiddenYet;

    /// <summary>
    /// Only checks whether the "items" key exists in PlayerPrefs, not what it holds.
    /// </summary>
    public bool haveData
    {
        get { return PlayerPrefs.HasKey("items"); }
    }

    public const string disabledButtonSpriteName = "cc_boton_skinprecio_gris";
    public const string enabledButtonSpriteName = "cc_boton_skinprecio";
    public const string pressedEnabledButtonSpriteName = "cc_boton_skinprecio_pulsado";
    public const string pressedDisabledButtonSpriteName = "cc_boton_skinprecio_gris_pulsado";

    public RewardVideoButton adsHelper;

    /// <summary>
    /// Loading the catalogue in Awake means items exists before any Start or window callback asks
    /// for it.
    /// </summary>
    private void Awake()
    {
        instance = this;
        colorShader = Shader.Find("Unlit/Texture");
        LoadSkinsFromResources();
    }

    private void Start()
    {
    }

    public override void OnShowWindow()
    {
        MarketTableController.instance.UpdateCurrentWorld();
        GoogleAnalyticsV4.instance.LogScreen("SkinSelector");
    }

    /// <summary>
    /// Stops the table's updates, then saves the selected skin ID through a coroutine started by
    /// name on OnlineManager, so the save keeps running after this window hides.
    /// </summary>
    public override void OnHideWindow()
    {
        MarketTableController.instance.update = false;
        
        OnlineManager.instance.StartCoroutine("TrySaveSelectedSkin",
            currentSelection.currentInfo.id.ToString());
    }

    // Back from the skin editor: the edited skin's card turns to colour and shows an owned skin's buttons.
    public void ShowMarketFromEditor()
    {
        SkinEditor.instance.window.SetActive(false);
        SkinEditor.instance.curEditingSkin.shopItem.EnableItem();
        MarketTableController.instance.UpdateCenteredUI(SkinEditor.instance.curEditingSkin.shopItem);
    }

    /// <summary>
    /// Every catalogue entry starts locked; only UpdateSkinsData, a purchase or a machine reward
    /// sets unlocked again.
    /// </summary>
    public void LoadSkinsFromResources()
    {
        items = (Resources.Load("MarketContentHolder") as MarketContentHolder).items;
        foreach (var i in items)
        {
            i.unlocked = false;
        }
    }


    public void SendAllPlayerPrefsToServer()
    {
        string edited = PlayerPrefs.GetString("editedItems");
        int selected = PlayerPrefs.GetInt("seltype");
    }

    [ContextMenu("PrepareShop")]
    public void PrepareShop()
    {
        MarketTableController.instance.CreateItems();
        
        // During the tutorial skin 0 is always shown first, whatever skin the server last saved.
        if(HistoryManager.instance.tutorial)
            currentSelection = items.Find(i => i.id == 0).shopItem;
        else
            currentSelection = items.Find(i => i.id == lastSelectedSkin_ServerID).shopItem;
        currentSelection.Select(false);
    }

    /// <summary>
    /// GameController is notified before the card's Select runs; gotoplay is passed straight
    /// through to Select.
    /// </summary>
    public void ChangeSelection(MarketItem newSelection, bool gotoplay)
    {
        currentSelection = newSelection;
        GameController.instance.OnSkinChange();
        newSelection.Select(gotoplay);
    }

    /// <summary>
    /// Each of the four achievements advances by one step, and the success callbacks do nothing
    /// with the result.
    /// </summary>
    public void ReportSkinAchievement()
    {
        PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_1", 1, success => { });
        PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_2", 1, success => { });
        PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_3", 1, success => { });
        PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_4", 1, success => { });
    }

    /// <summary>
    /// Expects a JSON array of objects with "id", "user", "skin" and "data" fields, where data is a
    /// Base64-encoded image.
    /// </summary>
    public void OnGetEditedTextures(string editedTextures)
    {
        var N = JSON.Parse(editedTextures);
        for (int i = 0, d = N.Count; i < d; i++)
        {
            int id = int.Parse(N[i]["id"]);
            int userID = int.Parse(N[i]["user"]);
            int skinid = int.Parse(N[i]["skin"]);
            string data = N[i]["data"];

            byte[] myByte = System.Convert.FromBase64String(data);
            // LoadImage replaces the 1x1 placeholder size with the image's own size; clamp and
            // point filtering keep edge pixels from wrapping and every texel sharp.
            Texture2D texture = new Texture2D(1, 1, TextureFormat.RGB24, false);
            texture.LoadImage(myByte);
            texture.wrapMode = TextureWrapMode.Clamp;
            texture.filterMode = FilterMode.Point;

            GetItemByID(skinid).UpdateWithServerData(texture);

            // The Base64 data is cached under "slot" plus the skin ID, for example "slot12" for
            // skin 12.
            PlayerPrefs.SetString("slot" + skinid, data);
        }
    }

    /// <summary>
    /// Finds the catalogue entry whose iapString equals the store product ID; entries without an
    /// iapString never match.
    /// </summary>
    public void OnBoughtByIAP(string productID)
    {
        var mii = items.Find(item => !string.IsNullOrEmpty(item.iapString) && item.iapString.Equals(productID));
        // Unlock, selection and effects happen only the first time; a repeated callback for an
        // owned skin only recentres the card.
        if (!mii.unlocked)
        {
            mii.unlocked = true;
            instance.ReportSkinAchievement();
            mii.shopItem.EnableItem();

            mii.OnSkinUnlocked();

            currentSelection = mii.shopItem;

            // When a run has just finished, the finish window takes the player to the skins page
            // instead of the selection being changed directly.
            if (GameController.instance._gameState == GameController.GameState.Finished)
            {
                FinishWindow.instance.GoToSkinsPageFromFinishWindow();
            }
            else
            {
                instance.ChangeSelection(mii.shopItem, false);
            }

            // The purchase effect takes the card's x position and keeps the pooled object's own y
            // and z.
            var flk = PoolManager.Spawn("skinBoughtFlakes");
            AudioManager.instance.PlayClip("hud", "buy");
            flk.trans.position = new Vector3(mii.shopItem.transform.position.x, flk.trans.position.y,
                flk.trans.position.z);
        }
        MarketTableController.instance.UpdateCenteredUI(mii.shopItem);
    }

    /// <summary>
    /// Unlike OnBoughtByIAP, this unlocks and selects with no ownership check, and also reports the
    /// purchase to analytics.
    /// </summary>
    public void OnBoughtSkin(MarketItemInfo mii)
    {

        mii.unlocked = true;
        instance.ReportSkinAchievement();
        mii.shopItem.EnableItem();

        mii.OnSkinUnlocked();

        currentSelection = mii.shopItem;

        instance.ChangeSelection(mii.shopItem, false);

        var flk = PoolManager.Spawn("skinBoughtFlakes");
        AudioManager.instance.PlayClip("hud", "buy");
        flk.trans.position = new Vector3(mii.shopItem.transform.position.x, flk.trans.position.y,
            flk.trans.position.z);

        MarketTableController.instance.UpdateCenteredUI(mii.shopItem);
        
        GAController.instance.OnPurchaseSkin(mii);
    }
    
    /// <summary>
    /// A machine reward unlocks a skin only if it is locked, and it does not change the selection
    /// or play the purchase effect.
    /// </summary>
    public void OnGetSkinByMachine(int id)
    {
        MarketItemInfo mii = GetItemByID(id);
        if (!mii.unlocked)
        {
            mii.OnSkinUnlocked();

            instance.ReportSkinAchievement();
            mii.shopItem.EnableItem();
        }
    }

    /// <summary>
    /// Returns null when no catalogue entry has the ID.
    /// </summary>
    public MarketItemInfo GetItemByID(int ID)
    {
        return items.Find(item => item.id == ID);
    }

    /// <summary>
    /// Reads OnlineManager's last skins table and last bought-skins string, so both must be loaded
    /// before this runs.
    /// </summary>
    public void UpdateSkinsData()
    {
        var N = JSON.Parse(OnlineManager.instance.lastSkinsTable);
        for (int i = 0, d = N.Count; i < d; i++)
        {
            string name = N[i]["nombre"];
            int id = int.Parse(N[i]["skinid"]);
            int price = int.Parse(N[i]["precio"]);
            int skinType = int.Parse(N[i]["skintype"]);
            int dist = int.Parse(N[i]["metros"]);
            string productID = N[i]["productID"];
            WorldType worldType = (WorldType)int.Parse(N[i]["map"]);
            int neededTrophies = int.Parse(N[i]["unlockladder"]);


            // Server rows with no matching local skin are skipped; the local catalogue decides
            // which skins exist.
            if (instance.GetItemByID(id) != null)
            {
                instance.GetItemByID(id).UpdateWithServerData(name, price, neededTrophies, skinType, productID,
                    worldType, dist);
            }
        }
        // Bought entries are separated by ':' and their fields by ','; for example
        // "12,0:40,1,1,1.5,5,X,2" is normal skin 12 plus edited skin 40 with height 1.5, power 5,
        // name X and mesh type 2.
        string[] skinsStrings = OnlineManager.instance.lastPlayerBoughtSkins.Split(':');

        // Locks everything first, so only skins in the bought string end up unlocked.
        foreach (var item in items)
        {
            item.unlocked = false;
        }

        for (int i = 0; i < skinsStrings.Length; i++)
        {
            string[] data = skinsStrings[i].Split(',');
            int newID = int.Parse(data[0]);
            int skinType = int.Parse(data[1]);

            MarketItemInfo mInfo = GetItemByID(newID);
            if (mInfo != null)
            {
                mInfo.unlocked = true;
                // Only edited entries (field 1 equal to 1) carry height, power, name and mesh
                // fields; field 2 is not read.
                if (skinType == 1)
                {
                    float height = float.Parse(data[3], CultureInfo.InvariantCulture);
                    int power = int.Parse(data[4]);
                    int meshType = 0;
                    // Entries with fewer than seven fields carry no mesh type and use older power
                    // codes: 0 becomes 9 (Invisible), 1 becomes 5 (Disparo), 2 becomes 1 (Volar)
                    // and 3 becomes 6 (Romper).
                    if(data.Length < 7)
                    {
                        meshType = 0;
                        // The checks run in sequence on the updated value; a code of 2 becomes 1
                        // only after the check for 1, so it is never turned into 5.
                        if(power == 0)
                            power = 9;
                        if(power == 1)
                            power = 5;
                        if(power == 2)
                            power = 1;
                        if(power == 3)
                            power = 6;

                    }else{
                        meshType = int.Parse(data[6]);
                    }

                    // Seven-field entries holding 0, 2 or 3 are translated with the same table; an
                    // old-format 2 was already turned into 1 above and skips this block.
                    if(power == 0 || power == 2 || power == 3) //CAMBIA LOS IDS
                    {
                        if(power == 0)
                            power = 9;
                        if(power == 1)
                            power = 5;
                        if(power == 2)
                            power = 1;
                        if(power == 3)
                            power = 6;
                    }

                    string name = data[5].ToString();

                    mInfo.name = name;
                    mInfo.meshType = meshType;
                    mInfo.height = height;
                    mInfo.powerType = (SkinPowerType) power;
                }
            }
        }
    }

    /// <summary>
    /// Counts normal, non-secret skins still locked; edited and secret skins never block this
    /// result.
    /// </summary>
    public bool HasAllSkinsBought()
    {
        int rest = items.FindAll(i => i.type == skinType.normal && i.skinLevel != SkinLevel.Secret && !i.unlocked).Count;
        if (rest == 0) return true;
        return false;
    }

    /// <summary>
    /// Counts the same group of skins as HasAllSkinsBought, but the unlocked ones.
    /// </summary>
    public int GetSkinCount()
    {
        return items.FindAll(i => i.type == skinType.normal && i.skinLevel != SkinLevel.Secret && i.unlocked).Count;
    }

    public bool HasSkinTypeInCurrentHistoryWorld(SkinLevel type)
    {
        // Matches only unlocked normal skins of the given level that belong to the current history
        // pack's world.
        return items.Exists(i => i.type == skinType.normal && i.skinLevel == type && i.unlocked &&
                                 i.worldType == HistoryManager.instance.currentPack.world);
    }

    /// <summary>
    /// Returns true when no unlocked skin of any type belongs to the current history pack's world.
    /// </summary>
    public bool NeedSkinToUnlockNextWorld()
    {
        bool has = items.Exists(mii => mii.unlocked && mii.worldType == HistoryManager.instance.currentPack.world);
        if (has)
            return false;
        else
            return true;
    }

    /// <summary>
    /// Picks uniformly among locked normal, non-secret skins; Random.Range with int bounds excludes
    /// the upper bound, so every index from 0 to Count-1 can be chosen.
    /// </summary>
    public MarketItemInfo GetRandomSkin()
    {
        List<MarketItemInfo> items = this.items.FindAll(i => i.type == skinType.normal && i.skinLevel != SkinLevel.Secret && !i.unlocked).ToList();
        return items[Random.Range(0, items.Count)];
    }

    /// <summary>
    /// Same pick as GetRandomSkin, limited to skins of the given world.
    /// </summary>
    public MarketItemInfo GetSkinForWorld(WorldType world)
    {
        List<MarketItemInfo> items = this.items.FindAll(i => i.type == skinType.normal && i.skinLevel != SkinLevel.Secret && !i.unlocked && i.worldType == world).ToList();
        return items[Random.Range(0, items.Count)];
    }

    /// <summary>
    /// Same pick, limited to the given level and to the current history pack's world.
    /// </summary>
    public MarketItemInfo GetRandomSkinByTypeForCurrentHistoryWorld(SkinLevel type)
    {
        List<MarketItemInfo> items = this.items.FindAll(i => i.type == skinType.normal && i.skinLevel == type &&
                                                              !i.unlocked && i.worldType ==
                                                              HistoryManager.instance.currentPack.world).ToList();
        return items[Random.Range(0, items.Count)];
    }

    [ContextMenu("CreateSkinsJson")]
    public void SendSkinsToServer()
    {
        string skinsSTR = string.Empty;
        foreach (var i in items)
        {
            if (i.unlocked)
                skinsSTR += i.ToString() + ":";
        }

        skinsSTR = skinsSTR.Remove(skinsSTR.Length - 1); //Removes last ":"

        OnlineManager.instance.SaveSkins(skinsSTR);
    }

    /// <summary>
    /// Skips renderers on particle-system objects so effects keep their own materials; for UI use,
    /// the objects move to layer 5, Unity's built-in UI layer.
    /// </summary>
    public void SetMaterialToCharacter(GameObject skin, Material mat, bool UI = true)
    {
        Renderer[] renderers = skin.GetComponentsInChildren<Renderer>();

        foreach (var r in renderers)
        {
            if (!r.gameObject.GetComponent<ParticleSystem>())
            {
                if (UI)
                    r.gameObject.layer = 5;
                r.material = mat;
            }
        }
    }

    /// <summary>
    /// The old model is detached before its delayed Destroy, so the parent's childCount drops at
    /// once and the new model becomes child 0.
    /// </summary>
    public void CreateCharacterAtParent(Transform parent, int id, bool forUI)
    {
        if (parent != null)
        {
            if (parent.childCount > 0)
            {
                GameObject rm = parent.GetChild(0).gameObject;
                rm.transform.parent = null;
                rm.gameObject.SetActive(false);
                Destroy(rm, 0.1f);
            }
        }

        MarketItemInfo mii = instance.items.Find(i => i.id == id);

        GameObject g;

        // Normal skins use their own prefab; edited skins use the SkinEditor prefab whose id
        // equals the skin's meshType.
        if (mii.type == skinType.normal)
            g = Instantiate(mii.characterPrefab) as GameObject;
        else
        {
            g = Instantiate(SkinEditor.instance.editableSkinsData
                .Find(esd => esd.id == mii.meshType).skinPrefab) as GameObject;
        }

        // Assigning transform.parent keeps the world scale, so the prefab's local scale is saved
        // first and put back after parenting.
        var initpos = g.transform.localScale;
        g.transform.parent = parent;
        g.transform.localPosition = Vector3.zero;
        g.transform.localScale = initpos;
        g.transform.localRotation = Quaternion.identity;

        // UI previews get the unlock material on the UI layer; in-game models get the diffuse
        // material on their own layers.
        if (forUI)
            SetMaterialToCharacter(g, mii.unlockMaterial);
        else
            SetMaterialToCharacter(g, mii.diffuseMaterial, false);
    }

    /// <summary>
    /// Like SetMaterialToCharacter, this leaves particle-system renderers untouched.
    /// </summary>
    public void EnableShadows(GameObject skin, bool t)
    {
        Renderer[] renderers = skin.GetComponentsInChildren<Renderer>();

        foreach (var r in renderers)
        {
            if (!r.gameObject.GetComponent<ParticleSystem>())
            {
                r.shadowCastingMode = t ? UnityEngine.Rendering.ShadowCastingMode.On : UnityEngine.Rendering.ShadowCastingMode.Off;
            }
        }
    }

    /// <summary>
    /// An edited skin always gets the editable colour whatever its level; the last branch is only
    /// reached for a level outside the four defined values.
    /// </summary>
    public Color GetBackgroundColorBySkinType(MarketItemInfo mii)
    {
        if (mii.type == skinType.edited)
            return cardBackgroundColorEditable;
        else if (mii.skinLevel == SkinLevel.Secret)
            return cardBackgroundColorHidden;
        else if (mii.skinLevel == SkinLevel.Normal)
            return cardBackgroundColorNormal;
        else if (mii.skinLevel == SkinLevel.Special)
            return cardBackgroundColorEspecial;
        else if (mii.skinLevel == SkinLevel.Epic)
            return cardBackgroundColorEpic;
        else
            return cardBackgroundColorNotBought;
    }

    /// <summary>
    /// Same precedence as the background colour: edited first, then level, with white for any
    /// undefined level.
    /// </summary>
    public Color GetCardColorBySkinType(MarketItemInfo mii)
    {
        if (mii.type == skinType.edited)
            return cardColorEditable;
        else if (mii.skinLevel == SkinLevel.Secret)
            return cardColorHidden;
        else if (mii.skinLevel == SkinLevel.Normal)
            return cardColorNormal;
        else if (mii.skinLevel == SkinLevel.Special)
            return cardColorEspecial;
        else if (mii.skinLevel == SkinLevel.Epic)
            return cardColorEpic;
        else
            return Color.white;
    }

    /// <summary>
    /// Chooses the name outline colour by the same precedence.
    /// </summary>
    public Color GetOutlineColorBySkinType(MarketItemInfo mii)
    {
        if (mii.type == skinType.edited)
            return outlineColorEditable;
        else if (mii.skinLevel == SkinLevel.Secret)
            return outlineColorHidden;
        else if (mii.skinLevel == SkinLevel.Normal)
            return outlineColorNormal;
        else if (mii.skinLevel == SkinLevel.Special)
            return outlineColorEspecial;
        else if (mii.skinLevel == SkinLevel.Epic)
            return outlineColorEpic;
        else
            return Color.white;
    }

    /// <summary>
    /// Colour for a card that is not yet bought, chosen by the same precedence.
    /// </summary>
    public Color GetCardNotBoughtColorBySkinType(MarketItemInfo mii)
    {
        if (mii.type == skinType.edited)
            return availableCardColorEditable;
        else if (mii.skinLevel == SkinLevel.Secret)
            return availableCardColorHidden;
        else if (mii.skinLevel == SkinLevel.Normal)
            return availableCardColorNormal;
        else if (mii.skinLevel == SkinLevel.Special)
            return availableCardColorEspecial;
        else if (mii.skinLevel == SkinLevel.Epic)
            return availableCardColorEpic;
        else
            return Color.white;
    }

    /// <summary>
    /// After the ad finishes, a skin that was never unlocked is first saved to the server; an
    /// unlocked one opens the editor at once.
    /// </summary>
    public void OnVideoForEditionFinished()
    {
        WaitingServerPanel.instance.Hide();

        GAController.instance.OnAdFinished(false, "editSkin", VideoType.EDITSKIN);

        if (!SkinEditor.instance.curEditingSkin.unlocked)
        {
            ActivateEditionFirstTime();
        }
        else
        {
            ActivateEdition();
        }
    }

    /// <summary>
    /// The waitingNewSkin flag tells SkinEditor that a server save of this skin is pending; the
    /// editor is not opened here.
    /// </summary>
    public void ActivateEditionFirstTime()
    {
        SkinEditor.instance.waitingNewSkin = true;
        OnlineManager.instance.SaveEditedSkin(SkinEditor.instance.curEditingSkin.ToString());
    }

    /// <summary>
    /// Loads the skin's texture data before showing the editor, so the editor opens with the
    /// current texture.
    /// </summary>
    public void ActivateEdition()
    {
        SkinEditor.instance.waitingNewSkin = false;
        SkinEditor.instance.LoadTextureData(SkinEditor.instance.curEditingSkin);
        SkinEditor.instance.ShowSkinEditor();
    }

    /// <summary>
    /// Starts the ad only; the item argument is not used, and editing continues in
    /// OnVideoForEditionFinished or OnVideoForEditionCancelled.
    /// </summary>
    public void OnClickEditSkin(MarketItemInfo item)
    {
        AdsManager.instance.ShowVideo(adsHelper.videoType);
    }

    /// <summary>
    /// A cancelled ad only hides the waiting panel and leaves the skin unchanged.
    /// </summary>
    public void OnVideoForEditionCancelled()
    {
        WaitingServerPanel.instance.Hide();
    }

    /// <summary>
    /// These numeric values are what UpdateSkinsData casts the server's "skintype" field into.
    /// </summary>
    public enum SkinLevel
    {
        Normal = 0,
        Special = 1,
        Epic = 2,
        Secret = 3
    }

    /// <summary>
    /// UpdateSkinsData casts the stored power codes into this enum after translating old codes.
    /// </summary>
    public enum SkinPowerType
    {
        Nada = 0,
        Volar = 1,
        Teletransporte = 2,
        Saltar = 4,
        Disparo = 5,
        Romper = 6,
        Diamantes = 8,
        Invisible = 9,
        Placaje = 11,
        Explosion = 12,
        Liberacion = 13,
    }

    /// <summary>
    /// Normal skins come from catalogue prefabs; edited skins use SkinEditor meshes and their own
    /// serialized fields.
    /// </summary>
    public enum skinType
    {
        normal,
        edited
    }
}

[System.Serializable]
public class MarketItemInfo
{
    public WorldType worldType;
    public WeatherController.weatherTypes lightType;
    public MarketController.skinType type;

    public string name;
    public int id;
    public int orderID;
    public string iapString;

    public MarketController.SkinPowerType powerType;
    public MarketController.SkinLevel skinLevel;
    public float chargeTime;

    public MarketItemInfo(WorldType wType)
    {
        worldType = wType;
        name = "Nuevo";
    }

    /// <summary>
    /// Normal skins use the chargeTime field; edited skins use fixed values by power, for example
    /// Disparo gives 7, Invisible and Volar give 10, Romper gives 9 and any other power gives 6.
    /// </summary>
    public float chargeTimeValue
    {
        get
        {
            if(type == MarketController.skinType.normal)
                return this.chargeTime;
            else
            {
                if(powerType == MarketController.SkinPowerType.Disparo)
                    return 7;
                if(powerType == MarketController.SkinPowerType.Invisible)
                    return 10;
                if(powerType == MarketController.SkinPowerType.Romper)
                    return 9;
                if(powerType == MarketController.SkinPowerType.Volar)
                    return 10;
                else
                    return 6;
            }
        }
    }


    public float powerDuration;
    /// <summary>
    /// Normal skins use the powerDuration field; edited skins get 2 for Invisible, 6 for Romper,
    /// 2.5 for Volar and 5 for every other power.
    /// </summary>
    public float powerDurationValue
    {
        get
        {
            if(type == MarketController.skinType.normal)
                return this.powerDuration;
            else
            {
                if(powerType == MarketController.SkinPowerType.Invisible)
                    return 2;
                if(powerType == MarketController.SkinPowerType.Romper)
                    return 6;
                if(powerType == MarketController.SkinPowerType.Volar)
                    return 2.5f;
                else
                    return 5;
            }
        }
    }

    public int walkMinDistance;

    public int walkExtraDistance
    {
        get { return 5; }
    }

    public int powerAmount;

    [HideInInspector] public MarketItem shopItem;

    public int cost;
    public bool unlocked;

    public int metersChallengue = 180;

    [SerializeField] public Vector3 uiHeight;

    public float height = 1;

    /// <summary>
    /// Copies one server row over the catalogue values; the skin level arrives as an int and is
    /// cast to SkinLevel.
    /// </summary>
    public void UpdateWithServerData(string n, int price, int trophies, int skinLvl, string productID,
        WorldType w, int m)
    {
        this.name = n;
        this.cost = price;
        this.neededTrophies = trophies;
        this.iapString = productID;
        this.worldType = w;
        this.metersChallengue = m;
        this.skinLevel = (MarketController.SkinLevel) skinLvl;
    }

    /// <summary>
    /// Sets the new-skin flag and icon, then asks MenuManager to re-check whether the new-skin
    /// alert should show.
    /// </summary>
    public void OnSkinUnlocked()
    {
        unlocked = true;
        newSkin = true;
        shopItem.newSkinIcon.gameObject.SetActive(true);
        MenuManager.instance.CheckShouldAlertNewSkin();
    }

    /// <summary>
    /// Clears the new-skin flag and icon again and refreshes the same alert.
    /// </summary>
    public void OnSkinSelected()
    {
        newSkin = false;
        shopItem.newSkinIcon.gameObject.SetActive(false);
        MenuManager.instance.CheckShouldAlertNewSkin();
    }

    public void UpdateWithServerData(Texture tex)
    {
        this.texture = tex;
    }

    /// <summary>
    /// Keeps the current texture when there is no unlock material.
    /// </summary>
    public void GetTextureFromMaterial()
    {
        if (this.unlockMaterial != null)
        {
            this.texture = this.unlockMaterial.mainTexture;
        }
    }

    public JSONNode SaveToJSON()
    {
        if (type == MarketController.skinType.normal)
        {
            JSONNode A = new JSONClass();
            A["nombre"] = name;
            A["id"] = id.ToString();
            A["precio"] = cost.ToString();
            A["metros"] = metersChallengue.ToString();
            return A;
        }
        else
        {
            JSONNode A = new JSONClass();
            A["nombre"] = name;
            A["id"] = id.ToString();
            A["precio"] = cost.ToString();
            A["metros"] = metersChallengue.ToString();
            return A;
        }
    }

    public Material unlockMaterial;
    public Material diffuseMaterial;
    public GameObject characterPrefab;

    public Texture texture;

    public bool moreMeshes;
    public int meshType;

    /// <summary>
    /// Declared without override, so it is used only when called on a MarketItemInfo reference, as
    /// SendSkinsToServer does; edited skins give seven comma-separated fields, which
    /// UpdateSkinsData reads back by position.
    /// </summary>
    public string ToString()
    {
        if (type == MarketController.skinType.normal)
        {
            return id.ToString() + ",0";
        }
        else
        {
            return id.ToString() + ",1,1," + height.ToString(CultureInfo.InvariantCulture) + "," + ((int) powerType) + "," + name + "," +
                   meshType.ToString();
        }
    }

    public int neededTrophies;

    public bool open;
    public bool newSkin;
}

[System.Serializable]
public class KeyByPower
{
    public MarketController.SkinPowerType powerType;
    public string key;
    public Sprite normalSprite;
    public Sprite greySprite;
}
