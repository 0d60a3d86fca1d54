/*
 * Runs the main menu, which has a vertical scroll snap of windows, a bottom menu bar whose buttons
 * grow and shrink, and trophies and currency panels that slide in from above. MenuManager keeps a
 * static instance, and MainMenuWindow reads its sprites and panels through it, so Awake must run
 * before any window is shown. A window change comes either from the scroll snap settling on a new
 * page, which Update polls, or from a button tap through ChangeWindow. Each change hides the old
 * MainMenuWindow, shows the new one and locks scrolling for half a second through canScroll.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last MenuManager to wake is the one every MainMenuWindow talks to.
    /// </summary>
    public static MenuManager instance;

    public VerticalScrollSnap windowsScroll;

    public MainMenuWindow currentWindow;

    [SerializeField] public List<MainMenuWindow> menuWindows;

    [SerializeField]
    public MainMenuWindow finishWindow;

    public GameObject menuBar;
    public GameObject windows;
    public GameObject trophiesPanel;

    public GameObject legendarysPanel;

    public GameObject currencyPanel;

    public GameObject rankingsButton;
    public GameObject settingsButton;
    public GameObject moreGamesButton;

    public Sprite deselectedSprite;
    public Sprite selectedSprite;

    public Image scrollsBackground;

    public bool canClickMenuOption;

    /// <summary>
    /// Awake sets this to false, so Update polling and tapped window changes stay ignored until a
    /// ChangeWindow call schedules EnableScroll.
    /// </summary>
    public bool canScroll = true;

    private void Awake()
    {
        instance = this;
        canScroll = false;
    }

    private void Start()
    {
        moreGamesButton.SetActive(true);
    }

    private void Update()
    {
        // Once the snap settles on a page other than the current window's id, that page is
        // adopted. Passing true starts the half-second lock, so the page is not adopted again
        // while it is still moving.
        if (windowsScroll.CurrentPage == currentWindow.id || !canScroll)
            return;

        ChangeWindow(windowsScroll.CurrentPage, true);
    }

    private void UpdateMenuButtons()
    {
    }

    /// <summary>
    /// The current window is hidden here because ShowingMenu ends with a forced ChangeWindow, and a
    /// forced change skips OnHide.
    /// </summary>
    public void ShowMenu(int windowID)
    {
        currentWindow.OnHide();
        StartCoroutine(ShowingMenu(windowID));
    }

    public IEnumerator ShowingMenu(int windowID)
    {
        MusicManager.instance.FadeToMenu();
        // The bar starts with x scale 0 so it expands sideways into view.
        menuBar.transform.localScale = new Vector3(0, 1, 1);
        menuBar.SetActive(true);
        // HideMenu starts HiddingBar by name, so this string stop can cancel it. DOKill removes
        // its shrink tween so the bar does not collapse after reopening.
        StopCoroutine("HiddingBar");
        menuBar.transform.DOKill();
        yield return menuBar.transform.DOScale(Vector3.one, 0.2f).WaitForCompletion();

        yield return new WaitForSeconds(0.3f);

        trophiesPanel.SetActive(true);
        // Each panel is placed at y 100 above the screen and slides down after a 0.6 s delay. That
        // is about 1.1 s after the bar starts growing.
        trophiesPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(380, 100);
        trophiesPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(380, 10.5f), 0.2f).SetDelay(0.6f);
        rankingsButton.SetActive(true);

        windows.SetActive(true);

        currencyPanel.SetActive(true);
        currencyPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(-125, 100);
        currencyPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-125, 10.5f), 0.3f).SetDelay(0.6f);

        // forceShow runs OnShow even when windowID already equals the current window's id.
        ChangeWindow(windowID, true, true);
    }

    /// <summary>
    /// Places the panels at once with no tween. legendarysPanel is only moved, not activated.
    /// </summary>
    public void ShowSuperiorBar()
    {
        trophiesPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(230, 10.5f);
        trophiesPanel.SetActive(true);

        legendarysPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(520, 10.5f);

        ShowDiamonds();
    }

    public void HideSuperiorBar()
    {
        trophiesPanel.SetActive(false);
        currencyPanel.SetActive(false);
    }

    public void ShowDiamonds()
    {
        currencyPanel.SetActive(true);

        // The panel always starts at y 100. History and SkinChallenge slide it to y -65, and every
        // other game type slides it to 10.5.
        if (VariablesGenerales.gameType == GameType.History)
        {
            currencyPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(-125, 100);
            currencyPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-125, -65f), 0.2f);
        }
        else if (VariablesGenerales.gameType == GameType.Classic)
        {
            currencyPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(-125, 100);
            currencyPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-125, 10.5f), 0.2f);
        }
        else if (VariablesGenerales.gameType == GameType.SkinChallenge)
        {
            currencyPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(-125, 100);
            currencyPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-125, -65f), 0.2f);
        }
        else if (VariablesGenerales.gameType == GameType.OnlineChallenge)
        {
            currencyPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(-125, 100);
            currencyPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-125, 10.5f), 0.2f);
        }
        else
        {
            currencyPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(-125, 100);
            currencyPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-125, 10.5f), 0.2f);
        }
    }

    public void HideDiamonds()
    {
        currencyPanel.SetActive(false);
    }

    public void HideMenu()
    {
        // canScroll is cleared first so Update cannot switch windows while the menu is hidden.
        canScroll = false;
        windows.SetActive(false);
        trophiesPanel.SetActive(false);
        currencyPanel.SetActive(false);
        StartCoroutine("HiddingBar");
    }

    public void PrepareTutorial()
    {
        // A pending EnableScroll from an earlier window change would otherwise switch scrolling
        // back on during the tutorial.
        CancelInvoke("EnableScroll");
        canScroll = false;
        menuBar.SetActive(false);
        HideMenu();
        TutorialHand.instance.SetHand(TutorialHand.handState.TOUCH, HandPosition.CENTER, null);


        (BannersManager.instance.GetBanner(typeof(HistoryModeBanner)) as HistoryModeBanner).ClickPlayHistory();

    }

    /// <summary>
    /// Mirrors the opening of ShowingMenu: the x scale shrinks to 0 over 0.3 s, then the bar is
    /// deactivated.
    /// </summary>
    public IEnumerator HiddingBar()
    {
        Vector3 scale = Vector3.one;
        scale.x = 0f;
        yield return menuBar.transform.DOScale(scale, 0.3f).WaitForCompletion();
        menuBar.SetActive(false);
    }

    /// <summary>
    /// Entry point for menu bar taps. It does nothing while scrolling is locked, so taps during a
    /// transition are dropped.
    /// </summary>
    public void ChangeWindow(int index)
    {
        if (!canScroll)
            return;
        AudioManager.instance.PlayClip("hud", "tap");
        ChangeWindow(index, true);
    }


    /// <summary>
    /// index must match the id of an entry in menuWindows, or Find returns null and OnShow throws.
    /// A repeated index returns early unless forceShow is set.
    /// </summary>
    public void ChangeWindow(int index, bool disableScroll, bool forceShow = false)
    {
        if (index == currentWindow.id && !forceShow)
            return;

        if (!forceShow)
            currentWindow.OnHide();

        currentWindow = menuWindows.Find((w) => { return w.id == index; });

        currentWindow.OnShow();

        if (disableScroll)
        {
            // Moves the scroll snap to match the chosen window. Only one EnableScroll stays
            // pending, so the lock always ends 0.5 s after the latest change.
            windowsScroll.GoToScreen(index);
            canScroll = false;
            CancelInvoke("EnableScroll");
            Invoke("EnableScroll", 0.5f);
        }
    }

    public void EnableScroll()
    {
        canScroll = true;
    }

    /// <summary>
    /// The colour, with alpha 0.97, is stored only on the first window. Without changeNow it
    /// appears the next time that window's OnShow crossfades the background.
    /// </summary>
    public void OnChangeBackgroundColor(TableBySkinType tbt, bool changeNow)
    {
        Color newColor = tbt.worldBackgroundColor;
        newColor.a = 0.97f;
        menuWindows[0].backgroundColor = newColor;

        if (changeNow)
            scrollsBackground.CrossFadeColor(newColor, 0.3f, true, true);
    }

    public void CheckShouldAlertPresent()
    {
        int ammount = 0;

        // Only the first two presents are counted. If both can be taken, the shop badge reads "2".
        ammount += PresentsController.instance.presents[0].canTake ? 1 : 0;
        ammount += PresentsController.instance.presents[1].canTake ? 1 : 0;

        if (ammount > 0)
        {
            menuWindows.Find((mw) => { return mw.option == MainMenuOption.SHOP; }).showAlert = true;
            menuWindows.Find((mw) => { return mw.option == MainMenuOption.SHOP; }).alertText.text = ammount.ToString();
        }
        else
        {
            menuWindows.Find((mw) => { return mw.option == MainMenuOption.SHOP; }).showAlert = false;
        }
    }

    public void CheckShouldAlertNewSkin()
    {
        // Counts market items still flagged newSkin. For example, three flagged items show "3" on
        // the skins badge.
        int newSkinAmmount = MarketController.instance.items.Count((sk) => sk.newSkin);

        if (newSkinAmmount > 0)
        {
            menuWindows.Find((mw) => { return mw.option == MainMenuOption.SKINS; }).showAlert = true;
            menuWindows.Find((mw) => { return mw.option == MainMenuOption.SKINS; }).alertText.text = newSkinAmmount.ToString();
        }
        else
        {
            menuWindows.Find((mw) => { return mw.option == MainMenuOption.SKINS; }).showAlert = false;
        }

        // Per-world alerts in the market table are refreshed after the menu badge.
        MarketTableController.instance.UpdateWorldAlerts();
    }

    public void SetAlertInOnlineButton(bool set)
    {
        menuWindows.Find((mw) => { return mw.option == MainMenuOption.ONLINE; }).showAlert = set;
    }

    public void OnClickMoreGames()
    {
        TapDaqController.instance.ShowMoreGames();
    }

    public void OnClickShowAd()
    {
        TapDaqController.instance.ShowForcedInterstitial();
    }
}

/// <summary>
/// Serializable so each window is configured as an entry of MenuManager.menuWindows in the
/// inspector.
/// </summary>
[Serializable]
public class MainMenuWindow
{
    public int id;
    public Button menubarButton;
    public Image menuButtonAlert;
    public Text alertText;
    /// <summary>
    /// Writing this field directly skips the setter, so the badge object keeps its old active
    /// state.
    /// </summary>
    public bool _showAlert;

    public Image icon;
    public Sprite bigSprite;
    public Sprite smallSprite;

    public Text text;

    public MainMenuOption option;

    public WindowBase script;

    public GameObject[] arrows;

    public bool showSuperiorBarBackground;

    public Color backgroundColor;

    public float iconWithBig;
    public float iconHeightBig;
    public float iconWithSmall;
    public float iconHeightSmall;

    public float iconYposition;

    /// <summary>
    /// The setter keeps the badge object's active state equal to the stored flag.
    /// </summary>
    public bool showAlert
    {
        get { return _showAlert; }
        set
        {
            _showAlert = value;
            this.menuButtonAlert.gameObject.SetActive(_showAlert);
        }
    }

    /// <summary>
    /// Tells the window's script first, then animates its bar button to 152x210 with the selected
    /// sprite and a larger icon at y 0.
    /// </summary>
    public void OnShow()
    {
        script.OnShowWindow();

        menubarButton.GetComponent<RectTransform>().DOSizeDelta(new Vector2(152, 210), 0.3f);
        menubarButton.GetComponent<Image>().sprite = MenuManager.instance.selectedSprite;
        if (icon != null)
        {
            icon.sprite = bigSprite;
            icon.GetComponent<RectTransform>().DOSizeDelta(new Vector2(iconWithBig, iconHeightBig), 0.3f);
            icon.GetComponent<RectTransform>().DOLocalMoveY(0, 0.3f);
        }

        text.GetComponent<RectTransform>().DOAnchorPosY(40, 0.3f);

        // Window id 3 enlarges the skin shop button to scale 110, hides trophies and pushes the
        // currency panel down to y -175. Every other window shows both panels with currency at y
        // 0.
        if (id == 3)
        {
            MarketController.instance.skinShopButtonParent.DOScale(Vector3.one * 110, 0.3f);
            MarketController.instance.skinShopButtonParent.GetComponent<RectTransform>().DOAnchorPosY(60, 0.3f);

            MenuManager.instance.trophiesPanel.SetActive(false);
            MenuManager.instance.currencyPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-125, -175f), 0.3f);
        }
        else
        {
            MenuManager.instance.currencyPanel.SetActive(true);
            MenuManager.instance.trophiesPanel.SetActive(true);
            MenuManager.instance.currencyPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-125, 0f), 0.3f);
        }

        if (text != null)
            text.gameObject.SetActive(false);

        // Crossfades the shared scroll background to this window's colour over 0.3 s, ignoring
        // timescale.
        MenuManager.instance.scrollsBackground.CrossFadeColor(backgroundColor, 0.3f, true, true);

        foreach (GameObject go in arrows)
            go.SetActive(true);
    }

    /// <summary>
    /// Reverses OnShow: the button shrinks to 152x140, the icon turns small and moves to y 20, the
    /// label drops to y 15 and is shown, and the arrows are hidden.
    /// </summary>
    public void OnHide()
    {
        script.OnHideWindow();

        menubarButton.GetComponent<RectTransform>().DOSizeDelta(new Vector2(152, 140), 0.3f);
        menubarButton.GetComponent<Image>().sprite = MenuManager.instance.deselectedSprite;

        text.GetComponent<RectTransform>().DOAnchorPosY(15, 0.3f);

        if (icon != null)
        {
            icon.sprite = smallSprite;
            icon.GetComponent<RectTransform>().DOSizeDelta(new Vector2(iconWithSmall, iconHeightSmall), 0.3f);
            icon.GetComponent<RectTransform>().DOLocalMoveY(20, 0.3f);
        }

        // The skin shop button returns to scale 50. The trophies panel hidden by OnShow comes back
        // only when another window's OnShow runs.
        if (id == 3)
        {
            MarketController.instance.skinShopButtonParent.DOScale(Vector3.one * 50, 0.3f);
            MarketController.instance.skinShopButtonParent.GetComponent<RectTransform>().DOAnchorPosY(50, 0.3f);
        }

        if (text != null)
            text.gameObject.SetActive(true);

        foreach (GameObject go in arrows)
            go.SetActive(false);
    }
}
