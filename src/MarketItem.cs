/*
 * Builds and drives one skin card in the shop. CreateMarketItem links a MarketItemInfo to the
 * card, spawns the character model under charParent and picks a shader from the lock state. The
 * shader changes act on currentInfo.unlockMaterial, which CreateSkinInCard passes to the spawned
 * model. The table controller then moves the model between its resting place in the card and an
 * enlarged centred spot through SetCenterScale and ResetSkinScale. Taps and button clicks go
 * through Select, ClickEdit and OnTapCharacter, which hand off to the market, menu, ads and editor
 * singletons.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class MarketItem : MonoBehaviour
{
    [HideInInspector]
    public MarketItemInfo currentInfo;
    public Image newSkinIcon;
    public Transform charParent;
    GameObject newChar;
    /// <summary>
    /// Must run before the other members, since they all read currentInfo; setting shopItem lets
    /// the info reach back to this card.
    /// </summary>
    public void CreateMarketItem(MarketItemInfo market_Item)
    {
        newSkinIcon.gameObject.SetActive(false);
        currentInfo = market_Item;
        currentInfo.shopItem = this;
        CreateSkinInCard();
        if (market_Item.type == MarketController.skinType.edited)
        {
            EnableItem();
            if (market_Item.unlocked)
            {
                EnableItem();
            }
            else
            {
                DisableItem();
            }
        }
        else
        {
            if (market_Item.unlocked)
            {
                EnableItem();
            }
            else
            {
                // Locked non-edited skins get greyscale, or the hidden shader for a Secret one the
                // history does not yet report as available.
                DisableItem();
            }
        }
    }
    public void CreateSkinInCard()
    {   if (newChar != null)
        {

            // Removes the previously spawned model so that repeated calls, such as from
            // UpdateData, leave a single character in the card.
            DestroyImmediate(newChar);
        }
        if (currentInfo.type == MarketController.skinType.normal)
            newChar = GameObject.Instantiate(currentInfo.characterPrefab);
        else
        {
             // Edited skins have no prefab of their own; the mesh prefab is looked up in the
             // editor's data by matching its id against meshType.
             newChar = GameObject.Instantiate(SkinEditor.instance.editableSkinsData.Find(esd => esd.id == currentInfo.meshType).skinPrefab);
        }
        // The prefab's local scale is saved before reparenting because assigning transform.parent
        // keeps the world transform, which would otherwise change the local scale.
        Vector3 scale = newChar.transform.localScale;
        newChar.transform.parent = charParent;
        newChar.transform.localPosition = Vector3.zero;
        newChar.transform.localScale = scale;
        newChar.transform.localRotation = Quaternion.identity;

        MarketController.instance.SetMaterialToCharacter(newChar, currentInfo.unlockMaterial, true);
    }
    /// <summary>
    /// Moves the model holder back under this card at local position (80, -165, 0) and tweens it to
    /// scale 130 over 0.1 s, the resting layout of a card that is not centred; the new-skin badge
    /// is shown again.
    /// </summary>
    public void ResetSkinScale()
    {
        if (currentInfo.newSkin)
        {
            currentInfo.shopItem.newSkinIcon.gameObject.SetActive(true);
        }
        // DOKill(true) completes any running tween first, so an unfinished centring scale does not
        // compete with the new one.
        charParent.transform.DOKill(true);
        charParent.parent.transform.parent = transform;

        charParent.transform.DOScale(Vector3.one * 130, 0.1f);

        charParent.parent.transform.DOLocalMove(new Vector3(80, -165, 0f), 0.1f);
    }
    /// <summary>
    /// Works like SetCenterScale, but it completes running tweens and places the holder at once
    /// instead of also tweening its position.
    /// </summary>
    public void SetCenterScaleInmediate()
    {
        if (currentInfo.newSkin)
        {
            currentInfo.shopItem.newSkinIcon.gameObject.SetActive(false);
        }
        // Lifts the holder four levels up the hierarchy, out of the card, and places it at the
        // scroll's x with -200 height and depth at scale 250.
        charParent.parent.transform.SetParent(charParent.parent.parent.parent.parent);
        charParent.transform.DOKill(true);

        charParent.transform.DOScale(Vector3.one * 250, 0.1f);
        charParent.parent.transform.localPosition = new Vector3(MarketTableController.instance.currentTable.scroll.transform.localPosition.x, -200, -200);

    }
    public void SetCenterScale()
    {
        if (currentInfo.newSkin)
        {
            currentInfo.shopItem.newSkinIcon.gameObject.SetActive(false);
        }
        charParent.parent.transform.SetParent(charParent.parent.parent.parent.parent);
        // Unlike the immediate variant, this drops running tweens without completing them.
        charParent.transform.DOKill();
        charParent.transform.DOScale(Vector3.one * 250, 0.1f);
        charParent.parent.transform.localPosition = new Vector3(MarketTableController.instance.currentTable.scroll.transform.localPosition.x, -200, -200);

        charParent.parent.transform.DOLocalMove(new Vector3(MarketTableController.instance.currentTable.scroll.transform.localPosition.x, -200, -200), 0.1f);


    }
    public void EnableItem()
    {
        currentInfo.unlockMaterial.shader = MarketController.instance.colorShader;
    }
    /// <summary>
    /// Secret skins that the history reports as unavailable are hidden as a black silhouette; every
    /// other locked skin is shown in greyscale.
    /// </summary>
    public void DisableItem()
    {
        if (currentInfo.skinLevel != MarketController.SkinLevel.Secret)
        {
            currentInfo.unlockMaterial.shader = MarketController.instance.greyScaleShader;
        }
        else
        {
            if (!HistoryManager.instance.IsSkinAvailable(currentInfo.id))
            {
                currentInfo.unlockMaterial.shader = MarketController.instance.hiddenShader;
                currentInfo.unlockMaterial.SetColor("_Color", Color.black);
            }
            else
            {
                currentInfo.unlockMaterial.shader = MarketController.instance.greyScaleShader;
            }
        }
    }
    /// <summary>
    /// Acts only on locked Secret skins: it resets the black tint set by DisableItem to white and
    /// switches the material to greyscale.
    /// </summary>
    public void SetGreyScaleMaterial()
    {
        if (currentInfo.unlocked)
        {
            return;
        }
        if (currentInfo.skinLevel == MarketController.SkinLevel.Secret)
        {
            currentInfo.unlockMaterial.color = Color.white;
            currentInfo.unlockMaterial.shader = MarketController.instance.greyScaleShader;
        }
    }
    public void Select(bool gotoplay)
    {
        currentInfo.OnSkinSelected();
        if (gotoplay)
        {
            AudioManager.instance.PlayClip("Effects", "boton");
            MenuManager.instance.ChangeWindow(MenuWindow.Play, true, false);
        }
    }
    public void ClickEdit()
    {
        // curEditingSkin is set before either branch so the editor has the skin whichever path
        // runs; when no ad is ready, the post-video handler is called directly.
        SkinEditor.instance.curEditingSkin = currentInfo;
        if (AdsManager.instance.IsAdReady())
        {
            MarketController.instance.OnClickEditSkin(currentInfo);
        }
        else
        {
            MarketController.instance.OnVideoForEditionFinished();
        }

    }
    public void OnTapCharacter()
    {
        // Locked skins ignore taps.
        if (!currentInfo.unlocked)
            return;
        AudioManager.instance.PlayClip("Effects", "boton");
        MarketController.instance.ChangeSelection(this, true);
    }
    public void UpdateData()
    {
        CreateSkinInCard();
    }
}
