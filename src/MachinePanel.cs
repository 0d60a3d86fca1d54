/*
 * Drives the skin machine screen: it shows and hides the screen with fades and slides, spends a
 * pull, and reveals the skin that comes back as a card. UseMachine starts a pull only at 300 or
 * more diamonds, hides the buttons and asks the online manager for a random skin.
 * OnReceivedNewSkin, OnFailedGetRandomSkin and NoAvailableSkinsFound handle the three outcomes.
 * After a skin arrives, UsingMachine times sounds to the lever animation and then starts
 * AnimateCard for the reveal. ResetMachinePanel restores the idle button layout between pulls, and
 * lastID carries the revealed skin from the reveal to OnClickSelect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MachinePanel : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it points at the most recently awakened panel.
    /// </summary>
    public static MachinePanel instance;
    public CanvasGroup group;

    public GameObject panel;
    public GameObject backButton;
    public GameObject useButton;
    public GameObject selectButton;

    public Text skinName;
    public Text powerName;
    public Image cardBackground;
    public Image cardInteriorBackground;
    public Animation machineAnim;

    public Transform skinParent;
    public GameObject skinCard;

    /// <summary>
    /// Cleared just before the reveal starts; nothing here sets it back to true.
    /// </summary>
    public bool canShowResult;

    public Animator card;
    public AnimationCurve easeCurve;
    public GameObject noSkinsMessage;

    public GameObject newWorldMessage;
    public WorldItem worldItem;
    public CardsMachineBanner machineBanner;
    /// <summary>
    /// Set in OnReceivedNewSkin and read by AnimateCard and OnClickSelect, so both need a skin to
    /// have arrived first.
    /// </summary>
    public int lastID;

    private void Awake()
    {
        instance = this;
    }

    void ResetMachinePosition()
    {
        // Snaps the machine to y -1300 and slides it up to -300 over 0.3 s, so every show starts
        // from the same place wherever a hide left it.
        machineAnim.transform.localPosition = new Vector3(machineAnim.transform.localPosition.x, -1300, machineAnim.transform.localPosition.z);
        machineAnim.transform.DOLocalMoveY(-300, 0.3f);
    }

    void HideMachineByPosition()
    {
        // Slides the machine out of view while the panel stays active, so the card or message can
        // replace it.
        machineAnim.transform.DOLocalMoveY(-1300, 0.3f).SetEase(easeCurve);
    }

    public void ShowMachine()
    {
        ResetMachinePosition();
        MusicManager.instance.DowngradeVolume();
        ResetMachinePanel();
        panel.SetActive(true);
        group.alpha = 0;
        group.DOFade(1, 0.3f);
        // The tutorial hand points at the use button only when the market reports exactly two
        // skins.
        if (MarketController.instance.GetSkinCount() == 2)
        {
            TutorialHand.instance.SetHand(TutorialHand.handState.TOUCH, HandPosition.USE_MACHINE, null);
        }
    }

    public IEnumerator HideMachine()
    {
        MusicManager.instance.UpgradeVolume();
        TutorialHand.instance.SetHand(TutorialHand.handState.HIDDEN, HandPosition.CENTER, null);
        // Waiting for the fade before deactivating keeps the fade-out visible instead of cutting
        // it off.
        yield return group.DOFade(0, 0.3f).WaitForCompletion();
        panel.SetActive(false);
    }

    public void UseMachine()
    {
        if (OnlineManager.instance.yourPlayer.Diamonds >= 300)
        {
            // Hiding both buttons blocks a second pull or leaving while the request is pending;
            // they return through ResetMachinePanel or at the end of AnimateCard.
            useButton.SetActive(false);
            backButton.SetActive(false);
            WaitingServerPanel.instance.Show();
            OnlineManager.instance.GetRandomSkinFree(GetMapForNewSkin());
            TutorialHand.instance.SetHand(TutorialHand.handState.HIDDEN, HandPosition.CENTER, null);
        }
    }

    public int GetMapForNewSkin()
    {
        // Returns -1 if any unlocked skin belongs to the current pack's world, otherwise that
        // world's number; with no unlocked skin in world 3 it returns 3.
        var hasSkinInWorld = MarketController.instance.items.Exists(mii => mii.unlocked && mii.worldType == HistoryManager.instance.currentPack.world);
        
        if (hasSkinInWorld)
        {
            return -1;
        }
        else
        {
            return (int) HistoryManager.instance.currentPack.world;
        }
    }
    public void NoAvailableSkinsFound()
    {
        WaitingServerPanel.instance.Hide();
        HideMachineByPosition();
        ResetMachinePanel();
        // ResetMachinePanel turns the use button on, so it must be hidden after that call.
        useButton.SetActive(false);
        noSkinsMessage.SetActive(true);
        backButton.SetActive(true);
    }

    public IEnumerator UsingMachine()
    {
        machineAnim.Play();
        yield return new WaitForSeconds(0.1f);
        AudioManager.instance.PlayClip("hud", "palanca");
        // The total wait before the reveal is the clip length minus 0.3 s; a 6 s "usarFixed" clip
        // gives 0.1 + 1.5 + 3.3 + 0.8 = 5.7 s.
        yield return new WaitForSeconds(machineAnim["usarFixed"].length / 2.0f - 1.5f);
        AudioManager.instance.PlayClip("hud", "cardsMachine");
        yield return new WaitForSeconds(machineAnim["usarFixed"].length / 2.0f + 0.3f);
        AudioManager.instance.PlayClip("hud", "generatedCard");
        yield return new WaitForSeconds(0.8f);
        canShowResult = false;
        // Started by name, so the string must match AnimateCard exactly.
        StartCoroutine("AnimateCard");
    }

    public void OnClickBack()
    {
        newWorldMessage.SetActive(false);
        // After a reveal or the no-skins message, back readies the machine for another pull;
        // otherwise it closes the panel.
        if (selectButton.activeSelf)
        {
            ResetMachinePosition();
            ResetMachinePanel();
        }
        else if (noSkinsMessage.activeSelf)
        {
            ResetMachinePosition();
            ResetMachinePanel();
        }
        else
        {
            StartCoroutine(HideMachine());
            backButton.SetActive(false);
        }
    }

    public void OnClickGoToPlayHistory()
    {
        ResetMachinePanel();
        StartCoroutine(HideMachine());
        MenuManager.instance.ChangeWindow(MenuWindow.Play, true);
    }

    public void OnClickSelect()
    {
        // Picks the skin revealed by the last pull through lastID.
        MarketController.instance.ChangeSelection(MarketController.instance.GetItemByID(lastID).shopItem, true);
        ResetMachinePanel();
        StartCoroutine(HideMachine());
        MenuManager.instance.ChangeWindow(MenuWindow.Play, true);
    }

    public void ResetMachinePanel()
    {
        newWorldMessage.SetActive(false);
        skinCard.SetActive(false);
        skinParent.gameObject.SetActive(false);
        noSkinsMessage.SetActive(false);
        useButton.SetActive(true);
        // Below 300 diamonds the button stays visible but cannot be pressed, matching the check in
        // UseMachine.
        useButton.GetComponent<Button>().interactable = OnlineManager.instance.yourPlayer.Diamonds >= 300;
        backButton.SetActive(true);
        selectButton.SetActive(false);
    }

    public IEnumerator AnimateCard()
    {
        HideMachineByPosition();
        skinCard.SetActive(true);
        card.Play("turn");
        AudioManager.instance.PlayClip("hud", "newskinprepare");
        skinParent.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.8f);
        yield return new WaitForSeconds(0.3f);
        AudioManager.instance.PlayClip("hud", "winMachine");
        yield return new WaitForSeconds(0.3f);
        PoolItem flakes = PoolManager.Spawn("skinBoughtFlakes");
        // Centres the flakes at x 0 and keeps their y and z.
        flakes.trans.position = new Vector3(0, flakes.trans.position.y, flakes.trans.position.z);
        yield return new WaitForSeconds(0.1f);
        AudioManager.instance.PlayClip("hud", "confeti");
        yield return new WaitForSeconds(0.2f);
        AudioManager.instance.PlayClip("hud", "paper_fall");

        //  Mostrar mensaje de todos al mundo
        var wt = MarketController.instance.GetItemByID(lastID).worldType;
        // Counts unlocked skins in the revealed skin's world; a count of 1 is treated as the first
        // skin of that world and adds the new-world message.
        var skCount = MarketController.instance.items.FindAll(it => it.worldType == wt && it.unlocked).Count;
        
        if (skCount == 1)
        {
            yield return new WaitForSeconds(3f);
            AudioManager.instance.PlayClip("hud", "confeti");
            flakes = PoolManager.Spawn("skinBoughtFlakes");
            flakes.trans.position = new Vector3(0, flakes.trans.position.y, flakes.trans.position.z);
            yield return new WaitForSeconds(0.2f);
            AudioManager.instance.PlayClip("hud", "paper_fall");
            
            // All three fields come from the skin table entry whose world type matches the
            // revealed skin.
            worldItem.background.color = MarketTableController.instance.skinTables.Find(i => i.worldType == wt).worldBackgroundColor;
            worldItem.worldIcon.sprite = MarketTableController.instance.skinTables.Find(i => i.worldType == wt).icon;
            worldItem.title.text = I2.Loc.LocalizationManager.GetTranslation(MarketTableController.instance.skinTables.Find(i => i.worldType == wt).titleName);
            
            var count = MarketController.instance.items.FindAll(mii => mii.worldType == wt && mii.unlocked).Count;
            var totalCount = MarketController.instance.items.FindAll(mii => mii.worldType == wt).Count;
            newWorldMessage.SetActive(true);
            skinCard.SetActive(false);
        }
        // Both paths end with select and back shown, so a later back uses the selectButton branch
        // of OnClickBack.
        selectButton.SetActive(true);
        backButton.SetActive(true);
        machineAnim.Stop();
    }

    public void OnReceivedNewSkin(int id)
    {
        WaitingServerPanel.instance.Hide();
        lastID = id;
        machineBanner.OnSkinBought();
        MarketController.instance.OnGetSkinByMachine(id);
        // The card is filled before UsingMachine runs, and skinParent only becomes visible in
        // AnimateCard.
        MarketController.instance.CreateCharacterAtParent(skinParent, id, true);
        MarketItemInfo lastItem = MarketController.instance.GetItemByID(id);
        skinName.text = lastItem.name;
        powerName.text = I2.Loc.LocalizationManager.GetTranslation(MarketController.instance.GetKeyByPower(lastItem.powerType));
        cardBackground.color = MarketController.instance.GetCardColorBySkinType(lastItem);
        cardInteriorBackground.color = MarketController.instance.GetBackgroundColorBySkinType(lastItem);
        StartCoroutine(UsingMachine());
    }

    public void OnFailedGetRandomSkin()
    {
        WaitingServerPanel.instance.Hide();
        // Restores the buttons that UseMachine hid.
        ResetMachinePanel();
    }
}
