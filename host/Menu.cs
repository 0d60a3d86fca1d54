/*
 * Builds the menu side of the scene in two passes. BuildMenu creates each piece (every banner, the
 * four-page menu, the HUD, the windows and the managers) and runs it through Dress. Dress reads
 * the piece's MenuPieces entry, makes the listed objects and buttons, and then gives each
 * remaining empty public art field a placeholder of its type. Buttons are not wired there: Dress
 * queues them in menuWires. WireMenu, run after the other builders, puts the page windows into
 * their pages and connects each queued button to its handler. The Assets half registers a clip
 * table with one blank clip per name in Sounds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

// The menu side of scene 1: the four menu pages, every banner, the finish window, the HUD, the popups and
// the managers around them, with the Inspector's fields and buttons.
public static partial class Scenes
{
    // Buttons and objects each piece holds, as "field:Handler" ("Class.Handler" for a handler of another
    // piece, wired in WireMenu), a plain "field" for an object, "!" for one that starts hidden and "*" for
    // a button that flickers (ButtonSpriteFlick). Fields not named here get blank placeholders (Fill).
    static readonly Dictionary<Type, string> MenuPieces = new Dictionary<Type, string>
    {
        [typeof(CancelRachaBanner)] = "button:ConfirmLoseRachaWindow.OnShowWindow",
        [typeof(CardsMachineBanner)] = "button*:ClickOpen",
        [typeof(CompleteHistoryQuestWithVideoBanner)] = "videoButton:OnClickComplete",
        [typeof(CompletedHistoryQuestBanner)] = "button:PlayNextButton menu:HideRetarded",
        [typeof(CompletedSecretQuestBanner)] = "button:HideRetarded",
        [typeof(ContinueToMenuBanner)] = "button:OnClickButton",
        [typeof(DuplicateDiamondsBanner)] = "button:OnClickDuplicate",
        [typeof(FailedHistoryQuestBanner)] = "button:ClickResetyQuest",
        [typeof(FailedSecretQuestBanner)] = "button:ClickResetyQuest",
        [typeof(FailedSkinChallengeQuestBanner)] = "button:ClickResetyQuest",
        [typeof(FindingOpponentBanner)] = "button:StartOnlineWindow.TryStopFindMatch",
        [typeof(HistoryLockedVideoBanner)] = "videoButton*:OnClickVideo",
        [typeof(HistoryModeBanner)] = "playButton:ClickPlayHistory",
        [typeof(HistoryModeNotInCurrentScenarioBanner)] = "button:OnClick",
        [typeof(LeftDiamondsForMachineBanner)] = "button:OnClickGoToMachine",
        [typeof(LostOnlineChallengeBanner)] = "nextButton:StartOnlineWindow.FindAnotherOpponentFromFinishBanner",
        [typeof(NewGameBanner)] = "button:OnClickDownload",
        [typeof(PlayNextOnlineChallengeBanner)] = "videoButton*:OnClickTakeVideoReward takeButton:OnClickTakeReward " +
            "helpOnlineButton:UnlockOnlineInfoWindow.OnShowWindow needCompleteHistoryMode:OnClickContinueHistoryMode",
        [typeof(PlayOnlineChallengeBanner)] = "button:StartOnlineWindow.FindAnotherOpponentFromFinishBanner",
        [typeof(PlayRecordBanner)] = "button:TrainingManager.StartPlaying leaderboardConnectedButton:OnClickLeaderboard leaderBoardNotConnectedButton:OnClickConnect",
        [typeof(SharePhotoBanner)] = "shareButton:SharePhoto",
        [typeof(SkinChallengeVideoBanner)] = "button:OnClickVideo",
        [typeof(TakeFreeDiamondsBanner)] = "button*:OnClickOpen",
        [typeof(TakeFreeDiamondsVideoBanner)] = "videoButton*:OnClickVideo",
        [typeof(UnlockSecretSkinChallengeBanner)] = "button:OnClickPlay",
        [typeof(FinishWindow)] = "!window play:OnClickPlayButton skins:GoToSkinsPageFromFinishWindow !skinChallengeButton:SkinChallengeVideoBanner.OnClickVideo",
        [typeof(PlayingHistoryWindow)] = "!window",
        [typeof(RateWindow)] = "!window rate:RateGame close:OnHideWindow",
        [typeof(TrophiesInfoWindow)] = "!window close:OnHideWindow",
        [typeof(SettingsController)] = "!window close:OnHideWindow soundButton:OnClickSoundButton musicButton:OnClickMusicButton " +
            "shadowsButton:OnClickShadowsButton gplayButtonSprite:OnClickGplayButton !languageButtons !creditsPanel !inputNamePanel " +
            "!backButton:CloseCurrentPanel language:OnClickLanguageButton credits:OnClickCreditsButton editName:ShowEditNamePanel " +
            "updateName:OnClickUpdateName profile:OnClickLoadMyProfile moreGames:ClickMoreGamesButton privacy:ClickPrivacy",
        [typeof(MenuManager)] = "menuBar windows trophiesPanel:TrophiesInfoWindow.OnShowWindow currencyPanel legendarysPanel " +
            "rankingsButton:OnlineRankingsWindow.OnShowWindow settingsButton:SettingsController.OnShowWindow moreGamesButton:OnClickMoreGames " +
            "showAd:OnClickShowAd leaderboards:GameController.OnShowLeaderboard",
        [typeof(HUDController)] = "!explosionUI !illuminatiUI !opponentDiedSprite !playingTimer !cuentaAtrasLbl !sideArrowHelper",
        [typeof(PauseController)] = "!pauseButton",
        [typeof(WaitingServerPanel)] = "!panel",
        [typeof(TutorialHand)] = "!hand",
    };

    /// <summary>
    /// Every button Dress makes, paired with the piece that owns it and its handler text; BuildMenu
    /// fills this list and WireMenu drains it once the handler classes exist.
    /// </summary>
    static readonly List<(Button button, Component owner, string handler)> menuWires = new List<(Button, Component, string)>();

    static void BuildMenu()
    {
        var canvas = Art.Obj("Canvas").transform;
        // Emptied first so that a second BuildMenu does not wire buttons left from an earlier
        // build.
        menuWires.Clear();

        // The banners: one of each kind, parked hidden under the manager until a window shows it.
        var bm = Art.Obj<BannersManager>("BannersManager", canvas);
        bm.bannersParent = Art.UI<VerticalLayoutGroup>("bannersParent", bm.transform);
        // Takes every class that derives, at any depth, from BannerBase in its assembly, in name
        // order, so the list order is alphabetical and the same on every run.
        foreach (var type in typeof(BannerBase).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(BannerBase))).OrderBy(t => t.Name))
        {
            var g = Art.UI<CanvasRenderer>(type.Name, bm.bannersParent.transform, false).gameObject;
            bm.banners.Add(Dress((BannerBase)g.AddComponent(type)));
        }
        // Returns the first banner of type T, subclasses included; First throws if no banner of
        // that type was built.
        T Banner<T>() where T : BannerBase => bm.banners.OfType<T>().First();
        Banner<CompleteHistoryQuestWithVideoBanner>().adsHelper.videoType = VideoType.COMPLETEQUEST;
        Banner<HistoryLockedVideoBanner>().adsHelper.videoType = VideoType.UNLOCKPACK;
        Banner<DuplicateDiamondsBanner>().manager.videoType = VideoType.DUPLICATE;
        // The video present's button sits in the object that its banner shows and hides.
        var video = Banner<TakeFreeDiamondsVideoBanner>();
        // Here button is a fill-pass placeholder; false keeps the video button's local position,
        // size and scale, now relative to it.
        video.videoButton.transform.SetParent(video.button.transform, false);
        // Seven streak steps, as the streak loot table (ChestController) has.
        var streak = Banner<PlayNextOnlineChallengeBanner>();
        for (int i = 0; i < 7; i++)
        {
            var medal = Art.Image("medal", Art.Image("medalBack" + i, streak.transform).transform);
            medal.gameObject.AddComponent<Animator>();
            streak.medals.Add(medal);
        }

        // The menu: a bar of four buttons over a scroll of four pages (in page id order); the play page is
        // the training window, the other pages' windows are built by their parts.
        var menu = Dress(Art.Obj<MenuManager>("MenuManager", canvas));
        // menu.windows already exists because MenuPieces lists it as a plain object, so Dress made
        // it.
        menu.windowsScroll = Art.UI<VerticalScrollSnap>("windowsScroll", menu.windows.transform);
        menu.windowsScroll.content = Art.UI<RectTransform>("content", menu.windowsScroll.transform);
        // Pages are made in the enum's value order and named after its members, so indexing pages
        // by (int)PLAY needs the values to run 0, 1, 2, 3, and WireMenu later finds each page by
        // that name.
        var pages = Enum.GetNames(typeof(MainMenuOption)).Select(n => Art.UI<RectTransform>(n, menu.windowsScroll.content)).ToList();
        var training = pages[(int)MainMenuOption.PLAY].gameObject.AddComponent<TrainingManager>();
        // Created before Dress(training) so that the fill pass finds playingUI set and keeps it;
        // it starts hidden, and the ScoreManager's parts go inside it below.
        training.playingUI = Art.UI<RectTransform>("playingUI", canvas, false).gameObject;
        Dress(training);
        foreach (MainMenuOption option in Enum.GetValues(typeof(MainMenuOption)))
        {
            // Each bar button is given the option's number as the extra argument for ChangeWindow.
            var button = Art.Button(option.ToString(), menu.menuBar.transform, menu, "ChangeWindow", (int)option);
            var alert = Art.Image("alert", button.transform);
            alert.gameObject.SetActive(false);
            menu.menuWindows.Add(new MainMenuWindow
            {
                id = (int)option, option = option, menubarButton = button, menuButtonAlert = alert,
                alertText = Art.Text("alertText", alert.transform), text = Art.Text("text", button.transform),
                script = option == MainMenuOption.PLAY ? training : null, backgroundColor = Color.white, arrows = Array.Empty<GameObject>(),
            });
        }
        // OnChangeBackgroundColor keeps the skins page's world colour in menuWindows[0].
        menu.menuWindows.Sort((a, b) => (a.option == MainMenuOption.SKINS ? -1 : a.id).CompareTo(b.option == MainMenuOption.SKINS ? -1 : b.id));
        menu.currentWindow = menu.menuWindows.Find(w => w.option == MainMenuOption.PLAY);

        var currency = Art.Obj<VirtualCurrency>("VirtualCurrency", canvas);
        // The three labels sit inside panels that Dress made for MenuManager from its MenuPieces
        // entry.
        currency.currencyLabel = Art.Text("currencyLabel", menu.currencyPanel.transform);
        currency.trophiesLabel = Art.Text("trophiesLabel", menu.trophiesPanel.transform);
        currency.legendaryTrophiesLabel = Art.Text("legendaryTrophiesLabel", menu.legendarysPanel.transform);

        // The run's HUD; the record run's labels sit in the training window's playing UI.
        var hud = Dress(Art.Obj<HUDController>("HUD", canvas));
        hud.camera2D = Art.Obj<Camera>("camera2D", hud.transform);
        // With under set, every listed or filled child of the ScoreManager goes into the training
        // window's playingUI rather than onto the ScoreManager's own object.
        Dress(Art.Obj<ScoreManager>("ScoreManager", hud.transform), under: training.playingUI.transform);
        Dress(Art.Obj<PauseController>("PauseController", hud.transform));

        Dress(Art.Obj<FinishWindow>("FinishWindow", canvas));
        var quest = Dress(Art.Obj<PlayingHistoryWindow>("PlayingHistoryWindow", canvas));
        // HistoryCurrentQuestBanner has no MenuPieces entry, so it holds only fill-pass
        // placeholders; the story manager below shares this same banner.
        quest.banner = Banner<HistoryCurrentQuestBanner>();

        // Story mode: one quest info per quest kind, six quest buttons (a pack's quests) in the story banner.
        var history = Dress(Art.Obj<HistoryManager>("HistoryManager", canvas));
        history.banner = quest.banner;
        // One QuestInfo per quest type: a value X gives the key quest_x in lower case and the
        // sprites medal_X and icon_X.
        foreach (HistoryQuestType type in Enum.GetValues(typeof(HistoryQuestType)))
            history.questsInfo.Add(new QuestInfo { type = type, descriptionKey = "quest_" + type.ToString().ToLowerInvariant(), medalIcon = Art.Sprite("medal_" + type), questIcon = Art.Sprite("icon_" + type) });
        // Six buttons, quest1 to quest6, each with a price label, an animated medal and a type
        // icon, placed under the story banner.
        for (int i = 1; i <= 6; i++)
        {
            var item = Art.UI<RectTransform>("quest" + i, Banner<HistoryModeBanner>().transform).gameObject;
            var medal = Art.Image("medal", item.transform);
            medal.gameObject.AddComponent<Animator>();
            history.currentLevels.Add(new HistoryButtonQuest { item = item, priceTxt = Art.Text("price", item.transform), medal = medal, questTypeIcon = Art.Image("questTypeIcon", item.transform) });
        }

        var settings = Dress(Art.Obj<SettingsController>("SettingsController", canvas));
        // Moves the fill-pass name field into the name panel, which starts hidden, so the field
        // shows only with that panel.
        settings.playerNameInput.transform.SetParent(settings.inputNamePanel.transform, false);
        settings.sybevelGplayURL = "https://play.google.com/store/apps/developer?id=example";
        foreach (var flag in new[] { "es", "us", "fr", "de", "it", "br", "mx", "gb" }) settings.flags.Add(Art.Sprite(flag));
        // Languages come from the first line of the localization data file, split on commas with
        // the first column dropped: a header of Key,English,Spanish gives the buttons English and
        // Spanish. An empty file makes First throw.
        foreach (var language in File.ReadLines(I2.Loc.LocalizationManager.DataPath).First().Split(',').Skip(1))
            Art.Button(language, settings.languageButtons.transform, settings, "OnClickChangeLanguage", language);

        var hand = Dress(Art.Obj<TutorialHand>("TutorialHand", canvas));
        hand.handImage = Art.Image("handImage", hand.hand.transform);
        hand.anim = Art.Animation(hand.gameObject, ("animTouch", 1f), ("sideArrowAnim", 1f), ("sideArrowAnimLeft", 1f));
        // One named reference point under the canvas for each HandPosition value.
        foreach (HandPosition position in Enum.GetValues(typeof(HandPosition)))
            hand.handDatas.Add(new HandData { position = position, reference = Art.UI<RectTransform>("hand_" + position, canvas) });

        var music = Dress(Art.Obj<MusicManager>("MusicManager", canvas));
        music.gameObject.AddComponent<AudioSource>();
        // Not passed through Dress, so none of its fields get placeholders.
        Art.Obj<SocialManager>("SocialManager", canvas);
        Dress(Art.Obj<WaitingServerPanel>("WaitingServerPanel", canvas));
        Dress(Art.Obj<LoadingPanel>("LoadingPanel", canvas));
        Dress(Art.Obj<RateWindow>("RateWindow", canvas));
        Dress(Art.Obj<TrophiesInfoWindow>("TrophiesInfoWindow", canvas));
    }

    /// <summary>
    /// Runs after every builder, because both the page windows and the handler classes must exist
    /// before they can be found.
    /// </summary>
    static void WireMenu()
    {
        var menu = Art.Find<MenuManager>();
        // Each page's window (the diamond shop, the duel lobby, the skin shop) is built inside its page, as
        // the scene holds it, so that its buttons are live only while the menu shows.
        foreach (var w in menu.menuWindows.Where(w => w.script == null))
        {
            // The SHOP and ONLINE pages get their own windows; any other page without a script,
            // which here is SKINS, gets the MarketController.
            w.script = w.option switch
            {
                MainMenuOption.SHOP => Art.Find<IAPManager>(),
                MainMenuOption.ONLINE => Art.Find<OnlineWindow>(),
                _ => (WindowBase)Art.Find<MarketController>(),
            };
            // Finds the page by the option's name, as BuildMenu named it; false keeps the window's
            // local layout values.
            w.script.transform.SetParent(menu.windowsScroll.content.Find(w.option.ToString()), false);
        }
        foreach (var (button, owner, handler) in menuWires)
        {
            // A dot splits the class from the handler. In ConfirmLoseRachaWindow.OnShowWindow the
            // dot is at 22, which gives the class ConfirmLoseRachaWindow and the handler
            // OnShowWindow. ClickOpen has no dot (-1), so the owner is the target and Substring(0)
            // keeps the whole name.
            var dot = handler.IndexOf('.');
            var target = dot < 0 ? owner : Built(handler.Substring(0, dot));
            // A null target means Built found no component of that class; the button is then left
            // unwired and only a warning is logged.
            if (target != null) Art.Wire(button, target, handler.Substring(dot + 1));
            else Debug.LogWarning("[host] no " + handler.Substring(0, dot) + " for the button " + button.name);
        }
    }

    // The first built component of the game's class of that name.
    public static Component Built(string className) =>
        (Component)typeof(Art).GetMethod(nameof(Art.Find)).MakeGenericMethod(typeof(MenuManager).Assembly.GetType(className)).Invoke(null, null);

    // Makes the piece's objects and buttons (MenuPieces), then fills its remaining art fields; children go
    // under its "window" when it has one, or under the given parent.
    static T Dress<T>(T piece, Transform under = null) where T : Component
    {
        // A type without an entry gets only the fill pass; the lookup uses the runtime type, so a
        // subclass does not inherit its base's entry.
        MenuPieces.TryGetValue(piece.GetType(), out var listed);
        var fields = piece.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
        FieldInfo Field(string name) => fields.FirstOrDefault(f => f.Name == name);
        // The given parent wins. Otherwise children go under the piece's live window object,
        // except the window itself, which goes under the piece; each spec lists !window first so
        // that the later parts find it.
        Transform Parent(string name) => under ?? (name != "window" && Field("window")?.GetValue(piece) is GameObject w && w != null ? w.transform : piece.transform);
        foreach (var token in (listed ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            // "!skinChallengeButton:SkinChallengeVideoBanner.OnClickVideo" gives the name
            // skinChallengeButton, the handler SkinChallengeVideoBanner.OnClickVideo and active
            // false; "button*:ClickOpen" gives the name button, a flicker and active true.
            var parts = token.TrimStart('!').Split(':');
            var name = parts[0].TrimEnd('*');
            var field = Field(name);
            bool active = token[0] != '!';
            if (parts.Length == 1)
            {
                // A plain name must match a public field of the piece; otherwise field is null and
                // this line throws.
                field.SetValue(piece, Placeholder(field.FieldType, name, Parent(name), active));
                continue;
            }
            // The button is made and queued even when no field has its name; field?. below then
            // sets nothing.
            var button = Art.UI<Button>(name, Parent(name), active);
            menuWires.Add((button, piece, parts[1]));
            if (parts[0].EndsWith("*"))
            {
                var flick = button.gameObject.AddComponent<ButtonSpriteFlick>();
                flick.button = button;
                // The flicker is dressed as well, and every ButtonSpriteFlick field of the piece
                // gets it, so with two starred buttons the last one wins.
                Dress(flick);
                foreach (var f in fields.Where(f => f.FieldType == typeof(ButtonSpriteFlick))) f.SetValue(piece, flick);
            }
            // A GameObject field gets the button's object, and any other field gets the button's
            // component of that type. If there is no such component, the field stays empty and the
            // fill pass gives it a placeholder.
            field?.SetValue(piece, field.FieldType == typeof(GameObject) ? button.gameObject : button.GetComponent(field.FieldType));
        }
        // Transforms are left out: such fields point at things elsewhere or are set while playing.
        foreach (var f in fields.Where(f => f.FieldType != typeof(Transform) && (f.GetValue(piece) == null || f.GetValue(piece) is UnityEngine.Object o && o == null)))
        {
            // A destroyed Unity object compares equal to null, so it is refilled too; each
            // RewardVideoButton field gets its own component on the piece's object.
            var made = f.FieldType == typeof(RewardVideoButton) ? piece.gameObject.AddComponent<RewardVideoButton>() : Placeholder(f.FieldType, f.Name, Parent(f.Name), true);
            // Placeholder returns null for types it cannot make, such as strings, and those fields
            // stay as they were.
            if (made != null) f.SetValue(piece, made);
        }
        return piece;
    }

    static readonly MethodInfo UIMaker = typeof(Art).GetMethod(nameof(Art.UI));

    // A blank placeholder for an Inspector field of an art or UI type; null for other types.
    static object Placeholder(Type type, string name, Transform parent, bool active)
    {
        if (type == typeof(Sprite)) return Art.Sprite(name);
        if (type == typeof(AudioClip)) return Art.Sound(name);
        bool asObject = type == typeof(GameObject);
        // GameObject and Transform fields are made as RectTransforms, and a GameObject field gets
        // the object itself back.
        if (asObject || type == typeof(Transform)) type = typeof(RectTransform);
        // Only non-abstract UI behaviours (Image, Text, Button and the like), RectTransform,
        // CanvasGroup and Animator are made; any other type gives null.
        if (type.IsAbstract || !(typeof(UIBehaviour).IsAssignableFrom(type) || type == typeof(RectTransform) || type == typeof(CanvasGroup) || type == typeof(Animator)))
            return null;
        var made = (Component)UIMaker.MakeGenericMethod(type).Invoke(null, new object[] { name, parent, active });
        return asObject ? made.gameObject : made;
    }
}

public static partial class Assets
{
    // Every clip the code plays, by group, each a blank sound.
    static readonly Dictionary<string, string> Sounds = new Dictionary<string, string>
    {
        ["hud"] = "tap openPopUp closePopUp buy bell lose palanca cardsMachine generatedCard newskinprepare winMachine confeti " +
            "paper_fall cameraShot openCofre appearOpponent beep draw powerPrepared",
        ["Effects"] = "takeDiamonds diamond boton taskCompleted CrecerTerreno abduction aterrizar bitExplosion bitTransform crashTrain " +
            "crunch earthQuake electricExplode1 frozen kameha krakenHit laser_shot rasenganAttack rasenganPrepare rayo scare scream " +
            "shootFire swoosh_0 swoosh_01 sword",
        ["Characters"] = "Atropello CreeperExplode CreeperMecha Fall apeGrow apple charge_energy childJump crossbow destroyObstacle dirt " +
            "fly_end_swoosh fly_start_swoosh ichi jump magic_appear papyru robotic_transform skate slingshot start_magic_attack " +
            "sword_attack sword_finish sword_gyro teleport maui scifi_teleport scifi_teleport_appear smoke_bomb createBubble " +
            "breakBubble apeStep splash",
        ["ambient"] = "catapult crowd",
    };

    /// <summary>
    /// Makes one group per key of Sounds and one item per space-separated name, each item holding a
    /// single blank clip; "ambient", for example, gives a group with the items catapult and crowd.
    /// The holder is registered as AudioContentHolder for Resources to hand out.
    /// </summary>
    static void BuildAudio()
    {
        var holder = ScriptableObject.CreateInstance<AudioContentHolder>();
        foreach (var (group, names) in Sounds)
        {
            var g = new CustomAudioClipGroup { groupName = group };
            foreach (var name in names.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                var item = new CustomAudioClipItem { itemName = name };
                item.clips.Add(new CustomAudioClip { clip = Art.Sound(name) });
                g.clipItems.Add(item);
            }
            holder.aGroups.Add(g);
        }
        Resources.Register("AudioContentHolder", holder);
    }
}
