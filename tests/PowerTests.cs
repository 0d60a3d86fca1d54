using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using S = SpecialHabilitiesManager.specialButtonStates;
using Kind = MarketController.SkinPowerType;

public class PowerTests
{
    static SpecialHabilitiesManager Powers => SpecialHabilitiesManager.instance;
    static CrossyLocal Player => PlayersManager.instance.player;

    // The power a skin's character carries (an edited skin: "edited" and its power type).
    static string Power(MarketItemInfo skin) =>
        skin.characterPrefab == null ? "edited " + skin.powerType : skin.characterPrefab.GetComponent<ControlledHabilitie>().GetType().Name;

    // Chooses that skin, starts a record run on grass rows (Game.Lanes) and hops once.
    static void Play(Game game, MarketItemInfo skin)
    {
        MarketController.instance.ChangeSelection(skin.shopItem, false);
        game.Do("wait 0.2", "click TrainingManager.StartPlaying");
        Game.Lanes(skin.worldType, TerrainRowType.TERRAIN);
        game.Do("tap", "wait 0.5");
    }

    static void Play(Game game, string power) => Play(game, MarketController.instance.items.First(i => Power(i) == power));

    // Buys a skin in the shop with diamonds the server gives the account, and plays with it.
    static void Choose(Game game, string power)
    {
        var skin = MarketController.instance.items.First(i => i.characterPrefab?.GetComponent<ControlledHabilitie>().GetType().Name == power);
        game.host.server.AccountOf(OnlineManager.instance.yourPlayer.ID).diamonds = skin.cost;
        OnlineManager.instance.GetUserData();
        game.Do("wait 0.5", "click MenuManager.ChangeWindow 3", "wait 1");
        var t = MarketTableController.instance;
        t.worldsScroll.GoToScreen(t.skinTables.FindIndex(s => s.worldType == skin.worldType));
        game.Do("wait 0.2");
        t.currentTable.scroll.GoToScreen(skin.shopItem.transform.GetSiblingIndex());
        game.Do("wait 0.2", "click MarketTableController.OnClickBuySkin", "wait 1", "click MarketTableController.OnClickPlayWithSkin", "wait 2");
        Assert.Equal(skin, MarketController.instance.currentSelection.currentInfo);
        Assert.Equal(skin.worldType, TerrainGenerator.instance.currentWorld.world);
    }

    // Presses the button, then runs frames until the button charges again (or the time is up), noting
    // whether `during` held on some frame of the power or at its end.
    static bool Press(Game game, Func<bool> during = null, float seconds = 10, Action each = null)
    {
        bool seen = false;
        game.Do("click SpecialHabilitiesManager.OnClickExecutePower");
        for (float t = 0; t < seconds && Powers.specialButtonState != S.charging; t += 1 / 30f)
        {
            seen |= during?.Invoke() ?? false;
            each?.Invoke();
            GameHost.Wait(1 / 30f);
        }
        return seen | (during?.Invoke() ?? false);
    }

    static void Charge(Game game)
    {
        Powers.ActivateButton();
        game.Do("wait 0.1");
    }

    // Puts the world's first obstacle on that cell, as the terrain does.
    static void Obstacle(BlockInfo b)
    {
        b.id = TerrainGenerator.instance.currentWorld.obstacles[0].obstacleID;
        b.type = TerrainBlockType.OBSTACLE;
        b.mBlock.SetObstacle();
    }

    static int Obstacles(int z0, int z1, int x0, int x1) =>
        Enumerable.Range(z0, z1 - z0 + 1).SelectMany(z => Enumerable.Range(x0, x1 - x0 + 1).Select(x => CrossyUtilities.GetBlock(x, z)))
            .Count(b => b != null && b.mBlock != null && b.mBlock.hasObstacle);

    // The job from the start: a skin bought and chosen in the shop, a run, the charge, the button: the
    // power acts (Elika appears on a block at least her walking distance ahead) and the button charges again.
    [Fact]
    public void ChosenSkinsPowerChargesActsAndChargesAgain()
    {
        using var game = Game.PastTutorial();
        Choose(game, "ElikaComponent");
        game.Do("click TrainingManager.StartPlaying", "tap", "wait 0.5");
        Assert.Equal(S.charging, Powers.specialButtonState);
        Assert.True(Powers.powerButton.activeInHierarchy);

        game.Do("wait 5");
        Assert.Equal(S.canUse, Powers.specialButtonState);
        int row = Player.currentBlockInfo.z;
        Assert.True(Press(game, () => Powers.specialButtonState == S.inUse));

        Assert.Equal(S.charging, Powers.specialButtonState);
        Assert.True(Player.currentBlockInfo.z >= row + 6, "row " + Player.currentBlockInfo.z);
        Assert.Equal(Player.currentBlockInfo.playerPosition.z, Player.transform.position.z, 2);
        Assert.False(Powers.currentPower.attacking);
        Assert.True(Player.canswipe);
        game.Do("wait 1");
        Assert.True(Powers.buttonSprite.fillAmount > 0.05f);
        Assert.Equal(GameController.GameState.Playing, GameController.instance.gState);
        Assert.Empty(EngineHost.Errors);
    }

    // The button refuses a press before the charge, and is usable only while the player stands idle on
    // a row that is not water; a skin without a power (Hulk) plays with no button.
    [Fact]
    public void ButtonWaitsForTheChargeAnIdlePlayerAndDryGround()
    {
        using var game = Game.PastTutorial();
        Play(game, "ChocoboComponent");
        int row = Player.currentBlockInfo.z;
        game.Do("click SpecialHabilitiesManager.OnClickExecutePower", "wait 1");
        Assert.Equal(S.charging, Powers.specialButtonState);
        Assert.Equal(row, Player.currentBlockInfo.z);

        Charge(game);
        Assert.Equal(S.canUse, Powers.specialButtonState);
        Player.mState = CrossyController.CrossyControllerState.Moving;
        game.Do("wait 0.04");
        Assert.Equal(S.cantUse, Powers.specialButtonState);
        Player.mState = CrossyController.CrossyControllerState.None;
        var ground = Player.currentBlockInfo.row;
        ground.type = TerrainRowType.WATER;
        game.Do("wait 0.04");
        Assert.Equal(S.cantUse, Powers.specialButtonState);
        ground.type = TerrainRowType.TERRAIN;
        game.Do("wait 0.04");
        Assert.Equal(S.canUse, Powers.specialButtonState);

        Play(game.Restart(), "HulkComponent");
        Assert.False(Powers.playingWithPower);
        Assert.False(Powers.powerButton.activeSelf);
    }

    // What is shown around that point (renderers and particles from a row behind to eight ahead).
    static HashSet<GameObject> Shown(Vector3 at) =>
        UnityEngine.Object.FindObjectsOfType<Renderer>().Select(r => r.gameObject).Concat(UnityEngine.Object.FindObjectsOfType<ParticleSystem>().Select(p => p.gameObject))
            .Where(g => Mathf.Abs(g.transform.position.x - at.x) < 5 && g.transform.position.z - at.z is > -2 and < 9).ToHashSet();

    // A touch on the screen where the camera shows that block.
    static void Tap(Game game, BlockInfo b)
    {
        var v = Camera.main.WorldToViewportPoint(b.pos);
        game.Do(FormattableString.Invariant($"tap {v.x * Screen.width} {v.y * Screen.height}"));
    }

    // The explosions, releases and shots that strike in front: not Rubius's cats, which fall 4 to 7 rows
    // ahead, nor Ichi and Sansy, which break nothing.
    static bool Strikes(MarketItemInfo skin) => skin.powerType is Kind.Explosion or Kind.Liberacion or Kind.Disparo
        && Power(skin) is not ("RubiusComponent" or "IchiComponent" or "SansyComponent");

    // Every power the market holds, from the button to its end, on grass rows: each acts (its family's own
    // sign where one is named; a striking power removes the obstacle in front, and the next hop goes through;
    // else a change near the player: its place, its flags or what is shown around it) and gives control back.
    [Fact]
    public void EveryPowerActsAndGivesControlBack()
    {
        UnityEngine.Random.InitState(7);
        var game = Game.PastTutorial();
        var failed = new List<string>();
        int row = 0, x = 0;
        void Check(string power, bool ok, string what)
        {
            if (!ok) failed.Add(power + ": " + what);
        }
        // A striking power removes the obstacle in front, and the next hop goes through.
        bool BreaksInFront()
        {
            var front = CrossyUtilities.GetBlock(x, row + 1);
            Obstacle(front);
            Press(game);
            game.Do("tap", "wait 0.5");
            return !front.mBlock.hasObstacle && Player.currentBlockInfo == front;
        }
        bool TapBlast()
        {
            var target = CrossyUtilities.GetBlock(x, row + 1);
            Obstacle(target);
            Press(game, each: () => { if (HUDController.instance.explosionUI.activeSelf) Tap(game, target); });
            return Obstacles(row + 1, row + 1, x, x) == 0;
        }
        var families = new Dictionary<string, Func<bool>>
        {
            ["AbuComponent"] = () =>
            {
                Obstacle(CrossyUtilities.GetBlock(x == 8 ? 7 : x + 1, row));
                Press(game);
                return Obstacles(row - 1, row + 1, x - 1, x + 1) == 0;
            },
            ["PiccoComponent"] = () =>
            {
                Obstacle(Enumerable.Range(row + 1, 7).Select(z => CrossyUtilities.GetBlock(x, z)).First(b => b.row.type == TerrainRowType.TERRAIN));
                Press(game);
                return Obstacles(row, row + 7, x, x) == 0;
            },
            ["HeisenbergComponent"] = () => Press(game, () => UnityEngine.Object.FindObjectOfType<HeisenbergCarBehaviour>() != null),
            ["ChocoboComponent"] = () => { Press(game); return Player.currentBlockInfo.z >= row + 6; },
            ["BlenderComponent"] = () => { Press(game); return Player.currentBlockInfo.z >= row + 6; },
            ["FlyComponent"] = () => Press(game, () => Player.flying, each: () => { if (Player.flying && Player.mState == CrossyController.CrossyControllerState.None) game.Do("tap"); }) && !Player.flying,
            ["InvisibleComponent"] = () => Press(game, () => Player.isInvisible) && !Player.isInvisible,
            ["edited Invisible"] = () => Press(game, () => Player.isInvisible) && !Player.isInvisible,
            ["BeastComponent"] = () => Press(game, () => Player.isBreaking) && !Player.isBreaking,
            ["BannerComponent"] = TapBlast,
            ["DevComponent"] = TapBlast,
            ["ShinigamiComponent"] = () =>
            {
                // Any free ground ahead in the power's reach (between 2 and 7 units away).
                var prey = Enumerable.Range(row + 1, 6).SelectMany(z => Enumerable.Range(0, 9).Select(c => CrossyUtilities.GetBlock(c, z)))
                    .First(b => b.type == TerrainBlockType.TERRAIN && (b.z - row) * (b.z - row) + (b.x - x) * (b.x - x) is > 4 and < 49);
                CreeperManager.instance.CreateCreeper(prey);
                var creeper = CreeperManager.instance.currentCreepers.Last();
                Press(game);
                return Player.currentBlockInfo == prey && !CreeperManager.instance.currentCreepers.Contains(creeper);
            },
        };
        // Hulk's skin has no power (the button test plays it).
        foreach (int id in MarketController.instance.items.Select(i => i.id).ToList())
        {
            game = game.Restart();
            var skin = MarketController.instance.items.First(i => i.id == id);
            string power = Power(skin);
            if (power == "HulkComponent") continue;
            Play(game, skin);
            Charge(game);
            row = Player.currentBlockInfo.z;
            x = Player.currentBlockInfo.x;
            var start = Player.transform.position;
            var shown = Shown(start);
            bool acted = families.TryGetValue(power, out var act) ? act() : Strikes(skin) ? BreaksInFront() : Press(game, () =>
                (Player.transform.position - start).magnitude > 0.5f || Player.flying || Player.isInvisible || Player.isBreaking || Player.isPlacaje
                || Player.scaring || !Shown(start).SetEquals(shown));
            Check(power, acted, "did not act");
            Check(power, Powers.specialButtonState == S.charging && !Powers.currentPower.attacking && Player.canswipe && Player.GetComponent<Collider>().enabled,
                "no control back: " + Powers.specialButtonState + " " + GameHost.State());
            Check(power, EngineHost.Errors.Count == 0, string.Join(" | ", EngineHost.Errors));
        }
        game.Dispose();
        Assert.True(failed.Count == 0, string.Join("\n", failed));
    }

    // A fall into a hole while a power runs (the run's loss resets the power) undoes what it did: Bob's
    // aura and breaking, Flowery's growth, Mario's shine on the skin's material and its breaking.
    [Fact]
    public void LossMidPowerUndoesIt()
    {
        var game = Game.PastTutorial();
        Vector3 size = default;
        var undone = new Dictionary<string, Func<bool>>
        {
            ["BobComponent"] = () => !((BobComponent)Powers.currentPower).protectorAura.activeSelf,
            ["FloweryComponent"] = () => Powers.currentPower.transform.localScale == size,
            ["MarioComponent"] = () => MarketController.instance.GetItemByID(Player.skinID).diffuseMaterial.shader == ((MarioComponent)Powers.currentPower).normalShader,
        };
        foreach (var (power, done) in undone)
        {
            game = game.Restart();
            Play(game, power);
            Charge(game);
            size = Powers.currentPower.transform.localScale;
            game.Do("click SpecialHabilitiesManager.OnClickExecutePower", "wait 0.4");
            Assert.False(done(), power);
            Player.OnFallHole(DieType.FALLHOLE);
            game.Do("wait 0.1");
            Assert.True(done() && !Player.isBreaking && Player.canswipe, power);
        }
        game.Dispose();
    }

    // Multi shoot's homing shots strike a tree behind the player; a shot of the next use, on a pooled shot
    // of the first, flies its whole way to a tree five rows ahead.
    [Fact]
    public void HomingShotsStrikeBehindAndOnceReused()
    {
        using var game = Game.PastTutorial();
        Play(game, "MultiShootComponent");
        Charge(game);
        int row = Player.currentBlockInfo.z, x = Player.currentBlockInfo.x;
        // No other trees in the power's reach, whose shots could strike the test's trees on their way.
        foreach (var b in Enumerable.Range(row - 3, 9).SelectMany(z => TerrainGenerator.instance.RowInZ(z).blocks).Where(b => b.mBlock.hasObstacle))
            b.mBlock.OnRemoveObstacle(false);
        var behind = CrossyUtilities.GetBlock(x + 1, row - 2);
        Obstacle(behind);
        Press(game);
        game.Do("wait 1");
        Assert.False(behind.mBlock.hasObstacle);
        var far = CrossyUtilities.GetBlock(x, row + 5);
        Obstacle(far);
        Charge(game);
        Press(game);
        game.Do("wait 1.5");
        Assert.False(far.mBlock.hasObstacle);
    }

    // The duel opponent's powers, set up and replayed as a duel's start and messages do: Link's sword breaks
    // around the opponent, not around the local player; Maui's flight, ended, gives the opponent its jump back.
    [Fact]
    public void OpponentsReplayedPowersActOnTheOpponent()
    {
        using var game = Game.PastTutorial();
        Play(game, "ChocoboComponent");
        var opponent = PlayersManager.instance.opponent;
        string Skin(string power) => MarketController.instance.items.First(i => Power(i) == power).id + ",0";
        VersusWindow.instance.CreateSkins(Skin("MauiComponent"), 1);
        opponent.UsePower(5, 5);
        game.Do("wait 0.5");
        opponent.FinishPower(5, 5);
        game.Do("wait 0.5");
        Assert.Same(opponent.currentCharacter.GetComponent<CharacterInformation>().jumpCurve, opponent.jumpCurve);

        VersusWindow.instance.CreateSkins(Skin("LinkComponent"), 1);
        game.Do("tap", "wait 0.5", "tap", "wait 0.5", "tap", "wait 0.5");
        BlockInfo theirs = CrossyUtilities.GetBlock(5, 6), mine = CrossyUtilities.GetBlock(4, Player.currentBlockInfo.z + 1);
        Obstacle(theirs);
        Obstacle(mine);
        opponent.UsePower(5, 5);
        game.Do("wait 2.5");
        Assert.False(theirs.mBlock.hasObstacle);
        Assert.True(mine.mBlock.hasObstacle);
        Assert.Empty(EngineHost.Errors);
    }

    // Chooses the skin of that power and starts a record run on grass rows and that lane (Game.Lanes), with
    // no hop; clear, if asked, leaves columns 3 to 5 of rows 6 to 12 free of obstacles.
    static void Start(Game game, string power, TerrainRowType lane, bool clear = false)
    {
        var skin = MarketController.instance.items.First(i => Power(i) == power);
        MarketController.instance.ChangeSelection(skin.shopItem, false);
        game.Do("wait 0.2", "click TrainingManager.StartPlaying");
        Game.Lanes(skin.worldType, lane, edit: d =>
        {
            for (int z = 6; clear && z <= 12; z++)
                for (int x = 3; x <= 5; x++) (d["R"][z]["B"][x]["t"], d["R"][z]["B"][x]["i"]) = ("1", "-1");
        });
    }

    // A forward attack that stops at a wall (stacking off, one column either side) breaks the whole row
    // holding the wall, here its middle cell, and none behind it.
    [Fact]
    public void ForwardAttackStopsAtTheRowOfAWall()
    {
        using var game = Game.PastTutorial();
        Start(game, "FastShootComponent", TerrainRowType.TERRAIN, clear: true);
        var power = (FastShootComponent)Powers.currentPower;
        (power.stackBreaks, power.attackRange) = (false, 1);
        Charge(game);
        Obstacle(CrossyUtilities.GetBlock(4, 6));
        Obstacle(CrossyUtilities.GetBlock(4, 8));
        Press(game);
        Assert.Equal((0, 1), (Obstacles(6, 6, 4, 4), Obstacles(8, 8, 4, 4)));
    }

    // Bastion pressed right after quick hops, while the rows seven ahead are not built yet: it fires and
    // gives control back.
    [Fact]
    public void BastionFiresBeforeTheRowsAheadAreBuilt()
    {
        using var game = Game.PastTutorial();
        Start(game, "BastionShootComponent", TerrainRowType.TERRAIN, clear: true);
        game.Do("tap", "wait 0.1");
        Charge(game);
        game.Do("tap", "wait 0.1", "tap", "wait 0.1", "tap", "wait 0.1", "tap", "wait 0.14");
        Assert.Null(CrossyUtilities.GetBlock(0, Player.currentBlockInfo.z + 7).mBlock);
        Assert.True(Press(game, () => Player.isBreaking));
        Assert.True(Player.canswipe);
        Assert.Empty(EngineHost.Errors);
    }

    // In a duel Bastion fires at the opponent more than a row ahead (pressed as it lands on row 7; roads up
    // to row 9, so that no obstacle stops it).
    [Fact]
    public void BastionFiresAtTheDuelsOpponent()
    {
        using var game = DuelTests.Online(search: 0.3, duration: 20, power: 0);
        var skin = MarketController.instance.items.First(i => Power(i) == "BastionShootComponent");
        MarketController.instance.ChangeSelection(skin.shopItem, false);
        Game.Rows(skin.worldType, TerrainRowType.ROAD);
        TerrainGenerator.instance.worlds.Find(d => d.world == skin.worldType).rows.Find(r => r.type == TerrainRowType.ROAD).minRowAmount = 4;
        game.Do("wait 0.2", "click MenuManager.ChangeWindow 1", "wait 1", "click OnlineWindow.PlayOnline");
        Assert.True(Game.WaitFor(() => GameController.instance.gState == GameController.GameState.Playing, 15));
        Charge(game);
        var opponent = PlayersManager.instance.opponent;
        Assert.True(Game.WaitFor(() => opponent.currentBlockInfo.z > 6, 10));
        Assert.True(Press(game, () => UnityEngine.Object.FindObjectsOfType<IntelligentShoot>().Any(s => s.canMove && s.target == opponent.transform)));
    }

    // The duel's stand-in opponent with Bar's skin (the only one the server picks) uses its power as a real client's
    // Bar does: the replay rides up the column right of the opponent and stops on the target, with no error.
    [Fact]
    public void DuelsOpponentRidesBarsLoopToItsTarget()
    {
        using var game = DuelTests.Online(search: 0.3, duration: 20);
        foreach (var k in game.host.server.data["skins"].AsArray()) if ((string)k["power"] != "BarComponent") k["level"] = "Secret";
        game.Do("click MenuManager.ChangeWindow 1", "wait 1", "click OnlineWindow.PlayOnline");
        Assert.True(Game.WaitFor(() => GameController.instance.gState == GameController.GameState.Playing, 15));
        Assert.True(Game.WaitFor(() => Powers.GetPower(PlayersManager.instance.opponent) is BarComponent { attacking: true } bar
            && bar.currentPowerBlockInfo == bar.lastTargetBlock, 10));
        Assert.Empty(EngineHost.Errors);
    }

    // A run that ends during a power (the camera leaves the player behind) takes back what the power set:
    // Petry's flight (its flag, raised height and curve) over the river at row 6, where it waits to land;
    // Grog's striking stone.
    [Fact]
    public void RunsEndTakesBackThePower()
    {
        using var game = Game.PastTutorial();
        Start(game, "PetryComponent", TerrainRowType.WATER);
        Charge(game);
        game.Do("click SpecialHabilitiesManager.OnClickExecutePower", "wait 2.5", "tap");
        Game.WaitForDeath();
        Assert.Equal((false, 0.5f), (Player.flying, Player.baseHeight));
        Assert.Same(Player.currentCharacter.GetComponent<CharacterInformation>().jumpCurve, Player.jumpCurve);

        using var next = game.Restart();
        Play(next, "GrogComponent");
        Charge(next);
        Game.WaitFor(() => Camera.main.WorldToViewportPoint(Player.transform.position).y < -0.1f, 30);
        next.Do("click SpecialHabilitiesManager.OnClickExecutePower");
        Game.WaitForDeath();
        Assert.False(Player.currentCharacter.transform.Find("piedra").GetComponent<BoxCollider>().enabled);
    }
}
