using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DuelTests
{
    // A game past the tutorial whose server finds the opponent after `search` real seconds, for a duel of
    // `duration` seconds (the tests' own copy of the server's data); an opponent given power 0 uses no power.
    internal static Game Online(double search, double duration, int? power = null)
    {
        var data = JsonNode.Parse(File.ReadAllText(GameServer.Server.DataFile));
        data["match"]["searchDelay"] = new JsonArray(search, search);
        data["match"]["duration"] = duration;
        if (power != null) data["match"]["botPower"] = power;
        var file = Path.Combine(Directory.CreateTempSubdirectory("hopdata").FullName, "data.json");
        File.WriteAllText(file, data.ToJsonString());
        Environment.SetEnvironmentVariable("GAME_SERVER_DATA", file);
        try { return Game.PastTutorial(); }
        finally { Environment.SetEnvironmentVariable("GAME_SERVER_DATA", null); }
    }

    // Runs frames until the condition holds (the server's answers come in real time), for at most 10 s.
    static void Until(Func<bool> done) => Assert.True(Game.WaitFor(done, 10f));

    // A duel of `duration` s from the online page, on rows of grass and one lane (Game.Rows: row 6 that lane, row 5
    // the start), once it plays; the opponent only hops, so that it stays in front of water.
    static Game Playing(TerrainRowType lane, double duration = 20)
    {
        var game = Online(search: 0.3, duration: duration, power: 0);
        try
        {
            Game.Rows(WorldType.GREEN_MOUNTAIN, lane);
            game.Do("click MenuManager.ChangeWindow 1", "wait 1", "click OnlineWindow.PlayOnline");
            Until(() => GameController.instance.gState == GameController.GameState.Playing);
            return game;
        }
        catch { game.Dispose(); throw; }
    }

    // Waits until no log of the river at row 6 is in front of the player.
    static void WaterAhead(CrossyController player)
    {
        var river = ((TrunksRow)TerrainGenerator.instance.RowInZ(6)).controller;
        Until(() => new[] { -0.2f, 0f, 0.2f }.All(d => !river.IsTrunkAvailable(player.currentBlockInfo.x + d, player.currentBlockInfo.x, player)));
    }

    static bool Shown<T>() where T : BannerBase => BannersManager.instance.banners.OfType<T>().Single().gameObject.activeInHierarchy;

    // From the online page the search starts and its banner's cancel button (clickable after 3 s) stops it:
    // back to the online page, the socket closed. Without a connection only the game's message shows.
    [Fact]
    public void SearchStartsAndCancels()
    {
        using var game = Online(search: 30, duration: 5);
        game.Do("click MenuManager.ChangeWindow 1", "wait 1", "click OnlineWindow.PlayOnline");
        Assert.True(Shown<FindingOpponentBanner>());
        Until(() => BannersManager.instance.banners.OfType<FindingOpponentBanner>().Single().button.activeSelf);
        Assert.True(OnlineManager.instance.socketOpen);
        game.Do("wait 3.1", "click StartOnlineWindow.TryStopFindMatch");
        Until(() => !OnlineManager.instance.socketOpen);
        game.Do("wait 0.5");
        Assert.False(Shown<FindingOpponentBanner>());
        Assert.False(WaitingServerPanel.instance.panel.activeSelf);
        Assert.Equal(1, MenuManager.instance.currentWindow.id);

        Application.internetReachability = NetworkReachability.NotReachable;
        try { game.Do("click OnlineWindow.PlayOnline"); }
        finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
        Assert.Equal(I2.Loc.LocalizationManager.GetTranslation("without_connection"), MNPopup.Current?.title);
        Assert.False(OnlineManager.instance.socketOpen);
        game.Do("popup Ok");
        Assert.Empty(EngineHost.Errors);
    }

    // One duel: both players on the terrain the search sent (grass only: row 6 has no trees), the intro with
    // the opponent's trophies and streak, the local side hops and an emoji sent, the opponent's emoji, hops and
    // power replayed, the HUD's time and progress, the timer's end with the banner by progress; the trophies
    // and the streak change on the server (lost: the prize stays, to be taken by video or given up).
    [Fact]
    public void DuelIsPlayedToItsResult()
    {
        using var game = Online(search: 0.3, duration: 5);
        Streak(game, 2, 2, 60, trophies: 100);
        Game.Rows(WorldType.GREEN_MOUNTAIN, TerrainRowType.TERRAIN);
        game.Do("click MenuManager.ChangeWindow 1", "wait 1", "click OnlineWindow.PlayOnline");
        Until(() => VariablesGenerales.gameType == GameType.OnlineChallenge);
        var om = OnlineManager.instance;
        var intro = StartOnlineWindow.instance;
        Assert.Equal((om.opponentPlayer.Trophies.ToString(), om.opponentPlayer.racha.ToString()),
            om.yourPlayer.startPosition == 2 ? (intro.crowns2.text, intro.medals2.text) : (intro.crowns1.text, intro.medals1.text));
        var opponent = PlayersManager.instance.opponent;
        Assert.Equal(om.lastTerrainData["R"].Count, TerrainGenerator.instance.totalRows.Count);
        Assert.Equal((5, 5), (opponent.currentBlockInfo.z, PlayersManager.instance.player.currentBlockInfo.z));
        Until(() => GameController.instance.gState == GameController.GameState.Playing);
        game.Do("click EmojisManager.OnClickSendEmoji 1");
        Assert.True(EmojisManager.instance.sentEmoji.activeSelf);
        Until(() => EmojisManager.instance.receivedEmoji.activeSelf);
        game.Do("swipe left", "wait 0.2", "swipe right", "wait 0.2");
        Until(() => opponent.currentBlockInfo.z > 5);
        Assert.Equal("0 - " + (opponent.currentBlockInfo.z - 5), HUDController.instance.versusDistance.text);
        Assert.InRange(int.Parse(HUDController.instance.elapsedTimeLabel.text), 1, 4);
        int opponentTrophies = om.opponentPlayer.Trophies;
        bool power = false;
        Until(() => (power |= SpecialHabilitiesManager.instance.GetPower(opponent).attacking) && GameController.instance.gState == GameController.GameState.Finished);
        game.Do("wait 1");
        Assert.True(om.yourPlayer.progress < om.opponentPlayer.progress, om.yourPlayer.progress + " vs " + om.opponentPlayer.progress);
        Assert.True(Shown<LostOnlineChallengeBanner>());
        int lost = opponentTrophies >= 100 ? om.challenge.w : om.challenge.b;
        Assert.Equal("-" + lost, BannersManager.instance.banners.OfType<LostOnlineChallengeBanner>().Single().lostTrophiesLabel.text);
        Assert.Equal((100 - lost, 0, 2, 60), (om.yourPlayer.Trophies, om.yourPlayer.racha, om.yourPlayer.lastRacha, om.yourPlayer.monto));
        Assert.False(om.socketOpen);
        game.Do("click FinishWindow.OnClickPlayButton", "wait 1");
        Assert.Equal(GameType.Normal, VariablesGenerales.gameType);
        Assert.Empty(EngineHost.Errors);
    }

    // A death in a duel, in the river that the search's terrain has at row 6 (the opponent waits in front of
    // it): the player drowns, the death is sent and its emoji shown, the match runs to its clock, then the
    // banner by progress (6 against 5) and the trophies won.
    [Fact]
    public void DuelDeathGoesToTheResult()
    {
        using var game = Playing(TerrainRowType.WATER, 8);
        var om = OnlineManager.instance;
        var player = PlayersManager.instance.player;
        WaterAhead(player);
        game.Do("tap", "wait 0.5");
        Assert.Equal((GameController.GameState.Finished, DieType.FALLWATER, OnlineManager.OnlineChallengeState.died),
            (GameController.instance.gState, om.yourPlayer.dieType, om.challengeState));
        Assert.True(EmojisManager.instance.sentEmoji.activeSelf);
        Assert.False(Shown<WinOnlineChallengeBanner>());
        Until(() => Shown<WinOnlineChallengeBanner>());
        game.Do("wait 1");
        Assert.Equal((6, 5, om.challenge.b), (om.yourPlayer.progress, om.opponentPlayer.progress, om.yourPlayer.Trophies));
        Assert.Empty(EngineHost.Errors);
    }

    // An enemy shot beside the opponent leaves a hole under it: the opponent falls, the local player plays on.
    [Fact]
    public void AHoleUnderTheOpponentDropsTheOpponent()
    {
        using var game = Playing(TerrainRowType.TERRAIN);
        var opponent = PlayersManager.instance.opponent;
        var at = opponent.currentBlockInfo;
        TerrainGenerator.instance.RowInZ(at.z + 1).BlockInX(at.x).BreakBlock(false, BREAK_TYPE.ENEMIE_SHOOT, BREAK_SIZE.LITTLE, BREAK_FORCE.ALL_AND_HOLES);
        Assert.True(at.mBlock.isHole);
        Assert.True(opponent.isFalling);
        game.Do("wait 0.5");
        Assert.Equal(GameController.GameState.Playing, GameController.instance.gState);
        Assert.Empty(EngineHost.Errors);
    }

    // A repeated order to land on the trunk block that the opponent is still hopping to: the hop goes on and
    // ends on the trunk.
    [Fact]
    public void RepeatedTrunkLandingEndsOnTheTrunk()
    {
        using var game = Playing(TerrainRowType.WATER);
        var opponent = PlayersManager.instance.opponent;
        var river = ((TrunksRow)TerrainGenerator.instance.RowInZ(6)).controller;
        float x = opponent.currentBlockInfo.x;
        PlatformBlockBehaviour block = null;
        Until(() => (block = river.GetTrunkByPosition(x, (int)x, opponent)) != null);
        IEnumerator Hop() => opponent.JumpToTrunk(CrossyDirectionController.SwipeDirection.Up, x, 6, block.platformID, block.id, true);
        opponent.StartCoroutine(Hop());
        game.Do("wait 0.1");
        opponent.StartCoroutine(Hop());
        game.Do("wait 1");
        Assert.Equal(block.transform.parent, opponent.transform.parent);
    }

    // The online creeper mode sends its heads one at a time, the next once the last has flown.
    [Fact]
    public void CreeperModeSendsOneHeadAtATime()
    {
        using var game = Playing(TerrainRowType.TERRAIN);
        OnlineCreeperModeManager.instance.StartMode();
        game.Do("wait 1");
        Assert.Single(UnityEngine.Object.FindObjectsOfType<CreeperHeadBehaviour>());
    }

    // An emoji sent and its answer received just before the player drowns and the opponent leaves: the death
    // and the disconnected bubbles stay after the emojis' time.
    [Fact]
    public void DeathAndLeftBubblesStay()
    {
        using var game = Playing(TerrainRowType.WATER);
        var emojis = EmojisManager.instance;
        var player = PlayersManager.instance.player;
        WaterAhead(player);
        game.Do("click EmojisManager.OnClickSendEmoji 1", "tap", "wait 0.5");
        Until(() => emojis.receivedEmoji.activeSelf);
        Assert.Equal(OnlineManager.OnlineChallengeState.died, OnlineManager.instance.challengeState);
        emojis.OnOpponentPlayerDead();
        game.Do("wait 3");
        Assert.Equal((true, true), (emojis.sentEmoji.activeSelf, emojis.receivedEmoji.activeSelf));
    }

    // An edited skin's scale is written with a decimal point; a device with a comma-decimal locale reads the
    // opponent's the same.
    [Fact]
    public void EditedSkinScaleOnCommaLocale()
    {
        using var game = new Game();
        var skin = MarketController.instance.GetItemByID(88);
        skin.height = 1.5f;
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("es-ES");
        try { VersusWindow.instance.CreateSkins(skin.ToString(), 1); }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.Equal(1.5f, PlayersManager.instance.opponent.transform.GetChild(0).localScale.x);
    }

    // The account's skin with its parts ("id,customized,...", as hasSkinEdited reads it), in the login's and an
    // update's answer: its id is taken.
    [Fact]
    public void SkinWithPartsIsRead()
    {
        using var game = new Game();
        var you = OnlineManager.instance.yourPlayer;
        var n = new JSONClass();
        foreach (var k in new[] { "trophies", "diamonds", "win", "totalearnings", "monto", "nmonto", "racha", "lastracha" }) n[k] = "0";
        n["hash"] = you.hash;
        n["id"] = you.ID;
        n["skin"] = "88,1,1,1.5,1,Custom,0";
        you.UpdateData(n);
        Assert.Equal(88, MarketController.instance.lastSelectedSkin_ServerID);
        n["skin"] = "89,1,1,1,2,Custom,1";
        you.SetData(n);
        Assert.Equal(89, MarketController.instance.lastSelectedSkin_ServerID);
    }

    // Sets the streak on the server and has the game read it again.
    static GameServer.Account Streak(Game game, int racha, int lastracha, int monto, int trophies = 0)
    {
        var a = game.host.server.AccountOf(OnlineManager.instance.yourPlayer.ID);
        (a.racha, a.lastracha, a.monto, a.trophies) = (racha, lastracha, monto, trophies);
        OnlineManager.instance.GetUserData();
        game.Do("wait 0.1");
        return a;
    }

    // The streak's prize from the online page: taken with the streak running, by video after a loss; or the
    // streak given up in the confirm window.
    [Fact]
    public void StreakPrizeIsTakenOrCancelled()
    {
        using var game = Game.PastTutorial();
        var you = OnlineManager.instance.yourPlayer;
        var chest = ChestController.instance;
        int diamonds = you.Diamonds;
        Streak(game, 2, 2, 60);
        game.Do("click MenuManager.ChangeWindow 1", "wait 1", "click PlayNextOnlineChallengeBanner.OnClickTakeReward", "wait 2");
        Assert.Equal("60", chest.amountLabel.text);
        game.Do("wait 4");
        Assert.Equal((diamonds + 60, 0, 0), (you.Diamonds, you.racha, you.monto));

        Streak(game, 0, 1, 20);
        game.Do("click MenuManager.ChangeWindow 2", "wait 1", "click MenuManager.ChangeWindow 1", "wait 1", "click PlayNextOnlineChallengeBanner.OnClickTakeVideoReward", "wait 6");
        Assert.Equal("20", chest.amountLabel.text);
        Assert.Equal((diamonds + 80, 0), (you.Diamonds, you.monto));

        var a = Streak(game, 0, 3, 140);
        game.Do("click MenuManager.ChangeWindow 2", "wait 1", "click MenuManager.ChangeWindow 1", "wait 1");
        Assert.True(Shown<CancelRachaBanner>());
        game.Do("click ConfirmLoseRachaWindow.OnShowWindow", "wait 0.5", "click ConfirmLoseRachaWindow.ConfirmCancelRacha", "wait 1");
        Assert.Equal((0, 0, diamonds + 80), (a.monto, you.monto, you.Diamonds));
        Assert.False(Shown<CancelRachaBanner>());
        Assert.Empty(EngineHost.Errors);
    }

    // A streak of six is collected by itself when the account is read: the chest shows its prize (ChestController's
    // table), the server credits it and the streak starts again.
    [Fact]
    public void StreakOfSixIsCollectedByItself()
    {
        using var game = Game.PastTutorial();
        int diamonds = OnlineManager.instance.yourPlayer.Diamonds;
        Streak(game, 6, 6, 620);
        game.Do("wait 5");
        Assert.Equal("620", ChestController.instance.amountLabel.text);
        Assert.Equal((diamonds + 620, 0), (OnlineManager.instance.yourPlayer.Diamonds, OnlineManager.instance.yourPlayer.racha));
    }

    // The rankings window's four lists come from the server; a line opens that player's profile, and the
    // settings open the player's own.
    [Fact]
    public void RankingsAndProfiles()
    {
        using var game = Game.PastTutorial();
        var a = game.host.server.AccountOf(OnlineManager.instance.yourPlayer.ID);
        (a.trophies, a.crowns, a.win, a.total) = (120, 2, 3, 4);
        var window = OnlineRankingsWindow.instance;
        string Line() => window.parent.transform.childCount == 1 ? window.parent.transform.GetChild(0).Find("trophies").GetComponent<Text>().text : "lines: " + window.parent.transform.childCount;
        game.Do("click OnlineRankingsWindow.OnShowWindow", "wait 0.5");
        Assert.Equal("120", Line());
        game.Do("click OnlineRankingsWindow.ChangeRankingsToCrown", "wait 0.5");
        Assert.Equal("2", Line());
        game.Do("click OnlineRankingsWindow.ClickShowLocal", "wait 0.5");
        Assert.Equal("2", Line());
        game.Do("click OnlineRankingsWindow.ChangeRankingsToTrophies", "wait 0.5");
        Assert.Equal("120", Line());

        var profile = AccountInfoWindow.instance;
        game.Do("click RankingLine.OnClickLine", "wait 0.5");
        Assert.True(profile.window.activeSelf);
        Assert.Equal((a.name, "120", "75%"), (profile.nameLabel.text, profile.trophiesLabel.text, profile.victoryPercentLabel.text));
        game.Do("click AccountInfoWindow.OnHideWindow", "click OnlineRankingsWindow.OnHideWindow", "wait 0.5");
        profile.nameLabel.text = "";
        game.Do("click SettingsController.OnShowWindow", "wait 0.5", "click SettingsController.OnClickLoadMyProfile", "wait 0.5");
        Assert.Equal(a.name, profile.nameLabel.text);
        Assert.Empty(EngineHost.Errors);
    }

    // The finish window's banner goes by progress: farther wins, behind loses, level draws; the trophies at
    // stake are w when the higher player wins and b when the lower one does.
    [Fact]
    public void ResultByProgressAndTrophies()
    {
        using var game = new Game();
        var om = OnlineManager.instance;
        om.challenge = new Challenge { b = 25, w = 5 };
        string Result(int you, int opponent, int youTrophies, int opponentTrophies)
        {
            FinishWindow.instance.HideBanners();
            game.Do("wait 0.5");
            (om.yourPlayer.progress, om.opponentPlayer.progress, om.yourPlayer.Trophies, om.opponentPlayer.Trophies) = (you, opponent, youTrophies, opponentTrophies);
            FinishWindow.instance.ShowWindow();
            var banners = BannersManager.instance.banners;
            return Shown<DrawOnlineChallengeBanner>() ? "draw"
                : Shown<WinOnlineChallengeBanner>() ? banners.OfType<WinOnlineChallengeBanner>().Single().wonTrophiesLabel.text
                : banners.OfType<LostOnlineChallengeBanner>().Single().lostTrophiesLabel.text;
        }
        Assert.Equal("+25", Result(12, 9, 100, 200));
        Assert.Equal("+5", Result(12, 9, 200, 100));
        Assert.Equal("-5", Result(8, 9, 100, 200));
        Assert.Equal("-25", Result(8, 9, 200, 100));
        Assert.Equal("draw", Result(9, 9, 100, 200));
        Assert.Empty(EngineHost.Errors);
    }
}
