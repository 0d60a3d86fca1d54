using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Editor of an editable skin: shows the skin's model on the editor's preview, turned by dragging,
/// with its texture, and changes the base model (a preset, which resets the texture). The skin's
/// data goes to the server through OnlineManager.SaveEditedSkin, whose reply opens the editor again
/// (MarketController.ActivateEdition).
/// </summary>
public class SkinEditor : MonoBehaviour
{
    public static SkinEditor instance;

    // The base models, by the id an edited skin keeps in meshType.
    public List<EditableSkinData> editableSkinsData;

    public MarketItemInfo curEditingSkin;

    // Set while the first save of a newly unlocked edited skin waits for the server, which then
    // opens the editor on it (MarketController.ActivateEditionFirstTime / ActivateEdition).
    public bool waitingNewSkin;

    public GameObject window;
    // The preview model is built under it; dragging turns it around its vertical axis.
    public Transform previewParent;
    // Degrees turned per pixel dragged.
    public float rotationSpeed = 0.5f;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The skin's own texture, or the shared default when it has none, on both of its materials,
    /// so the shop card and the player (CrossyController.CreateSelectedCharacter) show it.
    /// </summary>
    public void LoadTextureData(MarketItemInfo mii)
    {
        if (mii.texture == null)
            mii.texture = MarketController.instance.editableDefault;
        mii.unlockMaterial.mainTexture = mii.texture;
        mii.diffuseMaterial.mainTexture = mii.texture;
    }

    public void ShowSkinEditor()
    {
        window.SetActive(true);
        previewParent.localRotation = Quaternion.identity;
        MarketController.instance.CreateCharacterAtParent(previewParent, curEditingSkin.id, true);
    }

    public void ProcessDrag(Vector2 delta)
    {
        previewParent.Rotate(0f, -delta.x * rotationSpeed, 0f);
    }

    /// <summary>
    /// Puts the skin on another base model (an editableSkinsData id). The texture painted for the
    /// old model does not fit the new one, so it goes back to the default (hence the confirmation in
    /// ResetTextureWindow). The card, and the player when the skin is selected, are rebuilt, and the
    /// skin is saved; the server's reply shows the editor again.
    /// </summary>
    public void ChangePreset(int skinID)
    {
        curEditingSkin.meshType = skinID;
        curEditingSkin.texture = null;
        LoadTextureData(curEditingSkin);
        curEditingSkin.shopItem.UpdateData();
        if (MarketController.instance.currentSelection == curEditingSkin.shopItem)
            GameController.instance.OnSkinChange();
        OnlineManager.instance.SaveEditedSkin(curEditingSkin.ToString());
    }
}
