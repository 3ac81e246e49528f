// Stand-in for the game's own web server: item backup/restore, session config/trial/alert, coupons, chosen hero, score ids/submits/lists and news pages, kept in memory and read from data.json.
// Usage: GameServer <port> [data file]. Binds http://127.0.0.1:<port>/ only; each request is matched on the last
// segment of its path (the game's hosts are replaced by WWW's GAME_SERVER_URL) and logged as one line on stdout.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;

static class Program
{
    const int MaxScoreRows = 100;

    class ItemBackup { public string deviceId, items; public int count, transactions; }
    class Score { public string userId, fbId, name, ver; public int score; public int[] state = new int[5]; public long order; }

    // Everything earlier requests stored.
    static readonly Dictionary<string, ItemBackup> items = new Dictionary<string, ItemBackup>();
    static readonly Dictionary<string, string> chosenHeroes = new Dictionary<string, string>();
    static readonly HashSet<string> redeemed = new HashSet<string>();   // userId + "\n" + coupon (upper case)
    static readonly HashSet<string> scoreSessions = new HashSet<string>();
    static readonly List<Score> scores = new List<Score>();

    static JsonObject data;

    static int Main(string[] args)
    {
        if (args.Length < 1 || !int.TryParse(args[0], out int port))
        {
            Console.Error.WriteLine("usage: GameServer <port> [data.json]");
            return 2;
        }
        string dataPath = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data.json");
        data = JsonNode.Parse(File.ReadAllText(dataPath)).AsObject();

        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; listener.Stop(); };
        Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/ (data: " + dataPath + ")");

        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { break; }   // stopped (Ctrl+C)
            Handle(context);
        }
        listener.Close();
        Console.WriteLine("GameServer stopped");
        return 0;
    }

    static void Handle(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        int status = 200;
        string contentType = "text/plain; charset=utf-8";
        string reply;
        try
        {
            NameValueCollection q = HttpUtility.ParseQueryString(request.Url.Query);
            NameValueCollection form = ReadForm(request);
            string path = request.Url.AbsolutePath;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            switch (name)
            {
                case "updateitems.php": reply = UpdateItems(form); break;
                case "getitems.php": reply = GetItems(q); break;
                case "startsession.php": reply = StartSession(q); contentType = "application/json"; break;
                case "redeem.php": reply = Redeem(q); contentType = "application/json"; break;
                case "chosenhero.php": reply = ChosenHero(form); break;
                case "getuniqueid.php": reply = NewScoreSession(); break;
                case "submitscore.php": reply = SubmitScore(form); break;
                case "getscores.php": reply = GetScores(q); break;
                default:
                    JsonObject pages = data["pages"] as JsonObject;
                    if (name != "" && pages != null && pages.TryGetPropertyValue(name, out JsonNode page) && page != null)
                    {
                        reply = page.GetValue<string>();
                        contentType = "text/html; charset=utf-8";
                    }
                    else { status = 404; reply = "Not found"; }
                    break;
            }
        }
        catch (Exception e) { status = 500; reply = "error: " + e.Message; }

        byte[] body = Encoding.UTF8.GetBytes(reply);
        context.Response.StatusCode = status;
        context.Response.ContentType = contentType;
        context.Response.ContentLength64 = body.Length;
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
        string shown = reply.Length > 120 ? reply.Substring(0, 120) + "..." : reply;
        Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + request.HttpMethod + " " + request.Url.PathAndQuery
            + " -> " + status + " " + shown.Replace("\n", " "));
    }

    static NameValueCollection ReadForm(HttpListenerRequest request)
    {
        if (!request.HasEntityBody) return new NameValueCollection();
        using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            return HttpUtility.ParseQueryString(reader.ReadToEnd());
    }

    static int Int(string s) { return int.TryParse(s, out int n) ? n : 0; }

    // --- Items backup and restore (AppStore): the items string is kept and returned as sent.

    static string UpdateItems(NameValueCollection form)
    {
        string userId = form["userId"];
        if (string.IsNullOrEmpty(userId)) return "BadID";
        if (form["items"] == null) return "BadItems";
        items[userId] = new ItemBackup
        {
            deviceId = form["deviceId"], items = form["items"],
            count = Int(form["count"]), transactions = Int(form["transactions"]),
        };
        return "1";
    }

    static string GetItems(NameValueCollection q)
    {
        string userId = q["userId"];
        if (string.IsNullOrEmpty(userId)) return "BadID";
        if (!items.TryGetValue(userId, out ItemBackup backup) || backup.items == "") return "NotFound";
        return "Result:" + backup.items;
    }

    // --- Session start and coupons (PlayerSession).

    static string StartSession(NameValueCollection q)
    {
        JsonObject session = data["session"]?.AsObject() ?? new JsonObject();
        JsonObject trial = session["trial"]?.DeepClone() as JsonObject;
        if (trial != null && trial["startDay"] != null && trial["startDay"].GetValue<int>() < 0)
            trial["startDay"] = DateTime.UtcNow.AddHours(-8).DayOfYear;   // "today", as DailyTrial.GetCurrentDay counts it
        var reply = new JsonObject
        {
            ["config"] = session["config"]?.DeepClone(),
            ["trial"] = trial,
            ["alert"] = session["alert"]?.DeepClone(),
        };
        return reply.ToJsonString();
    }

    static string Redeem(NameValueCollection q)
    {
        string userId = q["userId"], coupon = (q["coupon"] ?? "").Trim().ToUpperInvariant();
        var reply = new JsonObject { ["coinAmount"] = 0, ["error"] = "" };
        JsonObject coupons = data["coupons"] as JsonObject ?? new JsonObject();
        JsonArray resets = data["resetCoupons"] as JsonArray ?? new JsonArray();
        JsonNode amount = coupons.FirstOrDefault(c => c.Key.ToUpperInvariant() == coupon).Value;
        if (string.IsNullOrEmpty(userId)) reply["error"] = "Missing user id";
        else if (resets.Any(r => r?.GetValue<string>().ToUpperInvariant() == coupon)) reply["error"] = "Account reset successful";
        else if (amount == null) reply["error"] = "Invalid coupon code: " + q["coupon"];
        else if (!redeemed.Add(userId + "\n" + coupon)) reply["error"] = "Coupon already redeemed";
        else reply["coinAmount"] = amount.GetValue<int>();
        return reply.ToJsonString();
    }

    // --- Chosen free hero (LaneSplitterPurchases); the caller ignores the reply.

    static string ChosenHero(NameValueCollection form)
    {
        string userId = form["UserId"];
        if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(form["Hero"])) return "BadID";
        chosenHeroes[userId] = form["Hero"];
        return "1";
    }

    // --- Scores (GlobalScoreHandler, StatWindow).

    static string NewScoreSession()
    {
        string id = Guid.NewGuid().ToString("N");
        scoreSessions.Add(id);
        return id;
    }

    static string SubmitScore(NameValueCollection form)
    {
        if (!scoreSessions.Contains(form["gameId"] ?? "")) return "BadGameId";
        if (string.IsNullOrEmpty(form["userId"])) return "BadID";
        if (!int.TryParse(form["score"], out int value)) return "BadScore";
        var s = new Score
        {
            userId = form["userId"], fbId = form["fbId"] ?? "", ver = form["ver"], score = value, order = scores.Count,
            // StatWindow splits rows on '|' and columns on ','.
            name = (form["name"] ?? "").Replace(',', ' ').Replace('|', ' ').Trim(),
        };
        for (int i = 0; i < 5; i++) s.state[i] = Int(form["state" + i]);
        scores.Add(s);
        return "1";
    }

    // type 0 = top scores (score), type 1 = longest wheelies (state1, in seconds). Rows "value,name" joined by '|',
    // best entry per player, highest first; range=friends&fbids=a,b,.. lists only those Facebook ids, as "value,fbId".
    static string GetScores(NameValueCollection q)
    {
        string type = q["type"] ?? "0";
        if (type != "0" && type != "1") return "error: unknown score type " + type;
        Func<Score, int> value = type == "0" ? (Func<Score, int>)(s => s.score) : (s => s.state[1]);
        bool friends = q["range"] == "friends";
        IEnumerable<Score> pool = scores;
        Func<Score, string> player = s => s.userId;
        if (friends)
        {
            var ids = new HashSet<string>((q["fbids"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries));
            pool = pool.Where(s => s.fbId != "" && ids.Contains(s.fbId));
            player = s => s.fbId;
        }
        var rows = pool.GroupBy(player)
            .Select(g => g.OrderByDescending(value).ThenBy(s => s.order).First())
            .OrderByDescending(value).ThenBy(s => s.order)
            .Take(MaxScoreRows)
            .Select(s => value(s) + "," + (friends ? s.fbId : s.name));
        return string.Join("|", rows);
    }
}
