using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;

// The online and store windows: the duel's lobby, search and intro, emojis, rankings and profiles, the
// streak's chest and cancel, the presents and the diamond shop, with their buttons wired to the handlers.
public static partial class Scenes
{
    const int EmojiCount = 4;

    static void BuildOnline()
    {
        var ui = Art.Obj("OnlineUI").transform;

        // Menu page 1: the duel lobby. Its play button starts the search.
        var lobby = Page<OnlineWindow>("OnlineWindow", ui);
        Art.Button("play", lobby.transform, lobby, "PlayOnline");

        // The search and the intro of a duel; the random-skin cube stands in the world.
        var start = Art.Obj<StartOnlineWindow>("StartOnlineWindow", ui);
        Fill(start, start.transform, "!window");
        start.bannersParent = Art.UI<VerticalLayoutGroup>("banners", start.window.transform);
        Fill(start, start.window.transform, "!playersDataEmojis");
        Fill(start, start.playersDataEmojis.transform, "startEmoji1", "startEmoji2", "crowns1", "crowns2", "medals1", "medals2", "background1", "background2");
        start.randomSkinObject = Art.Obj("randomSkinItem", null, false);

        // The older duel screen: the game still resets its score board and places the avatars through it.
        var versus = Popup<VersusWindow>("VersusWindow", ui, null);
        versus.cancelButton = Art.Button("cancel", versus.window.transform, versus, "OnClickCancelMatch").gameObject;
        versus.cancelButton.AddComponent<BoxCollider>();
        Fill(versus, versus.window.transform, "yourSkinParent", "opponentSkinParent", "defaultPhoto", "waitingVsMusic", "!winFlakes");

        // Rankings, with their tabs, and the line each entry gets (pressing it opens that player's profile).
        var rankings = Popup<OnlineRankingsWindow>("OnlineRankingsWindow", ui, "OnHideWindow");
        var w = rankings.window.transform;
        rankings.parent = Art.UI<VerticalLayoutGroup>("lines", w);
        rankings.localButton = Art.Button("local", w, rankings, "ClickShowLocal").GetComponent<Image>();
        rankings.globalButton = Art.Button("global", w, rankings, "ClickShowGlobal").GetComponent<Image>();
        rankings.trophiesButton = Art.Button("trophies", w, rankings, "ChangeRankingsToTrophies").GetComponent<Image>();
        rankings.crownsButton = Art.Button("crowns", w, rankings, "ChangeRankingsToCrown").GetComponent<Image>();
        Fill(rankings, w, "banner", "crownBackground", "!menuButtonAlert", "normalSprite", "pressedSprite", "normalSmallSprite", "pressedSmallSprite", "trophiesBanner", "crownsBanner");
        rankings.linePrefab = Art.Prefab("RankingLine");
        rankings.linePrefab.AddComponent<RectTransform>();
        foreach (var n in new[] { "number", "name", "trophies" }) Art.Text(n, rankings.linePrefab.transform);
        Art.Image("flag", rankings.linePrefab.transform);
        var line = rankings.linePrefab.AddComponent<RankingLine>();
        Fill(line, line.transform, "icon", "trophie", "crown");
        rankings.linePrefab.AddComponent<CanvasRenderer>();
        rankings.linePrefab.AddComponent<Image>();
        // Bound to the line itself (not through Art.Wire), so that each copy of the prefab opens its own player.
        rankings.linePrefab.AddComponent<Button>().onClick.AddListener(line.OnClickLine);

        var account = Popup<AccountInfoWindow>("AccountInfoWindow", ui, "OnHideWindow");
        Fill(account, account.window.transform, "crownsLabel", "trophiesLabel", "diamondsLabel", "totalMatchesLabel", "wonMatchesLabel",
            "victoryPercentLabel", "skinsAmountLabel", "nameLabel", "profilePicture", "defaultImage", "flagIcon");

        var connect = Popup<OnlineConnectWindow>("OnlineConnectWindow", ui, null);
        Fill(connect, connect.window.transform, "connectButton");
        Popup<UnlockOnlineInfoWindow>("UnlockOnlineInfoWindow", ui, "OnHideWindow");
        var lose = Popup<ConfirmLoseRachaWindow>("ConfirmLoseRachaWindow", ui, "OnHideWindow");
        Art.Button("confirm", lose.window.transform, lose, "ConfirmCancelRacha");

        // The emoji bar of a duel: one button per emoji, and the bubbles beside the two players.
        var emojis = Art.Obj<EmojisManager>("EmojisManager", ui);
        Fill(emojis, emojis.transform, "!emojisPanel", "!sentEmoji", "!receivedEmoji", "deadSprite", "disconnectedSprite", "enabledEmojisSprite", "disabledEmojisSprite");
        emojis.emojisStateImage = Art.Button("emojisState", emojis.transform, emojis, "ChangeEmojisState").GetComponent<Image>();
        Art.Button("bar", emojis.emojisPanel.transform, emojis, "OnClickBar");
        emojis.emojisBar = Art.UI<RectTransform>("emojisBar", emojis.emojisPanel.transform);
        foreach (var bubble in new[] { emojis.sentEmoji, emojis.receivedEmoji })
        {
            bubble.AddComponent<RectTransform>();
            Art.Image("background", bubble.transform);
            Art.Image("emoji", bubble.transform);
        }
        emojis.appearEmoji = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.7f, 1.2f), new Keyframe(1, 1));
        emojis.hideEmoji = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        emojis.emojis = Enumerable.Range(0, EmojiCount).Select(i =>
        {
            Art.Button("emoji" + i, emojis.emojisBar, emojis, "OnClickSendEmoji", i);
            return new Emoji { id = i, emojiSprite = Art.Sprite("emoji" + i), sounds = new[] { Art.Sound("emoji" + i) } };
        }).ToList();

        // The chest that opens with a present or the streak's prize.
        var chest = Art.Obj<ChestController>("ChestController", ui);
        Fill(chest, chest.transform, "!window");
        Fill(chest, chest.window.transform, "group", "background", "chest", "amountLabel");
        chest.chestAnim = Art.Animation(chest.chest, ("fillCofre", 1f), ("abrirCofre", 1f), ("cofreIdle", 1f));

        // The two timed presents: free, and with a video; the server sets their amounts and times.
        var presents = Art.Obj<PresentsController>("PresentsController", ui);
        Fill(presents, presents.transform, "!window");
        Art.Button("back", presents.window.transform, presents, "HideWindow");
        presents.presents = new[] { false, true }.Select((video, i) => new PresentOption { id = i, needVideo = video }).ToList();
        presents.adsHelper = presents.gameObject.AddComponent<RewardVideoButton>();
        presents.adsHelper.videoType = VideoType.DIAMONDS;

        // Menu page 0: the diamond shop, one buy button per pack of the server's data (with the store's price).
        var shop = Page<IAPManager>("IAPManager", ui);
        shop.validatorURL = ServerUrl.TrimEnd('/');
        var packs = Art.Obj("iaps", shop.transform);
        shop.iaps = JsonNode.Parse(System.IO.File.ReadAllText(GameServer.Server.DataFile))["iaps"].AsArray().Select((p, i) =>
        {
            UnityEngine.Purchasing.StandardPurchasingModule.Prices[(string)p["product"]] = (decimal)p["price"];
            var buy = Art.Button((string)p["product"], packs.transform, shop, "OnClickBuyIAP", i);
            return new IAPOption { id = i, package = (string)p["product"], diamonds = (int)p["diamonds"], priceLabel = Art.Text("price", buy.transform) };
        }).ToList();

        var bought = Popup<IAPBoughtWindowCOntroller>("IAPBoughtWindowCOntroller", ui, null);
        Fill(bought, bought.window.transform, "processingData", "succesfullData", "failedData");
        bought.continueButton = Art.Button("continue", bought.window.transform, bought, "HideWindow").gameObject;

        var transaction = Popup<ServerTransactionWindow>("ServerTransactionWindow", ui, null);
        Fill(transaction, transaction.window.transform, "msgLabel");
    }

    static void WireOnline()
    {
        var start = Art.Find<StartOnlineWindow>();
        start.gameCam = Camera.main ?? Art.Find<CameraMovement>()?.GetComponentInChildren<Camera>();
        // The in-game UI is the one the record run shows.
        start.playingUI = Art.Find<TrainingManager>()?.playingUI ?? Art.Obj("playingUI", start.transform, false);

        // The presents' banners show the same present objects (the editor sets them in the banners' Start).
        var presents = Art.Find<PresentsController>().presents;
        if (Art.Find<TakeFreeDiamondsBanner>() is TakeFreeDiamondsBanner free) (presents[0].banner, free.present) = (free, presents[0]);
        if (Art.Find<TakeFreeDiamondsVideoBanner>() is TakeFreeDiamondsVideoBanner video) (presents[1].banner, video.present) = (video, presents[1]);
        // The shop's packs are shown in its banner.
        if (Art.Find<IapsBanner>() is IapsBanner iaps) Art.Find<IAPManager>().transform.Find("iaps").SetParent(iaps.transform, false);
    }

    // Sets the named fields of c to blank placeholders of their types made under parent ("!name": inactive).
    static void Fill(Component c, Transform parent, params string[] names)
    {
        foreach (var n in names)
        {
            string name = n.TrimStart('!');
            bool active = name == n;
            var f = c.GetType().GetField(name);
            var t = f.FieldType;
            f.SetValue(c, t == typeof(GameObject) ? Art.Obj(name, parent, active)
                : t == typeof(Transform) ? Art.Obj(name, parent, active).transform
                : t == typeof(Sprite) ? Art.Sprite(name)
                : typeof(Texture).IsAssignableFrom(t) ? new Texture2D(4, 4, TextureFormat.ARGB32, false) { name = name }
                : t == typeof(AudioClip) ? Art.Sound(name)
                : typeof(Art).GetMethod("UI").MakeGenericMethod(t).Invoke(null, new object[] { name, parent, active }));
        }
    }

    // A popup: its script on an active object, its window (closed) with the dimmed background and, if named,
    // a close button wired to that handler.
    static T Popup<T>(string name, Transform parent, string close) where T : Component
    {
        var c = Art.Obj<T>(name, parent);
        Fill(c, c.transform, "!window");
        var window = (GameObject)typeof(T).GetField("window").GetValue(c);
        if (typeof(T).GetField("background") != null) Fill(c, window.transform, "background");
        if (close != null) Art.Button("close", window.transform, c, close);
        if (c is WindowBase b) b.bannersParent = Art.UI<VerticalLayoutGroup>("banners", window.transform);
        return c;
    }

    // A menu page: its script and the group its banners are shown in.
    static T Page<T>(string name, Transform parent) where T : WindowBase
    {
        var page = Art.UI<T>(name, parent);
        page.bannersParent = Art.UI<VerticalLayoutGroup>("banners", page.transform);
        return page;
    }
}
