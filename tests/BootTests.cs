using Xunit;

public class BootTests
{
    // A new account is registered on the server, the world is built with the player on row 5, and the
    // game opens the tutorial quest of the first pack.
    [Fact]
    public void BootLoadsTheAccountAndBuildsTheWorld()
    {
        using var game = new Game();
        var player = OnlineManager.instance.yourPlayer;
        Assert.False(string.IsNullOrEmpty(player.ID));
        Assert.Equal(player.hash, UnityEngine.PlayerPrefs.GetString("hash"));
        Assert.True(TerrainGenerator.instance.currentRows.Count > 10, "rows: " + TerrainGenerator.instance.currentRows.Count);
        Assert.Equal(5, PlayersManager.instance.player.currentBlockInfo.z);
        Assert.True(HistoryManager.instance.tutorial);
        Assert.Equal(GameType.History, VariablesGenerales.gameType);
        Assert.Empty(UnityEngine.EngineHost.Errors);
    }
}
