using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// Boot, a record run, diamonds, death, the finish window and the next run, from the start.
public class RunTests
{
    static CrossyLocal Player => PlayersManager.instance.player;

    static Game Playing()
    {
        var game = Game.PastTutorial();
        game.Do("click TrainingManager.StartPlaying");
        return game;
    }

    // The account registered by the first start comes back on the next one, with the shop, the
    // world and the menu's play page.
    [Fact]
    public void ASecondStartLogsIntoTheSameAccount()
    {
        using var game = Game.PastTutorial();
        var id = OnlineManager.instance.yourPlayer.ID;
        using var again = game.Restart();
        Assert.Equal(id, OnlineManager.instance.yourPlayer.ID);
        Assert.Equal(10, OnlineManager.instance.yourPlayer.Diamonds);
        Assert.False(HistoryManager.instance.tutorial);
        Assert.NotNull(MarketController.instance.currentSelection);
        Assert.Equal(5, Player.currentBlockInfo.z);
        Assert.Equal((int)MenuType.PLAYING, MenuManager.instance.currentWindow.id);
        Assert.Empty(EngineHost.Errors);
    }

    // With the server down the loading panel's popup offers Retry, which connects once it is up.
    [Fact]
    public void RetryConnectsOnceTheServerIsBack()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var host = GameHost.Start("http://127.0.0.1:" + port + "/", Directory.CreateTempSubdirectory("hopgame").FullName, new StringWriter());
        try
        {
            GameHost.Wait(5);
            Assert.Equal(OnlineManager.ErrorType.OFFLINE, OnlineManager.instance.lastError);
            Assert.Equal(new[] { "Retry" }, MNPopup.Current.ActionTitles);
            host.server = GameServer.Server.Start(port);
            host.Command("popup Cancel"); // an action the popup lacks is answered; the popup stays
            host.Command("popup Retry");
            GameHost.Wait(5);
            Assert.Equal(OnlineManager.DataState.ok, OnlineManager.instance.dataState);
            Assert.False(string.IsNullOrEmpty(OnlineManager.instance.yourPlayer.ID));
            Assert.True(TerrainGenerator.instance.currentRows.Count > 10);
        }
        finally { host.Stop(); EngineHost.Reset(); }
    }

    // A tap hops forward, swipes hop sideways and back (never behind row 5), the score is the
    // furthest row, rows stream in as the camera follows, and the world's best is kept for the next start.
    [Fact]
    public void ARecordRunHopsScoresAndKeepsTheBest()
    {
        using var game = Playing();
        Assert.Equal(GameController.GameState.Playing, GameController.instance.gState);
        Assert.Equal(GameType.Normal, VariablesGenerales.gameType);
        game.Do("swipe down", "wait 0.5");
        Assert.Equal(5, Player.currentBlockInfo.z);
        game.Do("tap", "wait 0.5", "swipe left", "wait 0.5");
        Assert.Equal((6, 3), (Player.currentBlockInfo.z, Player.currentBlockInfo.x));
        game.Do("swipe right", "wait 0.5", "swipe down", "wait 0.5");
        Assert.Equal((5, 4), (Player.currentBlockInfo.z, Player.currentBlockInfo.x));
        game.Do("tap", "wait 0.5");
        Assert.Equal(1, Player.maxForwardDistance);
        Assert.Equal("1", ScoreManager.instance.currentDistanceLabel.text);

        float camera = Camera.main.transform.position.z;
        game.Do("wait 2");
        Assert.True(Camera.main.transform.position.z > camera + 0.5f);
        Assert.True(TerrainGenerator.instance.currentRows[0].zPosition > 0);
        Game.WaitForDeath();

        using var again = game.Restart();
        again.Do("click TrainingManager.StartPlaying");
        Assert.Equal(1, ScoreManager.instance.bestScore);
        Assert.Equal("1", ScoreManager.instance.topDistanceLabel.text);
    }

    // Diamonds hopped onto go to the account, on the server at the run's end, and the run's
    // count shows in the finish window.
    [Fact]
    public void DiamondsTakenGoToTheAccount()
    {
        using var game = Playing();
        foreach (int x in new[] { 3, 4 })
            PickUpsManager.instance.CreatePickUp(TerrainGenerator.instance.RowInZ(6).BlockInfoInX(x), PickUpType.DIAMOND_PACK);
        PickUpsManager.instance.CreatePickUp(TerrainGenerator.instance.RowInZ(5).BlockInfoInX(3), PickUpType.DIAMOND);
        game.Do("tap", "wait 0.5", "swipe left", "wait 0.5", "swipe down", "wait 0.5");
        Assert.Equal(10 + 21, OnlineManager.instance.yourPlayer.Diamonds);
        Assert.Equal("31", VirtualCurrency.instance.currencyLabel.text);
        Game.WaitForDeath();
        var banner = (DuplicateDiamondsBanner)BannersManager.instance.GetBanner(typeof(DuplicateDiamondsBanner));
        Assert.True(banner.gameObject.activeInHierarchy);
        Assert.Equal("21", banner.takenLabel.text);

        using var again = game.Restart();
        Assert.Equal(31, OnlineManager.instance.yourPlayer.Diamonds);
    }

    // Death ends the run with its cause and opens the finish window (a new record only when
    // beaten); its record banner starts the next run on a new world, and its play button goes back to
    // the play page with a new world.
    [Fact]
    public void DeathShowsTheFinishWindowAndTheNextRunGetsANewWorld()
    {
        using var game = Playing();
        game.Do("tap", "wait 0.5");
        Game.WaitForDeath();
        Assert.Equal(DieType.SCREEN, OnlineManager.instance.yourPlayer.dieType);
        Assert.True(FinishWindow.instance.window.activeSelf);
        Assert.True(BannersManager.instance.GetBanner(typeof(NewRecordBanner)).gameObject.activeInHierarchy);

        string world = TerrainGenerator.instance.lastTerrain.ToString();
        game.Do("click TrainingManager.StartPlaying");
        Assert.Equal(GameController.GameState.Playing, GameController.instance.gState);
        Assert.NotEqual(world, TerrainGenerator.instance.lastTerrain.ToString());
        Assert.Equal(0, Player.maxForwardDistance);
        game.Do("tap", "wait 0.5");
        Game.WaitForDeath();
        Assert.False(BannersManager.instance.GetBanner(typeof(NewRecordBanner)).gameObject.activeInHierarchy);

        world = TerrainGenerator.instance.lastTerrain.ToString();
        game.Do("click FinishWindow.OnClickPlayButton", "wait 1");
        Assert.False(FinishWindow.instance.window.activeSelf);
        Assert.Equal((int)MenuType.PLAYING, MenuManager.instance.currentWindow.id);
        Assert.NotEqual(world, TerrainGenerator.instance.lastTerrain.ToString());
        game.Do("click TrainingManager.StartPlaying");
        Assert.Equal(GameController.GameState.Playing, GameController.instance.gState);
        Assert.Empty(EngineHost.Errors);
    }

    // The best distance is kept per world: another world starts from its own record.
    [Fact]
    public void TheRecordIsKeptPerWorld()
    {
        using var game = Playing();
        game.Do("tap", "wait 0.5");
        Assert.True(ScoreManager.instance.NewScore());
        Assert.False(ScoreManager.instance.NewScore());
        TerrainGenerator.instance.SetWorld(WorldType.SNOW_MOUNTAIN);
        ScoreManager.instance.Initialize();
        Assert.Equal(0, ScoreManager.instance.bestScore);
        TerrainGenerator.instance.SetWorld(WorldType.GREEN_MOUNTAIN);
        ScoreManager.instance.Initialize();
        Assert.Equal(1, ScoreManager.instance.bestScore);
    }

    // A taken diamond goes back to the pool; when its row leaves, the block must not take back the
    // pooled item that now shows a diamond further on.
    [Fact]
    public void ALeavingRowKeepsItsTakenDiamondsPooledItemAlone()
    {
        using var game = Playing();
        PickUpsManager.instance.CreatePickUp(TerrainGenerator.instance.RowInZ(6).BlockInfoInX(4), PickUpType.DIAMOND);
        game.Do("tap", "wait 0.5");
        PickUpsManager.instance.CreatePickUp(TerrainGenerator.instance.RowInZ(9).BlockInfoInX(0), PickUpType.DIAMOND);
        var further = TerrainGenerator.instance.RowInZ(9).BlockInX(0).pickup;
        while (TerrainGenerator.instance.currentRows[0].zPosition <= 6) TerrainGenerator.instance.MoveTerrain();
        Assert.True(further.activeSelf);
    }

    // The diamonds laid on the tutorial's start rows go at the run's start; when those rows leave, their blocks
    // must not take back the pooled items that now show diamonds further on.
    [Fact]
    public void TheStartRowsLeaveTheDiamondsLaidSinceAlone()
    {
        using var game = new Game();
        while (TerrainGenerator.instance.currentRows.Last().zPosition < 20) TerrainGenerator.instance.MoveTerrain();
        PickUpsManager.instance.CreatePickUp(TerrainGenerator.instance.RowInZ(20).BlockInfoInX(0), PickUpType.DIAMOND);
        var further = TerrainGenerator.instance.RowInZ(20).BlockInX(0).pickup;
        while (TerrainGenerator.instance.currentRows[0].zPosition < 17) TerrainGenerator.instance.MoveTerrain();
        Assert.True(further.activeSelf);
    }
}
