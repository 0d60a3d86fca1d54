using System;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

// The lanes and hazards of the worlds, each met from a record run started at the menu.
public class HazardTests
{
    // A record run on an account past the tutorial, in a world chosen through one of its skins (worlds no
    // skin has are named to the generator, as a challenge does), on rows of grass and one lane (Game.Lanes).
    static Game Run(WorldType world, TerrainRowType lane, string vehicle = null, Action<JSONNode> edit = null)
    {
        var game = Game.PastTutorial();
        UnityEngine.Random.InitState(1);
        var market = MarketController.instance;
        market.ChangeSelection((market.items.FirstOrDefault(i => i.worldType == world) ?? market.items[0]).shopItem, false);
        game.Do("click TrainingManager.StartPlaying");
        Game.Lanes(world, lane, vehicle, edit);
        return game;
    }

    static CrossyLocal Player => PlayersManager.instance.player;
    static Block BlockAt(int x, int z) => TerrainGenerator.instance.RowInZ(z).BlockInX(x);
    static Action<JSONNode> Put(int x, int z, TerrainBlockType type) => d => { d["R"][z]["B"][x]["t"] = ((int)type).ToString(); d["R"][z]["B"][x]["i"] = "0"; };

    // The run ends as a record run does: OnLost with the cause, then the finish window.
    static void AssertLost(DieType cause, float within = 20f)
    {
        Assert.True(Game.WaitFor(() => GameController.instance.gState == GameController.GameState.Finished, within), GameHost.State());
        Assert.Equal(cause, OnlineManager.instance.yourPlayer.dieType);
        Assert.True(FinishWindow.instance.window.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    // Cars squash, wagons carry the body off, trains run over: each only in the player's own row.
    [Theory]
    [InlineData(WorldType.GREEN_MOUNTAIN, TerrainRowType.ROAD, "car", DieType.CAR)]
    [InlineData(WorldType.INFERNO, TerrainRowType.ROAD, "wagon", DieType.WAGON)]
    [InlineData(WorldType.CANDY, TerrainRowType.RAIL, null, DieType.TRAIN)]
    public void TrafficKillsInItsRow(WorldType world, TerrainRowType lane, string vehicle, DieType cause)
    {
        using var game = Run(world, lane, vehicle);
        GameHost.Wait(3f);
        Assert.Equal(GameController.GameState.Playing, GameController.instance.gState);
        game.Do("tap");
        AssertLost(cause);
        Assert.Equal(6, Player.currentBlockInfo.z);
        if (cause == DieType.WAGON) Assert.NotNull(Player.transform.parent.GetComponent<WagonBehaviour>());
    }

    // Where a world has a rail signal, its sound starts before the train comes, which is then within the warning time.
    [Theory]
    [InlineData(WorldType.CITY)]
    [InlineData(WorldType.THEME_PARK)]
    [InlineData(WorldType.FUTURISTIC)]
    public void RailSignalsWarnBeforeTheTrain(WorldType world)
    {
        using var game = Run(world, TerrainRowType.RAIL);
        var rail = ((RailRow)TerrainGenerator.instance.RowInZ(6)).controller;
        var signal = rail.semaphore?.gameObject ?? rail.cartelPark?.gameObject ?? rail.top_rails;
        Assert.True(Game.WaitFor(() => signal.transform.Find("Audio").GetComponent<AudioSource>().isPlaying, 10f));
        Assert.Empty(rail.currentObstacles);
        Assert.True(Game.WaitFor(() => rail.currentObstacles.Count > 0, 1.6f));
    }

    // The river at row 6 once a log is (or is not) in front of the player, across the whole middle column.
    static PlatformGenerator River(bool log)
    {
        var river = ((TrunksRow)TerrainGenerator.instance.RowInZ(6)).controller;
        Assert.True(Game.WaitFor(() => new[] { 3.8f, 4f, 4.2f }.All(x => river.IsTrunkAvailable(x, 4, Player) == log), 10f));
        return river;
    }

    // A hop onto a log rides it until it leaves the river (OUTOFRIVER); a hop where no log comes drowns.
    [Theory]
    [InlineData(true, DieType.OUTOFRIVER)]
    [InlineData(false, DieType.FALLWATER)]
    public void LogsCarryAndWaterDrowns(bool log, DieType cause)
    {
        using var game = Run(WorldType.SNOW_MOUNTAIN, TerrainRowType.WATER);
        River(log);
        game.Do("tap");
        if (log)
        {
            GameHost.Wait(0.5f);
            Assert.Equal(GameController.GameState.Playing, GameController.instance.gState);
            Assert.NotNull(Player.currentTrunk);
            float x = Player.transform.position.x;
            GameHost.Wait(0.5f);
            Assert.NotEqual(x, Player.transform.position.x);
        }
        AssertLost(cause);
    }

    // A blast on one block of a log with shared graphics (one model for the whole log) takes all of it: a hop
    // onto its other blocks drowns.
    [Fact]
    public void ABlastTakesASharedLogWhole()
    {
        using var game = Run(WorldType.SNOW_MOUNTAIN, TerrainRowType.WATER);
        var river = River(true);
        var block = river.GetTrunkByPosition(4f, 4, Player);
        var log = river.currentObstacles.Cast<PlatformBehaviour>().Single(l => l.blocks.Contains(block));
        log.graphics = new GameObject("Graphics");
        river.OnExplode(log.blocks.First(b => b != block).blockIndex);
        game.Do("tap");
        AssertLost(DieType.FALLWATER, 1f);
    }

    // A stun's end (3 s) leaves a player who drowned during it dead: stunned on a log that is then blown up.
    [Fact]
    public void AStunDoesNotReviveTheDrowned()
    {
        using var game = Run(WorldType.SNOW_MOUNTAIN, TerrainRowType.WATER);
        var river = River(true);
        game.Do("tap", "wait 0.5");
        Player.StartCoroutine(Player.GetInShock());
        river.OnExplode(Player.currentTrunk.blockIndex);
        AssertLost(DieType.FALLWATER, 1f);
        GameHost.Wait(3f);
        Assert.True(Player.isDead);
    }

    // A bridge's planks hold the player; its water cells can't be hopped into.
    [Fact]
    public void BridgesAreSolid()
    {
        using var game = Run(WorldType.SNOW_MOUNTAIN, TerrainRowType.BRIDGE);
        var row = TerrainGenerator.instance.RowInZ(6);
        int plank = row.blocks.First(b => b.type == TerrainBlockType.BRIDGE).x;
        for (int x = 4; x != plank; x += Math.Sign(plank - 4)) game.Do(plank > 4 ? "swipe right" : "swipe left", "wait 0.3");
        game.Do("tap", "wait 1");
        Assert.Equal(6, Player.currentBlockInfo.z);
        Assert.Equal(TerrainBlockType.WATER, row.BlockInfoInX(plank - 1).type);
        game.Do("swipe left", "wait 0.5");
        Assert.Equal(plank, Player.currentBlockInfo.x);
        Assert.Equal(GameController.GameState.Playing, GameController.instance.gState);
    }

    // The herd runs on the middle row of three and reaches the rows beside it.
    [Fact]
    public void StampedeKillsOverThreeRows()
    {
        using var game = Run(WorldType.TRIBAL, TerrainRowType.STAMPEDE);
        Assert.Equal(TerrainRowType.STAMPEDE, TerrainGenerator.instance.RowInZ(8).type);
        game.Do("tap");
        AssertLost(DieType.DINOSAUR, 40f);
        Assert.Equal(6, Player.currentBlockInfo.z);
    }

    // Each herd's warning hare runs in its own row, also once another row's herd has come and sent its hare back to the pool.
    [Fact]
    public void StampedeHaresRunInTheirOwnRows()
    {
        using var game = Run(WorldType.TRIBAL, TerrainRowType.STAMPEDE);
        for (int i = 0; i < 150; i++)
        {
            GameHost.Wait(0.1f);
            foreach (var row in TerrainGenerator.instance.currentRows.OfType<StampedeRow>())
                foreach (StampedeConfig c in row.controller.mObstacles)
                    if (c.target != null && c.target.gameObject.activeSelf) Assert.Equal(row.zPosition, c.target.position.z);
        }
    }

    // A kraken's splash makes its row unwalkable while it lasts; a saucer abducts the player under it.
    [Fact]
    public void EnemyLanesBlockAndAbduct()
    {
        using (var game = Run(WorldType.TRIBAL, TerrainRowType.ENEMIE))
        {
            Assert.True(Game.WaitFor(() => !BlockAt(4, 6).canWalk, 20f));
            game.Do("tap");
            Assert.Equal(5, Player.currentBlockInfo.z);
            Assert.True(Game.WaitFor(() => BlockAt(4, 6).canWalk, 3f));
        }
        using (var game = Run(WorldType.APOCALIPSYS, TerrainRowType.ENEMIE, edit: d => { foreach (JSONNode e in d["R"][6]["E"].AsArray) e["x"] = "4"; }))
        {
            game.Do("tap");
            AssertLost(DieType.OVNI, 40f);
        }
    }

    // A creeper walks up to the player and blows up one block around it, killing the player beside it
    // (CREEPER); its hole grows back; a player who hops into a hole falls (FALLHOLE).
    [Fact]
    public void CreepersExplodeIntoHolesThatGrowBack()
    {
        using (var game = Run(WorldType.GREEN_MOUNTAIN, TerrainRowType.TERRAIN))
        {
            CreeperManager.instance.CreateCreeper(TerrainGenerator.instance.RowInZ(7).BlockInfoInX(4));
            var creeper = CreeperManager.instance.currentCreepers.Single();
            Assert.True(Game.WaitFor(() => creeper.exploding, 3f));
            AssertLost(DieType.CREEPER, 5f);
            Assert.True(BlockAt(4, 6).isHole);
            Assert.Empty(CreeperManager.instance.currentCreepers);
            Assert.True(Game.WaitFor(() => !BlockAt(4, 6).isHole, 3f));
        }
        using (var game = Run(WorldType.GREEN_MOUNTAIN, TerrainRowType.TERRAIN))
        {
            BlockAt(4, 6).SetHoleState();
            game.Do("tap");
            AssertLost(DieType.FALLHOLE, 1f);
        }
    }

    // A meteor of the inferno past row 50 leaves holes around its cell; a player standing there stays up (only
    // creeper blasts and enemy shots drop one) and falls when it hops into a hole (FALLHOLE).
    [Fact]
    public void MeteorsLeaveHoles()
    {
        using var game = Run(WorldType.INFERNO, TerrainRowType.TERRAIN);
        TerrainGenerator.instance.currentWorld.creepersCurve = new AnimationCurve();
        CameraMovement.instance.EnableDieByCamera(false);
        while (Player.currentBlockInfo.z <= 50)
        {
            Player.Config(Math.Min(51, TerrainGenerator.instance.currentRows.Last().zPosition - 1), 4);
            GameHost.Wait(1f);
        }
        MeteoritoBehaviour meteor = null;
        Assert.True(Game.WaitFor(() => (meteor = UnityEngine.Object.FindObjectOfType<MeteoritoBehaviour>()) != null, 40f));
        Block target = meteor.currentBlockInfo;
        Player.Config(target.z, target.x + 1);
        Assert.True(Game.WaitFor(() => BlockAt(target.x - 2, target.z + 2).isHole, 3f));
        Assert.True(Player.currentBlockInfo.mBlock.isHole);
        Assert.Equal(GameController.GameState.Playing, GameController.instance.gState);
        game.Do("tap");
        AssertLost(DieType.FALLHOLE, 1f);
    }

    // The catapult throws the player ahead onto free ground, the camera following, and gives the controls back.
    [Fact]
    public void CatapultThrowsThePlayerAhead()
    {
        using var game = Run(WorldType.GREEN_MOUNTAIN, TerrainRowType.TERRAIN, edit: Put(4, 6, TerrainBlockType.CATAPULT));
        game.Do("tap");
        Assert.True(Game.WaitFor(() => Player.currentBlockInfo.z >= 21 && Player.mState == CrossyController.CrossyControllerState.None, 6f));
        Assert.True(CameraMovement.instance.transform.position.z > 10f);
        Assert.Equal(Player.currentBlockInfo.z, Mathf.RoundToInt(Player.transform.position.z));
        Assert.True(Player.canswipe);
        Assert.Equal(GameController.GameState.Playing, GameController.instance.gState);
    }

    // An obstacle blocks the hop; a player who stays put is left behind by the camera (SCREEN).
    [Fact]
    public void ObstaclesBlockAndTheCameraLeavesNoOneBehind()
    {
        using var game = Run(WorldType.GREEN_MOUNTAIN, TerrainRowType.TERRAIN, edit: Put(4, 6, TerrainBlockType.OBSTACLE));
        game.Do("tap", "wait 0.5");
        Assert.Equal(5, Player.currentBlockInfo.z);
        game.Do("swipe right", "wait 0.3", "tap", "wait 0.5");
        Assert.Equal(6, Player.currentBlockInfo.z);
        AssertLost(DieType.SCREEN, 30f);
    }
}
