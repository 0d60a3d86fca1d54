// Stand-in for the game's duel service: one WebSocket per player, matched with a stand-in opponent that hops
// forward in its own lane at a fixed pace (now and then using its power), waiting in front of water or an obstacle,
// on the terrain the searching client sent (the game's own rows), which the match hands back;
// the result is the farther row when the player's clock ends.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
    class Duel
    {
        readonly Server s;
        readonly Account you;
        readonly WebSocket ws;
        readonly SemaphoreSlim sending = new SemaphoreSlim(1, 1);
        readonly CancellationTokenSource stop = new CancellationTokenSource();
        Account bot;
        JsonObject match;
        JsonArray rows;
        int youZ = 5, botZ = 5, botX, b, w;
        bool searching, started, ended;

        Duel(Server s, Account you, WebSocket ws) { this.s = s; this.you = you; this.ws = ws; }

        public static async Task Serve(Server s, HttpListenerContext ctx)
        {
            Account a;
            lock (s.gate) a = s.Find(ctx.Request.QueryString["id"], ctx.Request.QueryString["hash"]);
            if (a == null) { ctx.Response.StatusCode = 401; ctx.Response.Close(); return; }
            var d = new Duel(s, a, (await ctx.AcceptWebSocketAsync(null)).WebSocket);
            var buf = new byte[1 << 16];
            try
            {
                while (d.ws.State == WebSocketState.Open)
                {
                    var ms = new MemoryStream();
                    WebSocketReceiveResult r;
                    do { r = await d.ws.ReceiveAsync(new ArraySegment<byte>(buf), CancellationToken.None); ms.Write(buf, 0, r.Count); }
                    while (!r.EndOfMessage && r.MessageType != WebSocketMessageType.Close);
                    if (r.MessageType == WebSocketMessageType.Close) break;
                    if (JsonNode.Parse(ms.ToArray()) is JsonObject m) await d.On(m);
                }
            }
            catch (Exception e) when (e is WebSocketException || e is System.Text.Json.JsonException) { }
            await d.Leave();
        }

        async Task Send(JsonObject m)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(m.ToJsonString());
            await sending.WaitAsync();
            try { if (ws.State == WebSocketState.Open) await ws.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None); }
            catch (WebSocketException) { }
            finally { sending.Release(); }
        }

        async Task On(JsonObject m)
        {
            switch (Server.S(m, "t"))
            {
                case "find":
                    if (searching || match != null) return;
                    searching = true;
                    await Send(new JsonObject { ["t"] = "searching" });
                    _ = Search(Server.S(m, "skin"), m["terrain"]?.DeepClone());
                    break;
                case "stop":
                    if (!searching) return;
                    searching = false;
                    stop.Cancel();
                    await Send(new JsonObject { ["t"] = "canceled" });
                    break;
                case "start":
                    if (match == null || started) return;
                    started = true;
                    _ = Hop();
                    break;
                case "pos": case "trunk": case "died":
                    if (match != null && !ended) youZ = Server.I(m, "z");
                    break;
                case "emoji":
                    // The stand-in opponent answers an emoji with the same one.
                    if (match != null && !ended && Server.I(m, "i") >= 0) await Send(new JsonObject { ["t"] = "emoji", ["i"] = Server.I(m, "i") });
                    break;
                case "end":
                    if (match == null || ended) return;
                    youZ = Server.I(m, "z");
                    await Send(End());
                    break;
                // look, power, powerEnd, shock: a human opponent's client would replay them; the stand-in does not react.
            }
        }

        async Task Search(string skin, JsonNode terrain)
        {
            var cfg = s.Cfg("match");
            var delay = cfg["searchDelay"].AsArray();
            try { await Task.Delay(TimeSpan.FromSeconds((double)delay[0] + s.rnd.NextDouble() * ((double)delay[1] - (double)delay[0])), stop.Token); }
            catch (TaskCanceledException) { return; }
            int start;
            lock (s.gate)
            {
                if (!searching) return;
                searching = false;
                int spread = Server.I(cfg, "trophySpread"), max = Server.I(cfg, "maxTrophies");
                bot = s.NewAccount(true);
                bot.trophies = Math.Clamp(you.trophies + s.rnd.Next(-spread, spread + 1), 0, max);
                bot.racha = s.rnd.Next(0, 4);
                var skins = s.Skins.Where(k => Server.S(k, "level") != "Secret" && !Server.Edited(k)).ToList();
                bot.skin = Server.I(skins[s.rnd.Next(skins.Count)], "id");
                bot.bought.Add(bot.skin + ",0");
                // Elo-like deltas: w when the higher player wins (small), b when the lower one wins (large).
                int hi = Math.Max(you.trophies, bot.trophies), lo = Math.Min(you.trophies, bot.trophies);
                double k = Server.D(cfg, "trophyK"), e = 1 / (1 + Math.Pow(10, (lo - hi) / 400.0));
                w = (int)Math.Round(k * (1 - e));
                b = (int)Math.Round(k * e);
                int.TryParse(skin.Split(',')[0], out int skinId);
                var mine = s.Skin(skinId);
                int world = mine == null ? 0 : s.World(Server.S(mine, "world"));
                rows = terrain?["R"] as JsonArray;
                start = s.rnd.Next(1, 3);
                botX = start == 2 ? 4 : 5;
                you.matches.Add(Server.Now);
                match = new JsonObject
                {
                    ["t"] = "match", ["start"] = start,
                    ["opponent"] = new JsonObject { ["id"] = bot.id, ["name"] = bot.name, ["local"] = bot.local, ["trophies"] = bot.trophies, ["racha"] = bot.racha, ["skin"] = bot.skin + ",0" },
                    ["challenge"] = new JsonObject
                    {
                        ["world"] = world, ["timer"] = Server.D(cfg, "duration"),
                        ["b"] = b, ["w"] = w, ["wc"] = you.trophies >= max ? 1 : 0, ["wa"] = you.nmonto,
                    },
                    // The match terrain, the same for both players: the searching client's.
                    ["terrain"] = terrain,
                };
            }
            await Send(match);
        }

        /// <summary>The stand-in opponent: one forward hop every botHop seconds in its lane, until the match ends;
        /// every botPower-th turn instead it uses its skin's power on the block ahead of where the power starts, as a real
        /// client's target lies (Bar's starts a column right and two rows ahead: BarComponent.OnStartPower; its progress counts hops only).
        /// It waits in front of water (a water row, type 2, or a water block of a bridge row) or an obstacle block (type 7).</summary>
        async Task Hop()
        {
            var cfg = s.Cfg("match");
            var pace = TimeSpan.FromSeconds(Server.D(cfg, "botHop"));
            var until = DateTime.UtcNow.AddSeconds(Server.D(cfg, "duration") + 15);
            int turn = 0, power = Server.I(cfg, "botPower");
            bool bar = Server.S(s.Skin(bot.skin), "power") == "BarComponent";
            try
            {
                while (!ended && DateTime.UtcNow < until)
                {
                    await Task.Delay(pace, stop.Token);
                    if (ended) break;
                    if (power > 0 && ++turn % power == 0) { await Send(new JsonObject { ["t"] = "power", ["x"] = botX + (bar ? 1 : 0), ["z"] = botZ + (bar ? 3 : 1) }); continue; }
                    var next = rows?.Count > botZ + 1 ? rows[botZ + 1] : null;
                    if (Server.S(next?["t"]) == "2" || Server.S(next?["B"]?[botX]?["t"]) is "2" or "7") continue;
                    int z = Interlocked.Increment(ref botZ);
                    await Send(new JsonObject { ["t"] = "pos", ["d"] = "Up", ["x"] = botX, ["z"] = z, ["j"] = true });
                }
            }
            catch (TaskCanceledException) { }
        }

        /// <summary>Ends the match once: trophies, wins and streaks applied to both sides.</summary>
        JsonObject End()
        {
            lock (s.gate)
            {
                ended = true;
                stop.Cancel();
                string r = youZ > botZ ? "win" : youZ < botZ ? "lost" : "draw";
                you.total++;
                bot.total++;
                if (r != "draw") s.Result(r == "win" ? you : bot, r == "win" ? bot : you, b, w);
                return new JsonObject { ["t"] = "result", ["r"] = r, ["you"] = youZ, ["opp"] = botZ };
            }
        }

        async Task Leave()
        {
            searching = false;
            stop.Cancel();
            // Leaving a started match loses it.
            if (match != null && !ended) { youZ = -1; End(); }
            try { if (ws.State == WebSocketState.Open || ws.State == WebSocketState.CloseReceived) await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None); }
            catch (WebSocketException) { }
            ws.Dispose();
        }
    }
}
