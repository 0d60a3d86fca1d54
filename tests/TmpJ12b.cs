using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using S = SpecialHabilitiesManager.specialButtonStates;
public class TmpJ12b
{
    readonly ITestOutputHelper o; public TmpJ12b(ITestOutputHelper o) { this.o = o; }
    [Theory]
    [InlineData("HomyComponent")][InlineData("PaladinComponent")][InlineData("LostGuyComponent")][InlineData("CooperComponent")]
    [InlineData("BannerComponent")][InlineData("DevComponent")]
    public void Focus(string power)
    {
        Random.InitState(7);
        using var game = Game.PastTutorial();
        var market = MarketController.instance;
        var skin = market.items.First(i => i.characterPrefab != null && i.characterPrefab.GetComponent<ControlledHabilitie>().GetType().Name == power);
        market.ChangeSelection(skin.shopItem, false);
        game.Do("wait 0.2", "click TrainingManager.StartPlaying", "tap", "wait 0.5");
        SpecialHabilitiesManager.instance.ActivateButton(); game.Do("wait 0.1");
        int row = PlayersManager.instance.player.currentBlockInfo.z;
        game.Do("click SpecialHabilitiesManager.OnClickExecutePower");
        float t = 0;
        for (; t < 12 && SpecialHabilitiesManager.instance.specialButtonState != S.charging && GameController.instance.gState == GameController.GameState.Playing; t += 1 / 30f)
        { if (t > 2 && t < 2.1f) game.Do("tap"); GameHost.Wait(1 / 30f); }
        o.WriteLine($"{power} t={t} row {row}->{PlayersManager.instance.player.currentBlockInfo.z} btn={SpecialHabilitiesManager.instance.specialButtonState} {GameHost.State()} errs={string.Join("|", EngineHost.Errors)}");
        game.Do("wait 1.5");
        o.WriteLine("after 1.5s: " + GameHost.State());
    }
}
