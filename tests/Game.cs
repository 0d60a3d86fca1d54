using System;
using System.IO;
using SimpleJSON;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A game started through the host's own code, against the server stand-in, with its own prefs folder.
public sealed class Game : IDisposable
{
    public readonly GameHost host;
    public readonly StringWriter output = new StringWriter();
    public readonly string prefs;

    public Game(string prefsFolder = null)
    {
        prefs = prefsFolder ?? Directory.CreateTempSubdirectory("hopgame").FullName;
        host = GameHost.Start(null, prefs, output);
        GameHost.Wait(5);
    }

    public void Do(params string[] commands)
    {
        foreach (var c in commands) host.Command(c);
    }

    public void Dispose()
    {
        host.Stop();
        EngineHost.Reset();
    }

    Game(string prefsFolder, GameServer.Server server)
    {
        prefs = prefsFolder;
        host = GameHost.Start(server.URL, prefs, output);
        host.server = server;
        GameHost.Wait(5);
    }

    // Stops this game and starts it again on the same prefs and server, as a second start of the app.
    public Game Restart()
    {
        var server = host.server;
        host.server = null;
        Dispose();
        return new Game(prefs, server);
    }

    // Runs frames until the condition holds, for at most that game time; tells whether it held.
    public static bool WaitFor(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += 0.1f) GameHost.Wait(0.1f);
        return done();
    }

    // Stands still until the run ends (the camera leaves the player behind).
    public static void WaitForDeath()
    {
        WaitFor(() => GameController.instance.gState != GameController.GameState.Playing, 30f);
        Assert.Equal(GameController.GameState.Finished, GameController.instance.gState);
    }

    // A booted game at the menu's play page, on an account past the tutorial: a new account finishes the
    // tutorial quest through the game's own call and goes back to the menu through the quest banner's
    // button, then a second start logs in with the saved hash and id.
    public static Game PastTutorial()
    {
        var first = new Game();
        OnlineManager.instance.EndHistoryQuest();
        first.Do("wait 1", "click CompletedHistoryQuestBanner.HideRetarded", "wait 1");
        return first.Restart();
    }

    // Makes the started run's terrain again from row data that leave grass and one lane kind only (Rows);
    // edit may change the generated rows before they are read. The player stands on row 5, column 4, with
    // the chosen skin.
    public static void Lanes(WorldType world, TerrainRowType lane, string vehicle = null, Action<JSONNode> edit = null)
    {
        Rows(world, lane, vehicle);
        var terrain = TerrainGenerator.instance;
        terrain.ClearTerrain();
        terrain.GenerateTerrain(25, (int)world, false);
        edit?.Invoke(terrain.lastTerrain);
        terrain.ReadTerrain(terrain.lastTerrain.ToString());
        terrain.OnStartTerrain();
        PlayersManager.instance.player.Initialize(MarketController.instance.currentSelection.currentInfo, 5, 4);
        CameraMovement.instance.StartCamera();
        GameHost.Wait(0.1f);
    }

    // Leaves grass and one lane kind in a world's row data, so that the generator makes grass up to the
    // start row 5, then that lane (a vehicle kind of its, if named) and grass by turns.
    public static void Rows(WorldType world, TerrainRowType lane, string vehicle = null)
    {
        var data = TerrainGenerator.instance.worlds.Find(d => d.world == world);
        data.rows.RemoveAll(r => r.type != TerrainRowType.TERRAIN && r.type != lane);
        foreach (var r in data.rows)
        {
            r.minZ = r.type == lane ? 6 : 0;
            r.priorityCurve = Assets.Curve(0f, 100f);
            r.rowStackAmountCurve = r.relaxDistancePriorityCurve = Assets.Curve(0f, 0f);
            if (vehicle != null && r is DynamicRowData lanes) lanes.obstacles.RemoveAll(o => o.prefab_name != vehicle);
        }
    }
}
