using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;
using Hand = TutorialHand.handState;

// Story mode from the start: the tutorial quest, the quests of a pack, the pack lock, secret skins and
// skin challenges, through the scene the host builds and the server stand-in.
public class StoryTests
{
    static HistoryManager Story => HistoryManager.instance;
    static HistoryQuest Quest => HistoryManager.instance.currentQuest.hQuest;
    static string[] Banners => Art.Open<BannerBase>().ToArray();
    static GameServer.Account Account(Game game) => game.host.server.AccountOf(OnlineManager.instance.yourPlayer.ID);

    // A new account plays the first quest on the tutorial rows, the hand showing each move, the power
    // button at the wall of row 23; done, the menu opens on the next quest.
    [Fact]
    public void TutorialLeadsANewAccountThroughTheFirstQuest()
    {
        using var game = new Game();
        Assert.True(Story.tutorial);
        Assert.Equal((0, 1, HistoryQuestType.DISTANCE), (Story.currentPack.packID, Quest.id, Quest.questType));
        Assert.Equal(Hand.TOUCH, TutorialHand.instance.state);
        void Move(string move, Hand hint) { game.Do(move, "wait 0.5"); Assert.Equal(hint, TutorialHand.instance.state); }
        Move("tap", Hand.TOUCH);
        Move("tap", Hand.TOUCH);
        Move("tap", Hand.SWIPE_LEFT);
        Move("swipe left", Hand.TOUCH);
        Move("tap", Hand.SWIPE_LEFT);
        Move("swipe left", Hand.TOUCH);
        Move("tap", Hand.TOUCH);
        Move("tap", Hand.SWIPE_RIGHT);
        Move("swipe right", Hand.TOUCH);
        for (int i = 0; i < 11; i++) game.Do("tap", "wait 0.5");
        Assert.Equal(22, PlayersManager.instance.player.currentBlockInfo.z);
        Assert.True(SpecialHabilitiesManager.instance.powerButton.activeSelf);
        game.Do("wait 1", "click SpecialHabilitiesManager.OnClickExecutePower", "wait 2");
        Assert.True(PlayersManager.instance.player.currentBlockInfo.z > 24);

        // The rest of the quest's rows (the terrain past the tutorial rows is random).
        PlayersManager.instance.player.maxForwardDistance = 25;
        Story.OnUpdateDistance();
        game.Do("wait 1");
        Assert.Contains("CompletedHistoryQuestBanner", Banners);
        Assert.Contains(" died=- ", GameHost.State());
        game.Do("click CompletedHistoryQuestBanner.HideRetarded", "wait 1");
        Assert.False(Story.tutorial);
        Assert.Equal((2, HistoryQuestType.PICK_UP), (Quest.id, Quest.questType));
        Assert.Contains("HistoryModeBanner", Banners);
        Assert.DoesNotContain("PlayingHistoryWindow", Art.Open<WindowBase>());
        Assert.Equal(1, Account(game).quest[0].q);
        Assert.Empty(EngineHost.Errors);
        Assert.DoesNotContain("button", game.output.ToString());
    }

    // The next quest counts the items picked up in its HUD; three deaths in a row offer the video that
    // completes it on the server with its reward.
    [Fact]
    public void StoryQuestFailsThenIsCompletedByVideo()
    {
        using var game = Game.PastTutorial();
        game.Do("click HistoryModeBanner.ClickPlayHistory", "wait 1");
        Assert.Equal("Pick up apples", Story.banner.description.text);
        // One of the world's quest items (they appear at random past row 20) on the player's block.
        PickUpsManager.instance.CreatePickUp(PlayersManager.instance.player.currentBlockInfo, PickUpType.QUEST_ITEM);
        PickUpsManager.instance.OnTakePickUp(PickUpsManager.instance.currentPickUps.Last().GetComponentInChildren<PickUpBehaviour>());
        Assert.Equal("1/5   ", Story.banner.infoLabel.text);
        for (int tries = 1; tries <= 3; tries++)
        {
            if (tries > 1) game.Do("click FailedHistoryQuestBanner.ClickResetyQuest", "wait 1");
            Assert.Equal(GameController.GameState.Playing, GameController.instance.gState);
            GameController.instance.OnLost(DieType.CAR);
            game.Do("wait 1");
            Assert.Contains("FailedHistoryQuestBanner", Banners);
            Assert.Equal(tries == 3, Banners.Contains("CompleteHistoryQuestWithVideoBanner"));
        }
        Assert.Contains(" died=CAR ", GameHost.State());
        Assert.Equal(3, Account(game).storyFails);
        int diamonds = OnlineManager.instance.yourPlayer.Diamonds;
        game.Do("click CompleteHistoryQuestWithVideoBanner.OnClickComplete", "wait 1");
        Assert.Contains("CompletedHistoryQuestBanner", Banners);
        Assert.Equal(2, Account(game).quest[0].q);
        Assert.Equal(diamonds + 15, OnlineManager.instance.yourPlayer.Diamonds);
        Assert.Equal(3, Quest.id);
        Assert.Empty(EngineHost.Errors);
        Assert.DoesNotContain("button", game.output.ToString());
    }

    // In the first pack's pick-up quest the hand's arrow points at the nearest quest item during the run and follows it.
    [Fact]
    public void TheArrowFollowsTheNearestQuestItem()
    {
        using var game = Game.PastTutorial();
        game.Do("click HistoryModeBanner.ClickPlayHistory", "wait 1");
        PickUpsManager.instance.CreatePickUp(TerrainGenerator.instance.RowInZ(8).BlockInfoInX(4), PickUpType.QUEST_ITEM);
        game.Do("tap", "wait 1");
        Assert.Equal((Hand.POINT, true), (TutorialHand.instance.state, TutorialHand.instance.hand.activeSelf));
        Assert.Equal(PickUpsManager.instance.currentPickUps.Last().transform, TutorialHand.instance.lastTransformToFollow);
    }

    // The pack's last quest locks the next pack on the server's clock; its world (snow) sends the player
    // to that world's skins, and with a snow skin a video opens the pack.
    [Fact]
    public void FinishedPackLocksTheNextUntilAVideo()
    {
        using var game = Game.PastTutorial();
        Account(game).quest[0].q = 5;
        OnlineManager.instance.StartCoroutine(OnlineManager.instance.TryGetExtraData());
        game.Do("wait 1", "click HistoryModeBanner.ClickPlayHistory", "wait 1");
        Assert.Equal(6, Quest.id);
        PlayersManager.instance.player.maxForwardDistance = Quest.questVar;
        Story.OnUpdateDistance();
        game.Do("wait 1");
        Assert.Contains("CompletedHistoryPackBanner", Banners);
        Assert.Equal((1, historyState.LOCKED), (Story.currentPack.packID, Story.hState));
        Assert.InRange(Account(game).quest[1].t - GameServer.Server.Now, 3590, 3600);

        game.Do("click FinishWindow.OnClickPlayButton", "wait 1");
        Assert.Contains("HistoryModeNotInCurrentScenarioBanner", Banners);
        game.Do("click HistoryModeNotInCurrentScenarioBanner.OnClick", "wait 1");
        Assert.Equal((3, WorldType.SNOW_MOUNTAIN), (MenuManager.instance.currentWindow.id, MarketTableController.instance.currentTable.worldType));

        Account(game).bought.Add("1,0");
        MarketController.instance.OnGetSkinByMachine(1);
        MarketController.instance.ChangeSelection(MarketController.instance.GetItemByID(1).shopItem, true);
        game.Do("wait 1");
        Assert.Contains("HistoryLockedVideoBanner", Banners);
        Assert.StartsWith("59m ", ((HistoryLockedVideoBanner)BannersManager.instance.GetBanner(typeof(HistoryLockedVideoBanner))).timer.text);
        game.Do("click HistoryLockedVideoBanner.OnClickVideo", "wait 1");
        Assert.Equal(historyState.LEVEL_AVAILABLE, Story.hState);
        Assert.Contains("HistoryModeBanner", Banners);
        Assert.Empty(EngineHost.Errors);
        Assert.DoesNotContain("button", game.output.ToString());
    }

    // The secret-skin banner starts its quest through a video with the secret skin; a death leaves the
    // pack's quest as it was, reaching the distance gives the skin, in the shop and on the server.
    [Fact]
    public void SecretSkinQuestGivesTheSkin()
    {
        using var game = Game.PastTutorial();
        game.Do("click UnlockSecretSkinChallengeBanner.OnClickPlay", "wait 6");
        GameController.instance.OnLost(DieType.CAR);
        game.Do("wait 1");
        Assert.Contains("FailedSecretQuestBanner", Banners);
        game.Do("click FinishWindow.OnClickPlayButton", "wait 1");
        Assert.Equal("15", ((HistoryModeBanner)BannersManager.instance.GetBanner(typeof(HistoryModeBanner))).nextReward.text);
        game.Do("click UnlockSecretSkinChallengeBanner.OnClickPlay", "wait 6");
        Assert.Equal((HistoryQuestType.SECRET_SKIN, 84), (Quest.questType, PlayersManager.instance.player.skinID));
        Assert.Equal(GameController.GameState.Playing, GameController.instance.gState);
        PlayersManager.instance.player.maxForwardDistance = Quest.questVar;
        Story.OnUpdateDistance();
        game.Do("wait 1");
        Assert.Contains("CompletedSecretQuestBanner", Banners);
        Assert.True(MarketController.instance.GetItemByID(84).unlocked);
        Assert.True(Account(game).Owns(84));
        game.Do("click CompletedSecretQuestBanner.HideRetarded", "wait 1");
        Assert.Equal(HistoryQuestType.PICK_UP, Quest.questType);
        Assert.Contains("HistoryModeBanner", Banners);
        Assert.Empty(EngineHost.Errors);
        Assert.DoesNotContain("button", game.output.ToString());
    }

    // Through the banner's video the player tries a locked skin in its world: dying fails it with its
    // banner, reaching the skin's distance wins it on the server.
    [Fact]
    public void SkinChallengeWinsTheSkin()
    {
        using var game = Game.PastTutorial();
        game.Do("click SkinChallengeVideoBanner.OnClickVideo", "wait 1");
        var skin = SkinChallengesController.instance.curItem;
        Assert.Equal((GameType.SkinChallenge, skin.worldType), (VariablesGenerales.gameType, TerrainGenerator.instance.currentWorld.world));
        GameController.instance.OnLost(DieType.CAR);
        game.Do("wait 1");
        Assert.Contains("FailedSkinChallengeQuestBanner", Banners);
        Assert.False(skin.unlocked);

        game.Do("click SkinChallengeVideoBanner.OnClickVideo", "wait 1");
        skin = SkinChallengesController.instance.curItem;
        SkinChallengesController.instance.OnUpdatedQuestData(skin.metersChallengue);
        game.Do("wait 1");
        Assert.Contains("CompletedSkinChallengeQuestBanner", Banners);
        Assert.True(skin.unlocked);
        Assert.True(Account(game).Owns(skin.id));
        Assert.Empty(EngineHost.Errors);
        Assert.DoesNotContain("button", game.output.ToString());
    }

    // Each quest type counts only its own events, and only in a story run being played; the skin
    // challenge counts only in its own mode.
    [Fact]
    public void EachQuestTypeCountsOnlyItsOwnEvents()
    {
        using var game = new Game();
        PlayersManager.instance.player.maxForwardDistance = 3;
        int Count(HistoryQuestType type)
        {
            Quest.questType = type;
            Quest.questVar = 100;
            Quest.currentAmount = 0;
            Story.OnJumpToNewPlatform();
            Story.OnNewCreeperDefeated();
            Story.OnNewObstacleDestroyed();
            Story.OnNewItemTaken();
            Story.OnUpdateDistance();
            return Quest.currentAmount;
        }
        Assert.Equal(new[] { 3, 1, 1, 1, 1, 3 }, new[] { HistoryQuestType.DISTANCE, HistoryQuestType.JUMP_TRUNKS, HistoryQuestType.CREEPER,
            HistoryQuestType.DESTROY, HistoryQuestType.PICK_UP, HistoryQuestType.SECRET_SKIN }.Select(Count));
        Assert.Equal("3/100   ", Story.banner.infoLabel.text);

        SkinChallengesController.instance.OnUpdatedQuestData(10000);
        Assert.Equal("3/100   ", Story.banner.infoLabel.text);
        Assert.Equal(GameController.GameState.Playing, GameController.instance.gState);
        VariablesGenerales.gameType = GameType.Normal;
        Assert.Equal(0, Count(HistoryQuestType.PICK_UP));
        VariablesGenerales.gameType = GameType.History;
        GameController.instance.gState = GameController.GameState.Finished;
        Assert.Equal(0, Count(HistoryQuestType.PICK_UP));
    }

    // The pack chosen and its state come from the progress: the first unfinished pack in order (the
    // tutorial at pack 0 quest 0), locked while its time is to come, open once it has passed, and all
    // done at the end.
    [Fact]
    public void PackStateFollowsProgressAndTheServerClock()
    {
        using var game = new Game();
        long now = (long)OnlineManager.instance.lastServerTime;
        historyState Load(params (int p, int q, long t)[] progress)
        {
            OnlineManager.instance.yourPlayer._questData = JSON.Parse("[" + string.Join(",", progress.Select(x => $"{{\"p\":{x.p},\"q\":{x.q},\"t\":{x.t}}}")) + "]");
            Story.LoadQuestData();
            return Story.hState;
        }
        Assert.Equal(historyState.LEVEL_AVAILABLE, Load((0, 0, now)));
        Assert.True(Story.tutorial);
        Assert.Equal(historyState.LOCKED, Load((0, 6, now), (1, 0, now + 100)));
        Assert.True(Story.IsAvailableToUnlock());
        Assert.Equal(historyState.LEVEL_AVAILABLE, Load((0, 6, now), (1, 2, now)));
        Assert.Equal((1, 3), (Story.currentPack.packID, Quest.id));
        Assert.False(Story.tutorial);
        Assert.Equal(historyState.COMPLETED, Load(Enumerable.Range(0, 6).Select(p => (p, 6, now)).ToArray()));
    }
}
