using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The skin shop, the cards machine, presents, duplicate diamonds and the skin editor, from the start.
public class ShopTests
{
    static GameServer.Account Account(Game game) => game.host.server.AccountOf(OnlineManager.instance.yourPlayer.ID);

    // The server's own state gives the account diamonds; the game reads them with its own refresh.
    static void SetDiamonds(Game game, int diamonds)
    {
        Account(game).diamonds = diamonds;
        OnlineManager.instance.GetUserData();
        GameHost.Wait(0.5f);
    }

    // Moves the skins page to a world's table and one of its cards, as swiping the two scrolls does.
    static MarketItemInfo Centre(int world, int card)
    {
        var t = MarketTableController.instance;
        t.worldsScroll.GoToScreen(world);
        GameHost.Wait(0.2f);
        t.currentTable.scroll.GoToScreen(card);
        GameHost.Wait(0.2f);
        return t.currentTable.mTable.transform.GetChild(card).GetComponent<MarketItem>().currentInfo;
    }

    static int Page => MenuManager.instance.currentWindow.id;

    // A skin bought with diamonds on the server is played in its world, and the choice comes back.
    [Fact]
    public void ABoughtSkinIsPlayedAndComesBackOnTheNextStart()
    {
        using var game = Game.PastTutorial();
        SetDiamonds(game, 1000);
        game.Do("click MenuManager.ChangeWindow 3", "wait 1");
        var skin = Centre(1, 1);
        Assert.Equal((1, 100), (skin.id, skin.cost));
        Assert.True(MarketTableController.instance.buyButton.activeSelf);
        game.Do("click MarketTableController.OnClickBuySkin", "wait 1");
        Assert.True(skin.unlocked);
        Assert.Equal((900, 900), (Account(game).diamonds, OnlineManager.instance.yourPlayer.Diamonds));
        Assert.Contains("1,0", Account(game).bought);
        game.Do("click MarketTableController.OnClickPlayWithSkin", "wait 2");
        Assert.Equal(2, Page);
        Assert.Equal(WorldType.SNOW_MOUNTAIN, TerrainGenerator.instance.currentWorld.world);
        Assert.Equal(1, Account(game).skin);

        using var again = game.Restart();
        Assert.Equal(1, MarketController.instance.currentSkinID);
        Assert.Equal(WorldType.SNOW_MOUNTAIN, TerrainGenerator.instance.currentWorld.world);
        Assert.Empty(EngineHost.Errors);
    }

    // The cost is weighed against the diamonds: too few send the player to the diamond shop (and the server
    // refuses such a purchase), exactly enough buys.
    [Fact]
    public void ASkinCostsItsPriceInDiamonds()
    {
        using var game = Game.PastTutorial();
        game.Do("click MenuManager.ChangeWindow 3", "wait 1");
        var skin = Centre(1, 1);
        Assert.Equal(Color.red, MarketTableController.instance.priceTxt.color);
        game.Do("click MarketTableController.OnClickBuySkin", "wait 1");
        Assert.Equal(0, Page);
        OnlineManager.instance.SaveNewSkin(skin);
        GameHost.Wait(0.5f);
        Assert.Equal(OnlineManager.ErrorType.ERROR, OnlineManager.instance.lastError);
        Assert.False(skin.unlocked);
        Assert.Equal(10, Account(game).diamonds);
        Assert.Equal(new[] { "0,0" }, Account(game).bought);

        SetDiamonds(game, 100);
        OnlineManager.instance.SaveNewSkin(skin);
        GameHost.Wait(0.5f);
        Assert.True(skin.unlocked);
        Assert.Equal(0, Account(game).diamonds);
    }

    // A locked secret skin whose story quest is not open yet is drawn black in its card; once open, in grey.
    [Fact]
    public void ASecretSkinIsHiddenUntilItsQuestOpens()
    {
        using var game = Game.PastTutorial();
        var m = MarketController.instance;
        Assert.Equal((false, m.hiddenShader), (HistoryManager.instance.IsSkinAvailable(85), m.GetItemByID(85).unlockMaterial.shader));
        Assert.Equal((true, m.greyScaleShader), (HistoryManager.instance.IsSkinAvailable(84), m.GetItemByID(84).unlockMaterial.shader));
    }

    // The machine on the diamond shop page takes 300 diamonds for a skin not owned yet, which can be selected.
    [Fact]
    public void TheCardsMachineGivesANewSkinFor300Diamonds()
    {
        using var game = Game.PastTutorial();
        SetDiamonds(game, 700);
        game.Do("click MenuManager.ChangeWindow 0", "wait 1", "click CardsMachineBanner.ClickOpen", "wait 1", "click MachinePanel.UseMachine", "wait 10");
        int id = MachinePanel.instance.lastID;
        Assert.NotEqual(0, id);
        Assert.True(Account(game).Owns(id));
        Assert.True(MarketController.instance.GetItemByID(id).unlocked);
        Assert.Equal((400, 400), (Account(game).diamonds, OnlineManager.instance.yourPlayer.Diamonds));
        Assert.True(MachinePanel.instance.selectButton.activeSelf);
        game.Do("click MachinePanel.OnClickSelect", "wait 1");
        Assert.Equal(id, MarketController.instance.currentSkinID);
        Assert.Equal(2, Page);
        Assert.False(MachinePanel.instance.panel.activeSelf);
    }

    // The machine's world is the story pack's while the player owns none of its skins, else any; below
    // 300 diamonds it does not start; with every skin owned it says so and keeps the diamonds.
    [Fact]
    public void TheMachinesWorldPriceAndEnd()
    {
        using var first = Game.PastTutorial();
        (Account(first).bought, Account(first).skin, Account(first).diamonds) = (new List<string> { "5,0" }, 5, 300);
        using var game = first.Restart();
        Assert.Equal((int)HistoryManager.instance.currentPack.world, MachinePanel.instance.GetMapForNewSkin());
        game.Do("click MenuManager.ChangeWindow 0", "wait 1", "click CardsMachineBanner.ClickOpen", "wait 1", "click MachinePanel.UseMachine", "wait 10");
        Assert.Equal(HistoryManager.instance.currentPack.world, MarketController.instance.GetItemByID(MachinePanel.instance.lastID).worldType);
        Assert.True(MachinePanel.instance.newWorldMessage.activeSelf);
        Assert.Equal(-1, MachinePanel.instance.GetMapForNewSkin());

        game.Do("click MachinePanel.OnClickBack", "wait 1");
        Assert.False(MachinePanel.instance.useButton.GetComponent<UnityEngine.UI.Button>().interactable);
        MachinePanel.instance.UseMachine();
        GameHost.Wait(0.5f);
        Assert.Equal(2, Account(game).bought.Count);

        var data = game.host.server.data["skins"].AsArray().Select(s => s.AsObject());
        Account(game).bought = data.Where(s => (string)s["level"] != "Secret" && s["product"] == null && s["type"] == null).Select(s => s["id"] + ",0").ToList();
        SetDiamonds(game, 300);
        game.Do("click MachinePanel.OnClickBack", "wait 1", "click CardsMachineBanner.ClickOpen", "wait 1", "click MachinePanel.UseMachine", "wait 1");
        Assert.True(MachinePanel.instance.noSkinsMessage.activeSelf);
        Assert.Equal(300, Account(game).diamonds);
    }

    // Both presents are ready for a new account (the shop's badge counts them); each opens its chest,
    // adds its diamonds on the server and counts down again; the video one through a rewarded video.
    [Fact]
    public void PresentsOpenAddTheirDiamondsAndCountDownAgain()
    {
        using var game = Game.PastTutorial();
        var badge = MenuManager.instance.menuWindows.Find(w => w.option == MainMenuOption.SHOP);
        Assert.Equal((true, "2"), (badge.showAlert, badge.alertText.text));
        game.Do("click MenuManager.ChangeWindow 0", "wait 1", "click TakeFreeDiamondsBanner.OnClickOpen", "wait 1");
        Assert.True(ChestController.instance.window.activeSelf);
        Assert.Equal("20", ChestController.instance.amountLabel.text);
        game.Do("wait 5");
        Assert.Equal((30, 30), (Account(game).diamonds, OnlineManager.instance.yourPlayer.Diamonds));
        Assert.InRange(PresentsController.instance.presents[0].timer, 14390, 14400);
        Assert.Equal((true, "1"), (badge.showAlert, badge.alertText.text));

        game.Do("click TakeFreeDiamondsVideoBanner.OnClickVideo", "wait 6");
        Assert.Equal(VideoType.DIAMONDS, AdsManager.instance.videoType);
        Assert.Equal((60, 60), (Account(game).diamonds, OnlineManager.instance.yourPlayer.Diamonds));
        Assert.InRange(PresentsController.instance.presents[1].timer, 1790, 1800);
        Assert.False(badge.showAlert);
    }

    // A present waits for its time on the server's clock: until then its banner counts down and the server
    // refuses it; at its time the take button shows.
    [Fact]
    public void APresentWaitsForItsTimeOnTheServersClock()
    {
        using var game = Game.PastTutorial();
        Account(game).freeT = GameServer.Server.Now + 100;
        SetDiamonds(game, 10);
        var free = PresentsController.instance.presents[0];
        var banner = (TakeFreeDiamondsBanner)BannersManager.instance.GetBanner(typeof(TakeFreeDiamondsBanner));
        game.Do("click MenuManager.ChangeWindow 0", "wait 10");
        Assert.InRange(free.timer, 85, 91);
        Assert.StartsWith("1m ", banner.timer.text);
        Assert.False(banner.button.activeSelf);
        OnlineManager.instance.GetFreeReward();
        GameHost.Wait(0.5f);
        Assert.Equal((OnlineManager.ErrorType.ERROR, 10), (OnlineManager.instance.lastError, Account(game).diamonds));

        Account(game).freeT = GameServer.Server.Now;
        SetDiamonds(game, 10);
        Assert.True(free.newPresent);
        Assert.True(banner.button.activeSelf);
    }

    // After a run with more than 15 diamonds the finish window's banner doubles them through a video,
    // and the server keeps them, even when the game is closed before its next request.
    [Fact]
    public void TheFinishBannerDoublesARunsDiamondsThroughAVideo()
    {
        using var game = Game.PastTutorial();
        game.Do("click TrainingManager.StartPlaying");
        foreach (int x in new[] { 3, 4 })
            PickUpsManager.instance.CreatePickUp(TerrainGenerator.instance.RowInZ(6).BlockInfoInX(x), PickUpType.DIAMOND_PACK);
        PickUpsManager.instance.CreatePickUp(TerrainGenerator.instance.RowInZ(5).BlockInfoInX(3), PickUpType.DIAMOND);
        game.Do("tap", "wait 0.5", "swipe left", "wait 0.5", "swipe down", "wait 0.5");
        Game.WaitForDeath();
        Assert.Equal(21, PickUpsManager.instance.takenUnits);
        game.Do("click DuplicateDiamondsBanner.OnClickDuplicate", "wait 2");
        Assert.Equal(10 + 2 * 21, OnlineManager.instance.yourPlayer.Diamonds);

        using var again = game.Restart();
        Assert.Equal(10 + 2 * 21, OnlineManager.instance.yourPlayer.Diamonds);
        Assert.Equal(10 + 2 * 21, Account(again).diamonds);
    }

    // A rewarded video closed before its end (the mediation sends only its close) cancels: the editable skin
    // stays locked and the waiting panel hides; the next video, watched to its end, unlocks it.
    [Fact]
    public void AVideoClosedBeforeItsEndCancelsAndTheNextPays()
    {
        using var game = Game.PastTutorial();
        game.Do("click MenuManager.ChangeWindow 3", "wait 1");
        var skin = Centre(0, 0);
        MobusiMediation.CloseNextVideo = true;
        try { game.Do("click MarketTableController.OnClickUnlockEditableSkin", "wait 2"); }
        finally { MobusiMediation.CloseNextVideo = false; }
        Assert.Equal((false, false), (skin.unlocked, WaitingServerPanel.instance.panel.activeSelf));
        game.Do("click MarketTableController.OnClickUnlockEditableSkin", "wait 2");
        Assert.True(skin.unlocked);
    }

    // An editable skin is unlocked through its video and opens in the editor (turned by dragging, put
    // on another base model after a confirmation); back in the shop it is played with its power, and it
    // comes back on the next start.
    [Fact]
    public void AnEditableSkinIsUnlockedEditedAndPlayed()
    {
        using var game = Game.PastTutorial();
        game.Do("click MenuManager.ChangeWindow 3", "wait 1");
        var skin = Centre(0, 0);
        Assert.Equal((88, MarketController.skinType.edited), (skin.id, skin.type));
        game.Do("click MarketTableController.OnClickUnlockEditableSkin", "wait 2");
        Assert.Equal(VideoType.EDITSKIN, AdsManager.instance.videoType);
        Assert.True(skin.unlocked);
        Assert.Contains("88,1,1,1,1,Custom,0", Account(game).bought);
        Assert.True(SkinEditor.instance.window.activeSelf);
        game.Do("swipe left");
        Assert.Equal(100f, SkinEditor.instance.previewParent.localEulerAngles.y, 1);
        game.Do("click ResetTextureWindow.OnShowWindow 1", "wait 1", "click ResetTextureWindow.ConfirmeChangeSkin", "wait 1");
        Assert.Contains("88,1,1,1,1,Custom,1", Account(game).bought);
        game.Do("click MarketController.ShowMarketFromEditor", "wait 1");
        Assert.False(SkinEditor.instance.window.activeSelf);
        game.Do("click MarketTableController.OnClickPlayWithSkin", "wait 1", "click TrainingManager.StartPlaying", "tap", "wait 1");
        Assert.IsType<FlyComponent>(SpecialHabilitiesManager.instance.currentPower);
        Assert.StartsWith("editable1", PlayersManager.instance.player.currentCharacter.name);
        Assert.True(SpecialHabilitiesManager.instance.powerButton.activeSelf);
        using var again = game.Restart();
        var back = MarketController.instance.GetItemByID(88);
        Assert.Equal((true, 1, MarketController.SkinPowerType.Volar), (back.unlocked, back.meshType, back.powerType));
        Assert.Equal(88, MarketController.instance.currentSkinID);
    }
}
