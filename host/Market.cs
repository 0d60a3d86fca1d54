/*
 * Builds the shop side of the scene in code. BuildMarket creates the MarketController and one
 * snap-scroll table of cards for each world found in MarketContentHolder. It then calls
 * BuildMachine and BuildSkinEditor and adds the power button and the challenge and secret-skin
 * controllers, filling each component's public fields with new objects from Art. The editor's back
 * button and the power manager's grey shader come from the MarketController, so that controller is
 * made first. WireMarket links the machine panel to the cards-machine banner, which must already
 * be built. The Assets half makes the card and world-tab prefabs with the child layout their
 * components expect.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

// The skin shop (one table of cards per world), the cards machine, the skin editor's windows, the HUD
// power button and the skin challenge and secret skin controllers.
public static partial class Scenes
{
    /// <summary>
    /// A world picks its colour by its enum number modulo the four entries, so world 5 gets the
    /// second colour, the same as world 1.
    /// </summary>
    static readonly Color[] worldColors = { new Color(0.4f, 0.8f, 0.4f), new Color(0.8f, 0.9f, 1f), new Color(0.9f, 0.3f, 0.2f), new Color(1f, 0.6f, 0.8f) };

    static void BuildMarket()
    {
        // Made with no parent; WireMenu later moves it into the SKINS page of the menu scroll.
        var m = Art.UI<MarketController>("Shop", null);
        var shop = m.transform;
        m.bannersParent = Art.UI<VerticalLayoutGroup>("Banners", shop);
        // One key per SkinPowerType value, in the enum's value order: a value V gives the key
        // power_V and the sprites power_V and power_V_grey.
        m.powerKeys = Enum.GetValues<MarketController.SkinPowerType>().Select(k => new KeyByPower
        {
            powerType = k, key = "power_" + k, normalSprite = Art.Sprite("power_" + k), greySprite = Art.Sprite("power_" + k + "_grey"),
        }).ToList();
        m.editableDefault = Assets.SkinTexture;
        m.skinShopButtonParent = Art.Obj("SkinButton", shop).AddComponent<RectTransform>();
        // Shader.Find gives null for a shader that is not in the build, and the field then stays
        // null; the power manager below reuses this grey shader.
        m.greyScaleShader = Shader.Find("Custom/GreyScale");
        m.diffuseShader = Shader.Find("Mobile/Diffuse");
        m.hiddenShader = Shader.Find("Custom/Hidden");
        m.notification = Art.Obj("Notification", shop, false);
        m.adsHelper = Art.Obj<RewardVideoButton>("EditVideo", shop);
        m.adsHelper.videoType = VideoType.EDITSKIN;
        // Every card kind gets the same white, so no kind is tinted differently from another.
        m.cardColorNormal = m.cardColorEspecial = m.cardColorEpic = m.cardColorHidden = m.cardColorEditable = Color.white;

        var t = Art.UI<MarketTableController>("Tables", shop);
        var table = t.transform;
        t.itemPrefab = Assets.CardPrefab;
        t.worldPrefab = Assets.WorldPrefab;
        t.worldsScroll = Scroll("Worlds", table);
        t.curSkinName = Art.Text("SkinName", table);
        t.curSkinName.gameObject.AddComponent<NicerOutline>();
        t.curSkinPower = Art.Text("SkinPower", table);
        t.playButton = Art.Button("Play", table, t, "OnClickPlayWithSkin").gameObject;
        t.buyButton = Art.Button("Buy", table, t, "OnClickBuySkin").gameObject;
        // The price label is a child of the buy button, so it shows and hides with it.
        t.priceTxt = Art.Text("Price", t.buyButton.transform);
        t.secretSkinUI = Art.Obj("Secret", table);
        t.editButton = Art.Button("Edit", table, t, "OnClickEditSkin").gameObject;
        t.playEditableButton = Art.Button("PlayEdited", table, t, "OnClickPlayWithSkin").gameObject;
        t.unlockEditableSkinButton = Art.Button("UnlockEditable", table, t, "OnClickUnlockEditableSkin").gameObject;
        // Only worlds with at least one item get a table, each world once, in ascending enum
        // order; the direct cast throws if the resource is of another type.
        var worlds = ((MarketContentHolder)Resources.Load("MarketContentHolder")).items.Select(i => i.worldType).Distinct().OrderBy(w => w);
        t.skinTables = worlds.Select(w =>
        {
            // Each table is its own snap scroll, named after the world, and the content layout
            // made by Scroll becomes mTable.
            var scroll = Scroll("Skins " + w, table);
            return new TableBySkinType
            {
                worldType = w, scroll = scroll, mTable = scroll.content.GetComponent<HorizontalLayoutGroup>(), titleName = "world_" + w,
                icon = Art.Sprite("world_" + w), worldBackgroundColor = worldColors[(int)w % worldColors.Length],
            };
        }).ToList();

        BuildMachine();
        // Built after the shop because the editor's back button targets this MarketController.
        BuildSkinEditor(m);

        // Sits at the scene root; its button starts hidden and shares the shop's grey-scale
        // shader, so this must come after the shaders above.
        var powers = Art.Obj<SpecialHabilitiesManager>("SpecialHabilities");
        var button = Art.Button("PowerButton", powers.transform, powers, "OnClickExecutePower");
        powers.powerButton = button.gameObject;
        powers.buttonSprite = button.GetComponent<Image>();
        powers.powerBackgroundSprite = Art.Image("Background", button.transform);
        powers.powerNameButton = Art.Text("Name", button.transform);
        powers.greyScaleShader = m.greyScaleShader;
        powers.colorShader = Shader.Find("Unlit/Texture");
        button.gameObject.SetActive(false);

        Art.Obj<SkinChallengesController>("SkinChallenges").medalSprite = Art.Sprite("medal");
        var secret = Art.Obj<SecretSkinsController>("SecretSkins");
        secret.group = secret.gameObject.AddComponent<CanvasGroup>();
        secret.selectButton = Art.Obj("Select", secret.transform);
        secret.secretSkinCube = Art.Obj("SecretCube", null, false);
        secret.secretSkinCube.AddComponent<MeshRenderer>();
        secret.adsHelper = Art.Obj<RewardVideoButton>("SecretVideo", secret.transform);
        secret.adsHelper.videoType = VideoType.SECRETSKIN;
    }

    // A snap scroll whose pages are the children of its content (a horizontal layout).
    static HorizontalScrollSnap Scroll(string name, Transform parent)
    {
        var s = Art.UI<HorizontalScrollSnap>(name, parent);
        s.content = Art.UI<HorizontalLayoutGroup>("Content", s.transform).transform;
        return s;
    }

    static void BuildMachine()
    {
        // The machine panel sits at the scene root; its inner Panel, card, skin parent and both
        // messages start hidden.
        var mp = Art.UI<MachinePanel>("Machine", null);
        mp.panel = Art.Obj("Panel", mp.transform, false);
        var panel = mp.panel.transform;
        mp.group = mp.panel.AddComponent<CanvasGroup>();
        mp.backButton = Art.Button("Back", panel, mp, "OnClickBack").gameObject;
        mp.useButton = Art.Button("Use", panel, mp, "UseMachine").gameObject;
        mp.selectButton = Art.Button("Select", panel, mp, "OnClickSelect").gameObject;
        // One clip, usarFixed, four seconds long; with playAutomatically off it plays only when
        // code starts it.
        mp.machineAnim = Art.Animation(Art.Obj("Machine", panel), ("usarFixed", 4f));
        mp.machineAnim.playAutomatically = false;
        mp.skinCard = Art.Obj("Card", panel, false);
        mp.card = mp.skinCard.AddComponent<Animator>();
        mp.skinName = Art.Text("SkinName", mp.skinCard.transform);
        mp.powerName = Art.Text("PowerName", mp.skinCard.transform);
        mp.cardBackground = Art.Image("Background", mp.skinCard.transform);
        mp.cardInteriorBackground = Art.Image("Interior", mp.skinCard.transform);
        mp.skinParent = Art.Obj("Skin", panel, false).transform;
        // A straight line from (0,0) to (1,1): evaluating it gives back its input, so 0.25 gives
        // 0.25 and the eased motion stays linear.
        mp.easeCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        mp.noSkinsMessage = Art.Obj("NoSkins", panel, false);
        mp.newWorldMessage = Art.Obj("NewWorld", panel, false);
        // The world item is added to a plain child of the new-world message, with the same parts
        // as a WorldTab prefab.
        mp.worldItem = Assets.WorldTab(Art.Obj("World", mp.newWorldMessage.transform));
        Art.Button("PlayStory", mp.newWorldMessage.transform, mp, "OnClickGoToPlayHistory");
    }

    // The editor's preview (turned by dragging), its way back to the shop, one button per base model,
    // the confirmation that changing the model resets the texture, and the settings window it closes.
    static void BuildSkinEditor(MarketController market)
    {
        var editor = Art.Obj<SkinEditor>("SkinEditor");
        editor.editableSkinsData = Assets.EditableSkins;
        editor.window = Art.Obj("Window", editor.transform, false);
        editor.previewParent = Art.Obj("Preview", editor.window.transform).transform;
        Art.UI<DragZone>("DragZone", editor.window.transform);
        // Needs the MarketController passed in, which is why BuildMarket builds the editor after
        // the shop.
        Art.Button("Back", editor.window.transform, market, "ShowMarketFromEditor");

        var reset = Art.Obj<ResetTextureWindow>("ResetTexture");
        reset.background = Art.Image("Background", reset.transform);
        reset.window = Art.Obj("Window", reset.transform, false);
        Art.Button("Confirm", reset.window.transform, reset, "ConfirmeChangeSkin");
        Art.Button("Cancel", reset.window.transform, reset, "OnHideWindow");
        // One button per editable skin, named by id (id 2 gives "Model 2"), all handled by the
        // reset window's OnShowWindow and given that id as the extra argument.
        foreach (var skin in Assets.EditableSkins)
            Art.Button("Model " + skin.id, editor.window.transform, reset, "OnShowWindow", skin.id);

        var settings = Art.Obj<SkinSettingsWindow>("SkinSettings");
        settings.background = Art.Image("Background", settings.transform);
        settings.window = Art.Obj("Window", settings.transform, false);
        Art.Button("Close", settings.window.transform, settings, "OnHideWindow");
    }

    static void WireMarket()
    {
        // Art.Find must reach both the panel from BuildMachine and the banner from BuildMenu, so
        // this runs after both builders.
        Art.Find<MachinePanel>().machineBanner = Art.Find<CardsMachineBanner>();
    }
}

public static partial class Assets
{
    // A shop card: the model sits four levels below the table's scroll (scroll, content, card, holder),
    // as MarketItem.SetCenterScale lifts the holder up to the scroll.
    static GameObject Card()
    {
        var card = Art.Prefab("SkinCard");
        card.AddComponent<RectTransform>();
        var item = card.AddComponent<MarketItem>();
        item.newSkinIcon = UIPart<Image>(card, "New");
        item.charParent = UIPart<RectTransform>(UIPart<RectTransform>(card, "Holder").gameObject, "Character");
        return card;
    }

    static GameObject WorldTab()
    {
        var tab = Art.Prefab("WorldTab");
        tab.AddComponent<RectTransform>();
        return WorldTab(tab).gameObject;
    }

    public static WorldItem WorldTab(GameObject tab)
    {
        var w = tab.AddComponent<WorldItem>();
        w.border = Child(tab, "Border", false);
        w.background = UIPart<Image>(tab, "Background");
        w.worldIcon = UIPart<Image>(tab, "Icon");
        w.title = UIPart<Text>(tab, "Title");
        w.alertIcon = Child(tab, "Alert", false);
        w.skinsCount = UIPart<Text>(tab, "Count");
        return w;
    }

    static T UIPart<T>(GameObject parent, string name) where T : Component
    {
        var g = Child(parent, name);
        var rect = g.AddComponent<RectTransform>();
        // A Graphic such as Image or Text draws through a CanvasRenderer, so one is added only for
        // those types.
        if (typeof(Graphic).IsAssignableFrom(typeof(T))) g.AddComponent<CanvasRenderer>();
        // For RectTransform, or a base of it such as Transform, the as-cast succeeds and the rect
        // itself is returned; any other T is added. UIPart<Image>, for example, adds the Image
        // after the CanvasRenderer.
        return rect as T ?? g.AddComponent<T>();
    }
}
