using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

// Plays Unity's part for the game: builds the assets and the two scenes, steps frames at a fixed rate,
// and turns the commands of the start (or of a test) into input.
public class GameHost
{
    public const float FrameRate = 30f;
    public GameServer.Server server;
    TextWriter output;

    public static GameHost Start(string serverUrl, string prefsFolder, TextWriter output)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var host = new GameHost { output = output };
        EngineHost.Reset();
        VariablesGenerales.gameType = GameType.Normal; // a new start of the app begins in its launch state
        EngineHost.FixedDeltaTime = 1f / FrameRate;
        EngineHost.PrefsFolder = prefsFolder;
        if (prefsFolder != null) Directory.CreateDirectory(prefsFolder);
        if (string.IsNullOrEmpty(serverUrl))
        {
            host.server = GameServer.Server.Start(0);
            serverUrl = host.server.URL;
        }
        Scenes.ServerUrl = serverUrl;
        Assets.Build();
        EngineHost.SceneBuilder = Scenes.Build;
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Wait(1 / FrameRate);
        // The loader scene hands on to the game scene, as its own animation does in the player.
        SceneLoader.instance.LoadScene(1);
        return host;
    }

    public void Stop() => server?.Stop();

    // One command; false ends the session.
    public bool Command(string line)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "quit": return false;
            case "wait": Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
            case "tap":
                // At a screen point (pixels from the bottom left), the middle of the screen by default.
                Swipe(Vector2.zero, words.Length > 2 ? new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)) : null);
                break;
            case "swipe":
                var dir = words.ElementAtOrDefault(1) switch { "up" => Vector2.up, "down" => Vector2.down, "left" => Vector2.left, "right" => Vector2.right, _ => Vector2.zero };
                if (dir == Vector2.zero) output.WriteLine("swipe up|down|left|right");
                else if (!EditorSwipe(dir) && !ShopSwipe(dir)) Swipe(dir * 200f);
                break;
            case "click": Click(words[1], words.Length > 2 ? words[2] : null); break;
            case "popup":
                if (MNPopup.Current == null) output.WriteLine("no popup");
                else if (!MNPopup.Current.Choose(string.Join(" ", words.Skip(1)))) output.WriteLine("popup actions: " + string.Join(" | ", MNPopup.Current.ActionTitles));
                Wait(1 / FrameRate);
                break;
            case "type":
                // Into the input field on screen, as a player's typing sets its text.
                var field = UnityEngine.Object.FindObjectOfType<UnityEngine.UI.InputField>();
                if (field == null) output.WriteLine("no input field");
                else field.text = string.Join(" ", words.Skip(1));
                break;
            case "read": output.WriteLine(Read(words.Length > 1 ? words[1] : "")); break;
            case "state": output.WriteLine(State()); break;
            default: output.WriteLine("commands: wait S | tap [X Y] | swipe up|down|left|right | click Class.Method [arg] | popup ACTION | type TEXT | read Class.label | state | quit"); break;
        }
        output.Flush();
        return true;
    }

    // Runs frames for that game time; the network is taken as faster than a frame, so the answers of the
    // requests sent in a frame are in before the next one. While the duel socket is open the frames keep
    // real time, as on a device, so that the game's clock and the server's (its search, its opponent) agree.
    public static void Wait(float seconds)
    {
        for (int n = (int)Math.Ceiling(seconds * FrameRate - 1e-3); n > 0; n--)
        {
            var frame = DateTime.UtcNow;
            EngineHost.Step();
            for (var t = DateTime.UtcNow; WWW.Pending > 0 && DateTime.UtcNow - t < TimeSpan.FromSeconds(10);) System.Threading.Thread.Sleep(1);
            var rest = frame.AddSeconds(1 / FrameRate) - DateTime.UtcNow;
            if (OnlineManager.instance != null && OnlineManager.instance.socketOpen && rest > TimeSpan.Zero) System.Threading.Thread.Sleep(rest);
        }
    }

    // A press and release on the swipe area (at the screen's middle unless told), moved by delta pixels:
    // the same place is a tap.
    public void Swipe(Vector2 delta, Vector2? at = null)
    {
        var input = CrossyDirectionController.instance;
        var start = at ?? new Vector2(Screen.width / 2f, Screen.height / 2f);
        // A touch also holds Input's mouse button at its point, for the code that reads Input.
        Input.mousePosition = start;
        Input.SetMouseButton(0, true);
        Event(() => input.OnPointerDown(new PointerEventData { position = start }));
        Wait(1 / FrameRate);
        if (delta != Vector2.zero)
        {
            Input.mousePosition = start + delta;
            Event(() => input.OnDrag(new PointerEventData { position = start + delta, delta = delta }));
            Wait(1 / FrameRate);
        }
        Input.SetMouseButton(0, false);
        Event(() => input.OnPointerUp(new PointerEventData { position = start + delta }));
        Wait(1 / FrameRate);
    }

    // On the skins page out of a run, a swipe drags the shop's scrolls, as the finger lands on them: left
    // and right move between the cards of the world, up and down between the worlds.
    static bool ShopSwipe(Vector2 dir)
    {
        var shop = MarketTableController.instance;
        if (shop == null || MenuManager.instance.currentWindow.id != 3 || GameController.instance.gState == GameController.GameState.Playing) return false;
        var scroll = dir.x != 0 ? (UnityEngine.UI.Extensions.ScrollSnapBase)shop.currentTable.scroll : shop.worldsScroll;
        scroll.GoToScreen(scroll.CurrentPage + (dir.x < 0 || dir.y > 0 ? 1 : -1));
        Wait(1 / FrameRate);
        return true;
    }

    // While the skin editor shows, the finger lands on its drag zone, which turns the model.
    bool EditorSwipe(Vector2 dir)
    {
        var zone = UnityEngine.Object.FindObjectOfType<DragZone>();
        if (zone == null) return false;
        Event(() => zone.OnDrag(new PointerEventData { delta = dir * 200f }));
        Wait(1 / FrameRate);
        output.WriteLine("model turned to " + Mathf.RoundToInt(SkinEditor.instance.previewParent.localEulerAngles.y) + "°");
        return true;
    }

    // The text a label of a built piece shows ("Class.field").
    static string Read(string label)
    {
        var dot = label.IndexOf('.');
        var type = dot < 0 ? null : typeof(MenuManager).Assembly.GetType(label.Substring(0, dot));
        var piece = type != null && type.IsSubclassOf(typeof(Component)) ? Scenes.Built(type.Name) : null;
        var text = piece?.GetType().GetField(label.Substring(dot + 1))?.GetValue(piece) as UnityEngine.UI.Text;
        return text == null ? "no label " + label : text.text;
    }

    // Presses the button wired to that handler, then lets a frame run.
    public void Click(string handler, string arg)
    {
        var button = Art.ButtonFor(handler, arg);
        if (button == null) { output.WriteLine("no button for " + handler); return; }
        if (!button.gameObject.activeInHierarchy || !button.interactable) output.WriteLine("button not active: " + handler);
        Event(() => button.OnPointerClick(new PointerEventData()));
        Wait(1 / FrameRate);
    }

    // The event system logs what a handler throws and goes on, as Unity's does.
    static void Event(Action deliver)
    {
        try { deliver(); }
        catch (Exception e) { Debug.LogException(e is System.Reflection.TargetInvocationException t ? t.InnerException : e); }
    }

    public static string State()
    {
        string Of(Func<object> f) { try { return f()?.ToString() ?? "-"; } catch (NullReferenceException) { return "-"; } }
        var player = Of(() => OnlineManager.instance.yourPlayer);
        // The menu's pages are told by page= (none while the menu is hidden), the other windows by name.
        var pages = MenuManager.instance == null ? new string[0] : MenuManager.instance.menuWindows.Select(w => w.script?.GetType().Name).ToArray();
        var windows = string.Join(",", Art.Open<WindowBase>().Where(w => !pages.Contains(w)));
        var banners = string.Join(",", Art.Open<BannerBase>());
        return "state=" + Of(() => GameController.instance.gState)
            + " type=" + Of(() => VariablesGenerales.gameType)
            + " world=" + Of(() => TerrainGenerator.instance.currentWorld.world)
            + " row=" + Of(() => PlayersManager.instance.player.currentBlockInfo.z)
            + " score=" + Of(() => PlayersManager.instance.player.maxForwardDistance)
            + " best=" + Of(() => ScoreManager.instance.bestScore)
            + " power=" + Of(() => SpecialHabilitiesManager.instance.playingWithPower ? SpecialHabilitiesManager.instance.specialButtonState : null)
            + " obstacles=" + Of(() => TerrainGenerator.instance.currentRows.Where(r => r.zPosition - PlayersManager.instance.player.currentBlockInfo.z is >= -2 and <= 8)
                .Sum(r => r.blocks.Count(b => b.mBlock != null && b.mBlock.hasObstacle)))
            // A cause only after a death: GameController.OnLost alone turns the swipe area off at a run's end.
            + " died=" + Of(() => GameController.instance.gState == GameController.GameState.Finished && !GameController.instance.dirController.activeSelf ? OnlineManager.instance.yourPlayer.dieType : null)
            + " diamonds=" + Of(() => OnlineManager.instance.yourPlayer.Diamonds)
            + " trophies=" + Of(() => OnlineManager.instance.yourPlayer.Trophies)
            + " page=" + Of(() => MenuManager.instance.windows.activeInHierarchy ? MenuManager.instance.currentWindow.id : null)
            + " windows=" + (windows == "" ? "-" : windows)
            + " banners=" + (banners == "" ? "-" : banners)
            + " popup=" + Of(() => MNPopup.Current?.title);
    }
}
