// Stand-in for the game's server: accounts in memory, one JSON request per HTTP POST, the duel on a WebSocket (Duel.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
    public class Progress { public int p, q; public long t; }

    public class Account
    {
        public string id, hash, google, device, image = "", name, local;
        public int trophies, crowns, diamonds, skin, win, total, earnings, monto, nmonto, racha, lastracha;
        public int best, runs, run, playSeconds, storyFails, storyVideos, freeD, videoD;
        public long freeT, videoT;
        public bool bot, paid;
        public List<string> bought = new List<string>();
        public List<Progress> quest = new List<Progress>();
        public JsonArray textures = new JsonArray();
        public List<long> matches = new List<long>();
        public bool Owns(int s) => bought.Any(b => b.Split(',')[0] == s.ToString());
    }

    public class Server
    {
        public string URL { get; private set; }
        public readonly JsonObject data;
        internal readonly object gate = new object();
        internal readonly Random rnd = new Random();
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        readonly HttpListener http = new HttpListener();
        int nextId = 1, nextRun = 1;

        public static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        /// <summary>The data file next to the program, unless GAME_SERVER_DATA names another.</summary>
        public static string DataFile => Environment.GetEnvironmentVariable("GAME_SERVER_DATA") is string f && f != "" ? f
            : Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "data.json");

        Server(string file) { data = JsonNode.Parse(File.ReadAllText(file)).AsObject(); }

        /// <summary>Listens on http://127.0.0.1:port/ (port 0: a free one) and answers until Stop.</summary>
        public static Server Start(int port, string dataFile = null)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            var s = new Server(dataFile ?? DataFile) { URL = "http://127.0.0.1:" + port + "/" };
            s.http.Prefixes.Add(s.URL);
            s.http.Start();
            Task.Run(s.Loop);
            return s;
        }

        public void Stop() { if (http.IsListening) http.Stop(); http.Close(); }

        public static void Main(string[] args)
        {
            string p = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            var s = Start(int.TryParse(p, out int port) ? port : 0);
            Console.WriteLine(s.URL);
            var done = new ManualResetEventSlim();
            Console.CancelKeyPress += (o, e) => { e.Cancel = true; done.Set(); };
            done.Wait();
            s.Stop();
        }

        async Task Loop()
        {
            while (http.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await http.GetContextAsync(); } catch (Exception) { return; }
                _ = Task.Run(() => Handle(ctx));
            }
        }

        async Task Handle(HttpListenerContext ctx)
        {
            try
            {
                if (ctx.Request.IsWebSocketRequest) { await Duel.Serve(this, ctx); return; }
                // The receipt validator's stand-in (IAPManager.validatorURL): it reaches no store, so it refuses every receipt.
                if (ctx.Request.Url.AbsolutePath == "/receiptAndroid") { ctx.Response.StatusCode = 403; ctx.Response.Close(); return; }
                string body = await new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEndAsync();
                var q = (string.IsNullOrWhiteSpace(body) ? null : JsonNode.Parse(body) as JsonObject) ?? new JsonObject();
                JsonObject rep;
                lock (gate) rep = Apply(ctx.Request.Url.AbsolutePath.Trim('/'), q);
                rep["time"] = Now;
                byte[] bytes = Encoding.UTF8.GetBytes(rep.ToJsonString());
                ctx.Response.ContentType = "application/json";
                ctx.Response.ContentLength64 = bytes.Length;
                await ctx.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[GameServer] " + e.Message);
                try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch (Exception) { }
            }
        }

        // ---- reading values ----
        public static string S(JsonNode n) => n == null ? null : n is JsonValue v && v.TryGetValue(out string s) ? s : n.ToJsonString();
        public static string S(JsonObject o, string k) => S(o[k]) ?? "";
        public static int I(JsonObject o, string k) => int.TryParse(S(o, k), out int i) ? i : 0;
        public static double D(JsonObject o, string k) => double.TryParse(S(o, k), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d) ? d : 0;
        public static bool B(JsonObject o, string k) => bool.TryParse(S(o, k), out bool b) && b;
        internal JsonObject Cfg(string k) => data[k].AsObject();
        internal int[] Prizes => data["streakPrizes"].AsArray().Select(n => (int)n).ToArray();
        internal IEnumerable<JsonObject> Skins => data["skins"].AsArray().Select(n => n.AsObject());
        internal JsonObject Skin(int id) => Skins.FirstOrDefault(s => I(s, "id") == id);
        internal int World(string name) => I(Cfg("worlds"), name);
        // A skin the player makes in the skin editor (unlocked through skin/edited, never bought).
        internal static bool Edited(JsonObject s) => s != null && S(s, "type") == "edited";
        static JsonObject Err(string type) => new JsonObject { ["error"] = type };
        T Pick<T>(IList<T> l) => l[rnd.Next(l.Count)];

        internal Account NewAccount(bool bot)
        {
            var a = new Account { id = (nextId++).ToString(), hash = Guid.NewGuid().ToString("N"), bot = bot };
            a.name = bot ? Pick(Cfg("bots")["names"].AsArray().Select(S).ToList()) : S(data, "defaultName") + a.id;
            a.local = bot ? Pick(Cfg("bots")["locations"].AsArray().Select(S).ToList()) : S(data, "defaultLocal");
            a.diamonds = I(data, "startDiamonds");
            a.skin = I(data, "startSkin");
            a.bought.Add(a.skin + ",0");
            a.nmonto = Prizes[1];
            a.freeT = a.videoT = Now;
            a.freeD = I(Cfg("presents")["free"].AsObject(), "diamonds");
            a.videoD = I(Cfg("presents")["video"].AsObject(), "diamonds");
            accounts[a.id] = a;
            return a;
        }

        /// <summary>The account of that id, for tests that set up its state.</summary>
        public Account AccountOf(string id) => accounts.TryGetValue(id, out Account a) ? a : null;

        internal Account Find(string id, string hash) => id != null && accounts.TryGetValue(id, out Account a) && !a.bot && a.hash == hash ? a : null;

        /// <summary>The trophies move by w when the higher (or equal) player wins and by b when the lower one does;
        /// a win at the trophy cap earns a crown; the winner's streak and prize grow, the loser's streak ends.</summary>
        internal void Result(Account win, Account lose, int b, int w)
        {
            int max = I(Cfg("match"), "maxTrophies"), d = win.trophies >= lose.trophies ? w : b;
            int[] p = Prizes;
            if (win.trophies >= max) win.crowns++;
            win.trophies = Math.Min(max, win.trophies + d);
            lose.trophies = Math.Max(0, lose.trophies - d);
            win.win++;
            win.racha = win.lastracha = Math.Min(win.racha + 1, p.Length - 1);
            win.monto = p[win.racha];
            win.nmonto = p[Math.Min(win.racha + 1, p.Length - 1)];
            lose.racha = 0;
        }

        // ---- replies ----
        JsonArray Quest(Account a) => new JsonArray(a.quest.Select(p => (JsonNode)new JsonObject { ["p"] = p.p, ["q"] = p.q, ["t"] = p.t }).ToArray());

        JsonObject Presents(Account a) => new JsonObject
        {
            ["free"] = new JsonObject { ["t"] = a.freeT, ["d"] = a.freeD },
            ["video"] = new JsonObject { ["t"] = a.videoT, ["d"] = a.videoD },
        };

        JsonObject Record(Account a) => new JsonObject
        {
            ["hash"] = a.hash, ["id"] = a.id, ["local"] = a.local, ["name"] = a.name, ["trophies"] = a.trophies,
            ["crowns"] = a.crowns, ["diamonds"] = a.diamonds, ["skin"] = a.skin, ["win"] = a.win, ["total"] = a.total,
            ["totalearnings"] = a.earnings, ["monto"] = a.monto, ["nmonto"] = a.nmonto, ["racha"] = a.racha,
            ["lastracha"] = a.lastracha, ["quest"] = Quest(a), ["paid"] = a.paid, ["presents"] = Presents(a),
        };

        JsonObject Extra(Account a)
        {
            var r = Record(a);
            string[] levels = data["levels"].AsArray().Select(S).ToArray();
            r["skins"] = new JsonArray(Skins.Select(s => (JsonNode)new JsonObject
            {
                ["nombre"] = S(s, "name"), ["skinid"] = I(s, "id"), ["precio"] = I(s, "price"),
                ["skintype"] = Array.IndexOf(levels, S(s, "level")), ["metros"] = s.ContainsKey("meters") ? I(s, "meters") : 180,
                ["productID"] = S(s, "product"), ["map"] = World(S(s, "world")), ["unlockladder"] = I(s, "trophies"),
            }).ToArray());
            r["bought"] = string.Join(":", a.bought);
            var packs = new JsonArray();
            var quests = new JsonArray();
            var types = Cfg("questTypes");
            int order = 0;
            foreach (JsonObject p in data["packs"].AsArray())
            {
                int id = I(p, "id");
                packs.Add(new JsonObject { ["packid"] = id, ["orderid"] = order++, ["worldid"] = World(S(p, "world")) });
                int n = 0;
                foreach (JsonArray q in p["quests"].AsArray())
                    quests.Add(new JsonObject { ["packid"] = id, ["orderid"] = ++n, ["questType"] = I(types, S(q[0])), ["questVar"] = (int)q[1], ["reward"] = (int)q[2], ["extra"] = 0 });
                foreach (JsonArray q in p["secret"]?.AsArray() ?? new JsonArray())
                    quests.Add(new JsonObject { ["packid"] = id, ["orderid"] = ++n, ["questType"] = I(types, "SECRET_SKIN"), ["questVar"] = (int)q[1], ["reward"] = (int)q[0], ["extra"] = (int)q[0] });
            }
            r["packs"] = packs;
            r["quests"] = quests;
            r["edited"] = a.textures.DeepClone();
            var bets = new JsonObject();
            int i = 0;
            foreach (long t in a.matches.Skip(Math.Max(0, a.matches.Count - 20)))
                bets["r" + i++] = DateTimeOffset.FromUnixTimeSeconds(t).ToString("yyyy-MM-dd HH:mm:ss");
            r["bets"] = new JsonArray(bets);
            return r;
        }

        // ---- requests ----
        JsonObject Apply(string path, JsonObject q)
        {
            if (B(data, "maintenance")) return Err("MAINTENANCE");
            if (path == "register") return Register(q);
            if (!accounts.TryGetValue(S(q, "id"), out Account a) || a.bot || a.hash != S(q, "hash")) return Err("INVALID_SESSION");
            // Diamonds the client gained on its own (gems picked up, doubled by a video) since the last reply.
            a.diamonds += Math.Max(0, I(q, "pending"));
            JsonObject r = Request(path, q, a);
            if (!r.ContainsKey("diamonds")) r["diamonds"] = a.diamonds;
            return r;
        }

        JsonObject Register(JsonObject q)
        {
            if (!Version.TryParse(S(q, "version"), out Version v) || v < Version.Parse(S(data, "minVersion"))) return Err("DEPRECATED_API");
            string google = S(q, "google"), device = S(q, "device");
            Account a = google == "" ? null : accounts.Values.FirstOrDefault(x => x.google == google);
            if (a == null && S(q, "id") != "")
            {
                if (!accounts.TryGetValue(S(q, "id"), out a) || a.bot || a.hash != S(q, "hash")) return Err("INVALID_SESSION");
            }
            a ??= device == "" ? null : accounts.Values.FirstOrDefault(x => x.device == device);
            // Diamonds gained on the device since the session's last answer (a reconnect keeps them).
            if (a != null && a.id == S(q, "id")) a.diamonds += Math.Max(0, I(q, "pending"));
            a ??= NewAccount(false);
            if (google != "") { a.google = google; a.image = S(q, "image"); }
            if (device != "") a.device = device;
            return Record(a);
        }

        JsonObject Request(string path, JsonObject q, Account a)
        {
            switch (path)
            {
                case "extra": return Extra(a);
                case "user": return Record(a);
                case "player":
                    if (!accounts.TryGetValue(S(q, "of"), out Account o)) return Err("ERROR");
                    return new JsonObject
                    {
                        ["name"] = o.name, ["local"] = o.local, ["trophies"] = o.trophies, ["crowns"] = o.crowns, ["win"] = o.win,
                        ["total"] = o.total, ["totalearnings"] = o.earnings, ["skins"] = string.Join(":", o.bought), ["image"] = o.image,
                    };
                case "name":
                    string name = S(q, "name").Trim();
                    if (name.Length == 0 || name.Length > 20) return Err("ERROR");
                    a.name = name;
                    return new JsonObject { ["name"] = name };
                case "skin/select":
                    if (!int.TryParse(S(q, "skin"), out int sel) || !a.Owns(sel)) return Err("ERROR");
                    a.skin = sel;
                    return Record(a);
                case "skin/buy": return Buy(a, I(q, "skin"));
                case "skin/edited":
                    string entry = S(q, "skin");
                    int eid = int.TryParse(entry.Split(',')[0], out int e) ? e : int.MinValue;
                    if (!Edited(Skin(eid)) || entry.Split(',').Length < 6) return Err("ERROR");
                    a.bought.RemoveAll(b => b.Split(',')[0] == eid.ToString());
                    a.bought.Add(entry);
                    return new JsonObject { ["bought"] = string.Join(":", a.bought) };
                case "skins":
                    var list = S(q, "skins").Split(':').Where(b => int.TryParse(b.Split(',')[0], out int id) && Skin(id) != null).ToList();
                    if (list.Count == 0) return Err("ERROR");
                    a.bought = list;
                    return new JsonObject { ["bought"] = string.Join(":", a.bought) };
                case "skin/texture":
                    accounts.TryGetValue(S(q, "of"), out Account owner);
                    var tex = owner?.textures.Select(n => n.AsObject()).FirstOrDefault(t => I(t, "skin") == I(q, "skin"));
                    return new JsonObject { ["skin"] = I(q, "skin"), ["data"] = tex == null ? "" : S(tex, "data") };
                case "machine": return Machine(a, I(q, "map"));
                case "present/free": return Present(a, false);
                case "present/video": return Present(a, true);
                case "streak/take":
                    int amount = a.monto;
                    a.diamonds += amount;
                    a.earnings += amount;
                    a.monto = a.racha = a.lastracha = 0;
                    a.nmonto = Prizes[1];
                    return new JsonObject { ["amount"] = amount };
                case "streak/cancel":
                    if (a.monto <= 0) return Err("ERROR");
                    a.monto = a.racha = a.lastracha = 0;
                    a.nmonto = Prizes[1];
                    return Record(a);
                case "story/end": return StoryEnd(a, I(q, "p"), I(q, "q"), B(q, "first"));
                case "story/unlock":
                    var pr = a.quest.Find(x => x.p == I(q, "p"));
                    if (pr == null) return Err("ERROR");
                    pr.t = Now;
                    return new JsonObject { ["quest"] = Quest(a) };
                case "story/fail": return new JsonObject { ["fails"] = ++a.storyFails };
                case "story/video": return new JsonObject { ["videos"] = ++a.storyVideos };
                case "rankings":
                    bool crowns = S(q, "kind") == "legladder", local = B(q, "local");
                    var top = accounts.Values.Where(x => !local || x.local == a.local)
                        .OrderByDescending(x => crowns ? x.crowns : x.trophies).Take(I(data, "rankingSize"));
                    return new JsonObject { ["list"] = new JsonArray(top.Select(x => (JsonNode)new JsonObject
                        { ["id"] = x.id, ["nombre"] = x.name, ["ladder"] = x.trophies, ["legladder"] = x.crowns, ["local"] = x.local }).ToArray()) };
                case "offline/start":
                    a.run = nextRun++;
                    return new JsonObject { ["run"] = a.run };
                case "offline/end":
                    if (I(q, "run") != a.run || a.run == 0) return Err("ERROR");
                    a.run = 0;
                    a.runs++;
                    a.best = Math.Max(a.best, I(q, "distance"));
                    a.playSeconds += (int)D(q, "duration");
                    return new JsonObject { ["best"] = a.best, ["runs"] = a.runs, ["playSeconds"] = a.playSeconds };
                // The store's purchase token is what the game's server checks with the store; this stand-in
                // reaches no store, so it refuses every purchase.
                case "inapp": return Err("ERROR");
            }
            return Err("ERROR");
        }

        JsonObject Buy(Account a, int id)
        {
            var s = Skin(id);
            if (s == null || a.Owns(id) || S(s, "level") == "Secret" || S(s, "product") != "" || Edited(s)
                || I(s, "price") > a.diamonds || I(s, "trophies") > a.trophies) return Err("ERROR");
            a.diamonds -= I(s, "price");
            a.bought.Add(id + ",0");
            return new JsonObject { ["bought"] = string.Join(":", a.bought) };
        }

        /// <summary>The cards machine: a random skin not yet owned (of one world, or any for -1), for its price.</summary>
        JsonObject Machine(Account a, int map)
        {
            int price = I(data, "machinePrice");
            if (a.diamonds < price) return Err("ERROR");
            var free = Skins.Where(s => !a.Owns(I(s, "id")) && S(s, "level") != "Secret" && S(s, "product") == "" && !Edited(s)
                && (map == -1 || World(S(s, "world")) == map)).ToList();
            if (free.Count == 0) return new JsonObject { ["none"] = true };
            int id = I(Pick(free), "id");
            a.diamonds -= price;
            a.bought.Add(id + ",0");
            return new JsonObject { ["skin"] = id, ["bought"] = string.Join(":", a.bought) };
        }

        JsonObject Present(Account a, bool video)
        {
            var cfg = Cfg("presents")[video ? "video" : "free"].AsObject();
            if (Now < (video ? a.videoT : a.freeT)) return Err("ERROR");
            int amount = video ? a.videoD : a.freeD;
            a.diamonds += amount;
            long next = Now + I(cfg, "cooldown");
            if (video) { a.videoT = next; a.videoD = I(cfg, "diamonds"); } else { a.freeT = next; a.freeD = I(cfg, "diamonds"); }
            return new JsonObject { ["amount"] = amount, ["t"] = next, ["d"] = video ? a.videoD : a.freeD };
        }

        /// <summary>first: opens the pack (the first in order at once, later ones after packLock seconds);
        /// otherwise the quest q of pack p is done: the next normal quest pays its gems, a secret one gives its skin.</summary>
        JsonObject StoryEnd(Account a, int p, int q, bool first)
        {
            var packs = data["packs"].AsArray().Select(n => n.AsObject()).ToList();
            int order = packs.FindIndex(x => I(x, "id") == p);
            if (order < 0) return Err("ERROR");
            var progress = a.quest.Find(x => x.p == p);
            int reward = 0;
            if (first)
            {
                if (progress == null) a.quest.Add(new Progress { p = p, q = 0, t = order == 0 ? Now : Now + I(data, "packLock") });
            }
            else
            {
                var quests = packs[order]["quests"].AsArray();
                var secret = (packs[order]["secret"]?.AsArray() ?? new JsonArray()).ElementAtOrDefault(q - quests.Count - 1);
                if (secret != null)
                {
                    if (!a.Owns((int)secret[0])) a.bought.Add((int)secret[0] + ",0");
                }
                else if (progress == null || q != progress.q + 1 || q > quests.Count) return Err("ERROR");
                else
                {
                    progress.q = q;
                    reward = (int)quests[q - 1][2];
                    a.diamonds += reward;
                }
            }
            return new JsonObject { ["quest"] = Quest(a), ["reward"] = reward, ["bought"] = string.Join(":", a.bought) };
        }
    }
}
