using System;
using System.IO;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// Settings, sign-in and leaderboards, the diamond store, ads and analytics, from the scene the host builds.
public class SettingsTests
{
    // What the game logs (standard error) while the commands run.
    static string Logged(Game game, params string[] commands)
    {
        var old = Console.Error;
        var log = new StringWriter();
        Console.SetError(log);
        try { game.Do(commands); }
        finally { Console.SetError(old); }
        return log.ToString();
    }

    static GameServer.Account Account(Game game) => game.host.server.AccountOf(OnlineManager.instance.yourPlayer.ID);

    [Fact]
    public void SettingsAct()
    {
        using var game = Game.PastTutorial();
        var settings = SettingsController.instance;
        game.Do("click SettingsController.OnShowWindow", "click SettingsController.OnClickSoundButton",
            "click SettingsController.OnClickMusicButton", "click SettingsController.OnClickShadowsButton", "click EmojisManager.ChangeEmojisState");
        Assert.True(AudioManager.instance.mute);
        Assert.True(RailSoundManager.instance.GetComponent<AudioSource>().mute && WaterSoundManager.instance.GetComponent<AudioSource>().mute);
        Assert.True(!MusicManager.instance.musicEnabled && MusicManager.instance.GetComponent<AudioSource>().mute);
        Assert.Equal(LightShadows.None, WeatherController.instance.sideLight.shadows);
        Assert.False(EmojisManager.instance.emojisEnabled);

        game.Do("click SettingsController.OnClickCreditsButton");
        Assert.True(settings.creditsPanel.activeSelf && !settings.optionButtons.activeSelf);
        game.Do("click SettingsController.CloseCurrentPanel", "click SettingsController.ShowEditNamePanel", "type Hopper",
            "click SettingsController.OnClickUpdateName", "wait 0.5", "click SettingsController.ShowEditNamePanel", "type",
            "click SettingsController.OnClickUpdateName", "wait 0.5");
        Assert.Equal("Hopper", OnlineManager.instance.yourPlayer.name);
        Assert.Equal("Hopper", Account(game).name);

        Assert.True(RateWindow.instance.ShouldShow());
        RateWindow.instance.OnShowWindow();
        var log = Logged(game, "click SettingsController.ClickPrivacy", "click SettingsController.ClickMoreGamesButton", "click RateWindow.RateGame");
        Assert.Equal(3, log.Split('\n').Count(l => l.StartsWith("[Application] OpenURL http")));
        Assert.False(RateWindow.instance.ShouldShow());

        game.Do("click SettingsController.OnClickLanguageButton", "click SettingsController.OnClickChangeLanguage Spanish", "wait 2",
            "click SettingsController.OnShowWindow");
        Assert.Equal("Desconectado", SettingsController.instance.gplayStateLbl.text);
        Assert.Empty(EngineHost.Errors);
    }

    // Sound, music, shadows, emojis and the language come back on the next start from the saved prefs.
    [Fact]
    public void SettingsAreKeptAcrossStarts()
    {
        string prefs;
        using (var game = Game.PastTutorial())
        {
            prefs = game.prefs;
            game.Do("click SettingsController.OnShowWindow", "click SettingsController.OnClickSoundButton", "click SettingsController.OnClickMusicButton",
                "click SettingsController.OnClickShadowsButton", "click EmojisManager.ChangeEmojisState",
                "click SettingsController.OnClickLanguageButton", "click SettingsController.OnClickChangeLanguage Spanish", "wait 2");
        }
        using (new Game())
        {
            Assert.False(AudioManager.instance.mute);
            Assert.True(MusicManager.instance.musicEnabled);
            Assert.Equal("English", LocalizationManager.CurrentLanguage);
        }
        using var again = new Game(prefs);
        Assert.True(AudioManager.instance.mute && RailSoundManager.instance.GetComponent<AudioSource>().mute);
        Assert.False(MusicManager.instance.musicEnabled);
        Assert.Equal(LightShadows.None, WeatherController.instance.sideLight.shadows);
        Assert.False(EmojisManager.instance.emojisEnabled);
        Assert.Equal("Spanish", LocalizationManager.CurrentLanguage);
    }

    // Not signed in at the start: the leaderboard asks for the sign-in; the settings' button signs in (after a reload),
    // the leaderboard then opens and a bought skin reports its achievements once; the button signs out again.
    [Fact]
    public void SignInLeaderboardsAndAchievements()
    {
        using var game = Game.PastTutorial();
        Assert.Equal(SocialManager.GoogleState.NOTCONNECTED, SocialManager.instance.googleState);
        var log = Logged(game, "click GameController.OnShowLeaderboard");
        Assert.Contains("[PlayGames] signed in", log);
        Assert.DoesNotContain("leaderboard UI shown", log);

        game.Do("click SettingsController.OnClickGplayButton", "wait 2", "click SettingsController.OnShowWindow");
        Assert.Equal(SocialManager.GoogleState.CONNECTED, SocialManager.instance.googleState);
        Assert.Equal("Connected", SettingsController.instance.gplayStateLbl.text);
        Assert.Contains("leaderboard UI shown", Logged(game, "click GameController.OnShowLeaderboard"));
        // A reload (here for the language) keeps the sign-in, and the settings say so.
        game.Do("click SettingsController.OnClickLanguageButton", "click SettingsController.OnClickChangeLanguage Spanish", "wait 2",
            "click SettingsController.OnShowWindow");
        Assert.Equal("Conectado", SettingsController.instance.gplayStateLbl.text);

        Account(game).diamonds = 1000;
        OnlineManager.instance.SaveNewSkin(MarketController.instance.items.First(i => !i.unlocked && i.skinLevel == MarketController.SkinLevel.Normal && string.IsNullOrEmpty(i.iapString)));
        log = Logged(game, "wait 0.5");
        Assert.Equal(4, log.Split('\n').Count(l => l.StartsWith("[PlayGames] achievement ") && !l.Contains("refused")));

        game.Do("click SettingsController.OnClickGplayButton", "wait 2");
        Assert.False(Social.localUser.authenticated);
        Assert.Equal(SocialManager.GoogleState.NOTCONNECTED, SocialManager.instance.googleState);
    }

    // The shop page shows each pack's store price; buying one is declined by the store, the failure is shown and
    // no diamonds come in.
    [Fact]
    public void DiamondStoreDeclinesUnpaidPurchases()
    {
        using var game = Game.PastTutorial();
        int diamonds = OnlineManager.instance.yourPlayer.Diamonds;
        game.Do("click MenuManager.ChangeWindow 0", "wait 1");
        Assert.Equal(new[] { "$0.99", "$1.99", "$4.99" }, IAPManager.instance.iaps.Select(i => i.priceLabel.text));
        var log = Logged(game, "click IAPManager.OnClickBuyIAP 2", "wait 1");
        Assert.Contains("declined", log);
        Assert.Equal("The purchase could not be completed.", MNPopup.Current.message);
        Assert.False(WaitingServerPanel.instance.panel.activeSelf);
        Assert.Equal(diamonds, OnlineManager.instance.yourPlayer.Diamonds);
        Assert.Equal(diamonds, Account(game).diamonds);
    }

    // A purchase the store accepts (a test's own approval) still credits nothing until the receipt validator
    // answers 200; its stand-in on this machine refuses it.
    [Fact]
    public void ApprovedPurchaseNeedsTheValidator()
    {
        using var game = Game.PastTutorial();
        int diamonds = Account(game).diamonds;
        Assert.StartsWith("http://127.0.0.1:", IAPManager.instance.validatorURL);
        game.Do("click MenuManager.ChangeWindow 0", "wait 1");
        StandardPurchasingModule.TestApprovePurchases = true;
        string log;
        try { log = Logged(game, "click IAPManager.OnClickBuyIAP 0", "wait 2"); }
        finally { StandardPurchasingModule.TestApprovePurchases = false; }
        Assert.Contains("[VALIDATOR] WWW Status: HTTP/1.1 403 Forbidden", log);
        Assert.Contains("[Analytics] purchase_diamonds product=diamonds_small, result=rejected", log);
        Assert.False(OnlineManager.instance.paidUser);
        Assert.Equal(diamonds, OnlineManager.instance.yourPlayer.Diamonds);
        Assert.Equal(diamonds, Account(game).diamonds);
        Assert.False(WaitingServerPanel.instance.panel.activeSelf);
    }

    // Every rewarded video reaches its receiver through AdsManager, which reports it, hides the waiting panel and
    // gives the music back; the more-games wall and the interstitial are TapDaq's.
    [Fact]
    public void RewardedVideosPayThroughTheDispatch()
    {
        UnityEngine.Random.InitState(3);
        using var game = Game.PastTutorial();
        foreach (var type in Enum.GetValues<VideoType>().Where(t => t != VideoType.NONE))
        {
            AdsManager.instance.ShowVideo(type);
            var log = Logged(game, "wait 1");
            Assert.Contains("video_type=" + type, log);
            Assert.False(WaitingServerPanel.instance.panel.activeSelf, type.ToString());
            Assert.True(MusicManager.instance.musicEnabled, type.ToString());
        }
        var walls = Logged(game, "click MenuManager.OnClickMoreGames", "click MenuManager.OnClickShowAd");
        Assert.Contains("[Tapdaq] more games shown", walls);
        Assert.Contains("[Tapdaq] interstitial shown", walls);
    }

    // A video closed before its end gives no reward: the skin challenge does not start, its banner stays, and the
    // waiting panel is hidden.
    [Fact]
    public void CancelledVideoTakesTheCancelPath()
    {
        using var game = Game.PastTutorial();
        MobusiMediation.CloseNextVideo = true;
        try { game.Do("click SkinChallengeVideoBanner.OnClickVideo", "wait 1"); }
        finally { MobusiMediation.CloseNextVideo = false; }
        Assert.Equal(GameType.Normal, VariablesGenerales.gameType);
        Assert.False(WaitingServerPanel.instance.panel.activeSelf);
        Assert.Equal(BannerState.OPENED, BannersManager.instance.GetBanner(typeof(SkinChallengeVideoBanner)).state);
    }

    // The game's analytics reach the stand-ins with their values: screens, popups closed, video rewards.
    [Fact]
    public void AnalyticsEventsCarryTheirValues()
    {
        using var game = Game.PastTutorial();
        var log = Logged(game, "click MenuManager.ChangeWindow 0", "wait 1", "click SettingsController.OnShowWindow", "click SettingsController.OnHideWindow",
            "click TakeFreeDiamondsVideoBanner.OnClickVideo", "wait 1");
        foreach (var line in new[] { "[GA] screen Shop", "[GA] screen Settings", "[Analytics] back_from_popup", "[Analytics] video_chest_opened",
            "video_type=DIAMONDS", "[AppsFlyer] event video_watched" })
            Assert.Contains(line, log);
    }
}
