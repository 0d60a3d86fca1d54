/*
 * Runs the shop screen. It builds one card per skin into horizontal snap scrolls, one per world,
 * and one world tab per TableBySkinType into a world scroll. It keeps the labels and buttons in
 * step with whichever world and skin are centred. CreateItems must run first. After that, Update
 * polls both scrolls every frame, and a page change calls ChangeSelectedWorld or
 * ConfigureCenteredSkin, which shrink the previous card, enlarge the new one and refresh the name,
 * power and buttons. lastCentered and lastSkinCentered hold the pages already handled, so each
 * change is processed once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MarketTableController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; other scripts reach the table through it.
    /// </summary>
    public static MarketTableController instance;
    public List<MarketItem> items;
    [SerializeField]
    public List<TableBySkinType> skinTables;
    public GameObject itemPrefab;
    public GameObject worldPrefab;
    public TableBySkinType currentTable;
    public WorldItem currentSection;
    public bool update = false;
    public bool canChangeSection = true;
    public WorldItem clickedSection = null;
    public bool centeringClickedSection = false;
    public float timerChangeSection = 0f;
    public UnityEngine.UI.Extensions.HorizontalScrollSnap worldsScroll;
    /// <summary>
    /// World page already handled by Update; world pages are looked up by the integer value of
    /// worldType.
    /// </summary>
    public int lastCentered;
    /// <summary>
    /// Index of the centred card in the current world's scroll; -1 means no card has been centred
    /// yet, which ResetSkinScaleInShop checks.
    /// </summary>
    public int lastSkinCentered = -1;
    /// <summary>
    /// Cleared while a programmatic jump of the world scroll is under way, so the pages it passes
    /// do not trigger a world change.
    /// </summary>
    public bool canCenterOnScroll = true;
    public Text curSkinName;
    public Text curSkinPower;
    public GameObject playButton;
    public GameObject buyButton;
    public GameObject secretSkinUI;
    public GameObject editButton;
    public GameObject playEditableButton;
    public GameObject unlockEditableSkinButton;
    public Text priceTxt;
    private void Awake()
    {
        instance = this;
        items = new List<MarketItem>();
    }
    // Update is called once per frame
    void Update()
    {
        // A world change takes precedence, and the skin scroll is checked only on frames without
        // one.
        if (worldsScroll.CurrentPage != lastCentered && canCenterOnScroll)
        {
            var worldItem = skinTables.Find(w => (int)w.worldType == worldsScroll.CurrentPage).worldItem;
            ChangeSelectedWorld(worldItem, false, true);
        }
        else
        {
            if (currentTable.scroll != null && currentTable.scroll.CurrentPage != lastSkinCentered)
            {
                // The child index equals the page index because each card is a child of mTable in
                // scroll order.
                var skinItem = currentTable.mTable.transform.GetChild(currentTable.scroll.CurrentPage).GetComponent<MarketItem>();
                AudioManager.instance.PlayClip("hud", "tap");
                // Shrinks the previously centred card before lastSkinCentered moves on, since that
                // card is found by this index.
                ResetSkinScaleInShop();

                lastSkinCentered = currentTable.scroll.CurrentPage;
                ConfigureCenteredSkin(skinItem);
            }
        }


    }
    public void ConfigureCenteredSkin(MarketItem mi)
    {
        mi.SetCenterScale();
        curSkinName.text = mi.currentInfo.name;
        curSkinPower.text = I2.Loc.LocalizationManager.GetTranslation(MarketController.instance.GetKeyByPower(mi.currentInfo.powerType));
        curSkinName.color = MarketController.instance.GetCardColorBySkinType(mi.currentInfo);
        curSkinName.GetComponent<UnityEngine.UI.Extensions.NicerOutline>().effectColor = MarketController.instance.GetOutlineColorBySkinType(mi.currentInfo);
        UpdateCenteredUI(mi);


    }
    /// <summary>
    /// Hides all six action objects, then shows one set. Normal skins get play, buy with a price,
    /// or the secret panel. Edited skins get play and edit, or unlock, and edit and unlock are
    /// interactable only when an ad is ready.
    /// </summary>
    public void UpdateCenteredUI(MarketItem mi)
    {
        playButton.SetActive(false);
        buyButton.SetActive(false);
        secretSkinUI.SetActive(false);
        playEditableButton.SetActive(false);
        editButton.SetActive(false);
        unlockEditableSkinButton.SetActive(false);
        if (mi.currentInfo.type == MarketController.skinType.normal)
        {
            if (mi.currentInfo.unlocked)
            {
                playButton.SetActive(true);
            }
            else
            {
                if (mi.currentInfo.skinLevel != MarketController.SkinLevel.Secret)
                {
                    buyButton.SetActive(true);
                    priceTxt.text = mi.currentInfo.cost.ToString();
                    // The price turns red when the skin is unaffordable, for example a cost of 500
                    // with 300 diamonds; equal values stay white.
                    if (mi.currentInfo.cost > OnlineManager.instance.yourPlayer.Diamonds)
                        priceTxt.color = Color.red;
                    else
                        priceTxt.color = Color.white;
                }
                else
                {
                    secretSkinUI.SetActive(true);
                }


            }
        }
        else
        {
            if (mi.currentInfo.unlocked)
            {
                playEditableButton.SetActive(true);
                editButton.SetActive(true);
                var adReady = AdsManager.instance.IsAdReady();
                editButton.GetComponent<Button>().interactable = adReady;
            }
            else
            {
                unlockEditableSkinButton.SetActive(true);
                var adReady = AdsManager.instance.IsAdReady();
                unlockEditableSkinButton.GetComponent<Button>().interactable = adReady;
            }
        }

    }
    public void OnClickBuySkin()
    {
        var mi = currentTable.mTable.transform.GetChild(currentTable.scroll.CurrentPage).GetComponent<MarketItem>();
        // Saves the skin when the player can afford it; otherwise opens menu window 0.
        if(mi.currentInfo.cost <= OnlineManager.instance.yourPlayer.Diamonds)
        OnlineManager.instance.SaveNewSkin(mi.currentInfo);
        else
        {
            MenuManager.instance.ChangeWindow(0, true, false);
        }
    }
    public void OnClickPlayWithSkin()
    {
        var mi = currentTable.mTable.transform.GetChild(lastSkinCentered).GetComponent<MarketItem>();
        MarketController.instance.ChangeSelection(mi, true);
        mi.Select(true);

    }
    public void OnClickEditSkin()
    {
        var mi = currentTable.mTable.transform.GetChild(lastSkinCentered).GetComponent<MarketItem>();
        mi.ClickEdit();

    }
    public void OnClickUnlockEditableSkin()
    {
        var mi = currentTable.mTable.transform.GetChild(lastSkinCentered).GetComponent<MarketItem>();
        mi.ClickEdit();

    }
    public void ResetSkinScaleInShop()
    {
        if (lastSkinCentered != -1)
        {
            var lastSkinItem = currentTable.mTable.transform.GetChild(lastSkinCentered).GetComponent<MarketItem>();
            lastSkinItem.ResetSkinScale();
        }

    }
    public void ChangeSelectedWorld(WorldItem wi, bool go, bool changeColorNow)
    {

        // scroll is null before any table has been shown; otherwise the previous world's centred
        // card is shrunk and its scroll and tab border are hidden.
        if (currentTable.scroll != null)
        {

            var lastSkinItem = currentTable.mTable.transform.GetChild(currentTable.scroll.CurrentPage).GetComponent<MarketItem>();
            ResetSkinScaleInShop();
            currentTable.scroll.gameObject.SetActive(false);
            currentTable.worldItem.border.SetActive(false);

        }
        AudioManager.instance.PlayClip("hud", "tap");
        currentTable = skinTables.Find(st => st.worldItem == wi);
        currentTable.scroll.gameObject.SetActive(true);
        wi.border.SetActive(true);
        MenuManager.instance.OnChangeBackgroundColor(currentTable, changeColorNow);




        // Both trackers are set to the new state so the next Update does not treat the switch as a
        // fresh page change.
        lastSkinCentered = currentTable.scroll.CurrentPage;
        var skinItem = currentTable.mTable.transform.GetChild(currentTable.scroll.CurrentPage).GetComponent<MarketItem>();
        ConfigureCenteredSkin(skinItem);
        lastCentered = (int)currentTable.worldType;
        if (go)
        {
            // EnableCenterOnScroll is called by name through Invoke after 0.3 s, so renaming that
            // method would leave canCenterOnScroll false.
            canCenterOnScroll = false;
            worldsScroll.GoToScreen((int)currentTable.worldType);
            Invoke("EnableCenterOnScroll", 0.3f);
        }
        UpdateVideoButtons();

    }
    public void EnableCenterOnScroll()
    {
        canCenterOnScroll = true;
    }
    /// <summary>
    /// Filters the MarketController items into one group. With hidden it keeps only Secret skins,
    /// with editable only edited skins, and otherwise skins of level lvl that are neither edited
    /// nor Secret; lvl is ignored in the first two modes. order is shared by reference across
    /// calls, so sibling indices keep counting: after 3 edited skins, the first Normal skin gets
    /// index 3.
    /// </summary>
    public void CreateItemsByType(ref int order, MarketController.SkinLevel lvl, bool editable = false, bool hidden = false)
    {

        UnityEngine.Shader shdr = Shader.Find("Unlit/Texture");
        foreach (var i in MarketController.instance.items)
        {
            if (hidden)
            {
                if (i.skinLevel != MarketController.SkinLevel.Secret)
                {
                    continue;
                }
            }
            else if (editable)
            {
                if (i.type != MarketController.skinType.edited)
                {
                    continue;
                }
            }
            else
            {
                if (i.skinLevel != lvl || i.type == MarketController.skinType.edited || i.skinLevel == MarketController.SkinLevel.Secret)
                    continue;
            }
            // Each item gets fresh unlit and diffuse materials, and locked edited skins show the
            // editable default texture instead of their own.
            i.unlockMaterial = new Material(shdr);
            i.diffuseMaterial = new Material(MarketController.instance.diffuseShader);
            if (!i.unlocked && i.type == MarketController.skinType.edited)
                i.texture = MarketController.instance.editableDefault;
            i.unlockMaterial.mainTexture = i.texture;
            i.diffuseMaterial.mainTexture = i.texture;
            // The card goes into the scroll of the table whose world type matches the item's.
            TableBySkinType t = skinTables.Find(s => s.worldType == i.worldType);
            GameObject m = Instantiate(itemPrefab) as GameObject;
            m.transform.localPosition = itemPrefab.transform.localPosition;
            m.transform.localScale = itemPrefab.transform.localScale;
            t.scroll.AddChild(m);
                m.transform.SetSiblingIndex(order);
            MarketItem mi = m.GetComponent<MarketItem>();
            mi.CreateMarketItem(i);
            items.Add(mi);


            order++;
        }

    }
    public void CreateItems()
    {
        // Cards are added in group order: edited, Normal, Special, Epic, then Secret, where lvl is
        // unused. World tabs are created for types 0 to Count-1 and skipped where no table has
        // that type. Each table's scroll starts hidden until ChangeSelectedWorld shows it.
        int order = 0;
        CreateItemsByType(ref order, MarketController.SkinLevel.Normal, true);
        CreateItemsByType(ref order, MarketController.SkinLevel.Normal, false);
        CreateItemsByType(ref order, MarketController.SkinLevel.Special, false);
        CreateItemsByType(ref order, MarketController.SkinLevel.Epic, false);
        CreateItemsByType(ref order, MarketController.SkinLevel.Normal, false, true);
        for (int i = 0; i < skinTables.Count; i++)
        {
            var tmpSkinTable = skinTables.Find(s => (int)s.worldType == i);
            if (tmpSkinTable == null)
                continue;
            GameObject t = Instantiate(worldPrefab) as GameObject;
            t.transform.localPosition = itemPrefab.transform.localPosition;
            t.transform.localScale = itemPrefab.transform.localScale;
            worldsScroll.AddChild(t);
            tmpSkinTable.Init(t);
            tmpSkinTable.UpdateSkinsCount();
            tmpSkinTable.scroll.gameObject.SetActive(false);

        }

        // Tabs are reordered so that the sibling index equals the world type, which matches the
        // page lookup in Update.
        for (int i = 0; i < skinTables.Count; i++)
        {
            var tmpSkinTable = skinTables.Find(s => (int)s.worldType == i);
            tmpSkinTable.worldItem.transform.SetSiblingIndex((int)tmpSkinTable.worldType);
        }
    }
    /// <summary>
    /// Jumps, with the scroll animation, to the world of the current selection.
    /// </summary>
    public void UpdateCurrentWorld()
    {
        var t = skinTables.Find(s => s.worldType == MarketController.instance.currentSelection.currentInfo.worldType);
        ChangeSelectedWorld(t.worldItem,true,true);
    }
    /// <summary>
    /// Clears every alert and refreshes the counts, then lights the alert of each world that holds
    /// at least one skin marked newSkin.
    /// </summary>
    public void UpdateWorldAlerts()
    {
        foreach (var st in skinTables)
        {
            st.worldItem.alertIcon.SetActive(false);
            st.UpdateSkinsCount();
        }
        foreach (var mii in MarketController.instance.items)
        {
            if (mii.newSkin)
            {
                var st = skinTables.Find(s => s.worldType == mii.worldType);
                st.worldItem.alertIcon.SetActive(true);
            }

        }
    }
    public void UpdateWorldNames()
    {
        foreach (var st in skinTables)
        {
            st.UpdateName();
       
        }
    }
    public void UpdateVideoButtons()
    {
    }
}
/// <summary>
/// Per-world settings from the inspector; Init replaces worldItem with the tab instantiated at
/// runtime.
/// </summary>
[System.Serializable]
public class TableBySkinType
{
    public HorizontalLayoutGroup mTable;
    public UnityEngine.UI.Extensions.HorizontalScrollSnap scroll;
    public WorldType worldType;
    public WorldItem worldItem;
    public Color worldBackgroundColor;
    public string titleName;
    public Sprite icon;
    public void Init(GameObject item)
    {
        worldItem = item.GetComponent<WorldItem>();
        worldItem.worldIcon.sprite = icon;
        worldItem.background.color = worldBackgroundColor;
        UpdateName();


    }
    public void UpdateName()
    {
        worldItem.title.text = I2.Loc.LocalizationManager.GetTranslation(titleName);

    }
    /// <summary>
    /// Shows the unlocked skins over all skins of this world; for example, 2 of 7 unlocked gives
    /// "2/7".
    /// </summary>
    public void UpdateSkinsCount()
    {
        int total = MarketController.instance.items.FindAll(mii=>mii.worldType==worldType).Count;
        int units = MarketController.instance.items.FindAll(mii=>mii.worldType==worldType&&mii.unlocked).Count;
        worldItem.skinsCount.text = units.ToString()+"/"+total.ToString();
    }
}
