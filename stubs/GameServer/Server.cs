// Stand-in for the game's REST server, its lobby list, the asset-bundle hosts, the benchmark results page and the statistics logger, written from the client's calls: state in memory, replies signed as the client checks them, billing unpaid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
    public class Account
    {
        public string Uid, Email, Password, Name = "";
        public readonly string Token = Guid.NewGuid().ToString("N");
        public readonly Dictionary<string, int> Wealth = new Dictionary<string, int> { ["RUBIES"] = 0, ["LIVES"] = 3, ["PREMIUM_ACCOUNT"] = 0 };
        public DateTime? LifeSince;
        public JsonObject SaveInfo;
        public string SaveData;
        public DateTime GiftAfter;
        public readonly List<JsonNode> Gifts = new List<JsonNode>(), Bonuses = new List<JsonNode>(), Friends = new List<JsonNode>(), Reports = new List<JsonNode>();
    }

    public class Server : IDisposable
    {
        public static readonly string[] WebHosts = { "studio.example", "dir.game.example", "cdn-fast.example", "mirror-fast.example", "cdn-slow.example", "mirror-slow.example", "mirror2-fast.example", "mirror2-slow.example", "game.example" };
        public const string Lobby = "http://studio.example:8080/adlobby1";
        public readonly object Gate = new object();
        public readonly List<Account> Accounts = new List<Account>();
        public readonly List<string> Statistics = new List<string>(), Requests = new List<string>(), Benchmarks = new List<string>();
        public readonly List<JsonObject> Chat = new List<JsonObject>();
        public readonly List<(JsonObject payment, Account payer)> Payments = new List<(JsonObject, Account)>();
        public double LifeIncomeDelay = 30 * 60;
        public int MaxLives = 3, LifeToRubyRatio = 5;
        public bool SignRepliesWrong;
        public int Port { get; private set; }
        public int StatsPort { get; private set; }
        readonly HttpListener http = new HttpListener();
        readonly List<(string token, int version, Account player, string gameId, bool host)> queue = new List<(string, int, Account, string, bool)>();
        UdpClient udp;

        /// <summary>Port 0 takes a free one.</summary>
        public Server Start(int port = 0, int statsPort = 0)
        {
            udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, statsPort));
            StatsPort = ((IPEndPoint)udp.Client.LocalEndPoint).Port;
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            http.Prefixes.Add("http://127.0.0.1:" + port + "/");
            http.Start();
            Task.Run(Listen);
            Task.Run(Receive);
            return this;
        }

        /// <summary>The host names the game uses, each pointed at this server.</summary>
        public Dictionary<string, string> HostMap =>
            WebHosts.ToDictionary(h => h, h => "127.0.0.1:" + Port).Concat(new[] { KeyValuePair.Create("logger.game-stats.example", "127.0.0.1:" + StatsPort) }).ToDictionary(p => p.Key, p => p.Value);

        public string HostMapSetting => string.Join(";", HostMap.Select(p => p.Key + "=" + p.Value));

        public void Dispose()
        {
            http.Close();
            udp.Dispose();
        }

        async Task Receive()
        {
            while (true)
            {
                UdpReceiveResult datagram;
                try { datagram = await udp.ReceiveAsync(); }
                catch (Exception) { return; }
                string text = Encoding.UTF8.GetString(datagram.Buffer);
                Console.WriteLine("stats: " + text);
                lock (Gate) Statistics.Add(text);
            }
        }

        async Task Listen()
        {
            while (http.IsListening)
            {
                HttpListenerContext context;
                try { context = await http.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath, reply = "";
            int rest = path.IndexOf("/rest/", StringComparison.Ordinal);
            try
            {
                if (path.EndsWith(".json"))
                    reply = new JsonObject { ["s"] = new JsonArray(new JsonObject { ["url"] = Lobby, ["w"] = 1 }) }.ToJsonString();
                else if (rest >= 0)
                {
                    string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd(), r = context.Request.Headers["r"] ?? "";
                    lock (Gate)
                        reply = context.Request.Headers["sig"] != Md5("REQUEST_SIGNING_SALT" + body + "!!-00" + r) ? Error(403, "WrongRequestSignature")
                            : Rest(path.Substring(rest + 6), body.Length > 0 ? JsonNode.Parse(body) : new JsonObject(), Accounts.FirstOrDefault(a => a.Token == context.Request.Headers["loginToken"]));
                    context.Response.Headers["SIG"] = Md5((SignRepliesWrong ? "" : "s-((") + reply + "RESPONSE_SIGNING_SALT" + "rD" + r);
                }
                else if (path == "/benchmark/benchmark.php")
                {
                    Console.WriteLine("benchmark: " + context.Request.Url.Query);
                    lock (Gate) Benchmarks.Add(context.Request.Url.Query);
                    reply = "Benchmark results saved";
                }
                else if (!path.EndsWith(".unity3d"))
                    context.Response.StatusCode = 404;
            }
            catch (Exception e)
            {
                Console.WriteLine(path + ": " + e);
                context.Response.StatusCode = 500;
            }
            context.Response.Close(Encoding.UTF8.GetBytes(reply), false);
        }

        static string Md5(string s) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();

        static JsonObject Reply(string type, params (string key, JsonNode value)[] fields)
        {
            var o = new JsonObject { ["_t"] = type };
            foreach (var f in fields) o[f.key] = f.value;
            return o;
        }

        static string Error(int code, string error) => Reply("Error", ("code", code), ("error", error)).ToJsonString();

        static long Now => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        static JsonArray List(IEnumerable<JsonNode> items) => new JsonArray(items.Select(i => i.DeepClone()).ToArray());

        public Account Find(string uid)
        {
            Account account = Accounts.FirstOrDefault(a => a.Uid == uid);
            if (account == null)
                Accounts.Add(account = new Account { Uid = uid });
            return account;
        }

        string Rest(string endpoint, JsonNode q, Account me)
        {
            string S(string key) => (string)q[key];
            Requests.Add(endpoint);
            if (endpoint == "account/register" || endpoint == "account/changeUid" || endpoint == "account/playerInfo" || !endpoint.StartsWith("account/"))
            {
                if (me == null)
                    return Error(401, "NotAuthorized");
                Regain(me);
            }
            switch (endpoint)
            {
                case "account/register":
                    if (Accounts.Any(a => a.Email == S("email") && a != me))
                        return Error(409, "EmailAlreadyUsed");
                    me.Email = S("email");
                    me.Password = S("password");
                    return LoginToken(me);
                case "account/changeUid":
                    me.Uid = S("uid");
                    return Reply("ChangeUidResponse", ("success", true)).ToJsonString();
                case "account/playerInfo":
                    return Reply("PlayerInfoResponse", ("rating", 1200), ("leagueId", 0), ("division", 0), ("nick", me.Name), ("photo", "")).ToJsonString();
                case "save/info":
                    return me.SaveInfo == null ? Error(404, "NoSavesFound") : me.SaveInfo.ToJsonString();
                case "save/load":
                    return me.SaveData ?? "";
                case "save":
                    if (me.SaveInfo != null && S("lastSaveHash") != (string)me.SaveInfo["saveHash"])
                        return Error(409, "NewerSaveExists");
                    me.SaveData = S("data");
                    me.SaveInfo = Reply("SaveLogInfo", ("description", S("desc")), ("saveHash", S("currentSaveHash")), ("createdAt", Now), ("format", (int)q["format"]));
                    return me.SaveInfo.ToJsonString();
                case "wealth/info":
                    return new JsonArray(me.Wealth.Select(w => (JsonNode)Reply("W", ("type", w.Key), ("balance", w.Value),
                        ("secondsTillNext", w.Key == "LIVES" && me.LifeSince != null ? (long)Math.Ceiling(LifeIncomeDelay - (DateTime.UtcNow - me.LifeSince.Value).TotalSeconds) : 0L))).ToArray()).ToJsonString();
                case "wealth":
                    foreach (JsonNode tx in q.AsArray())
                    {
                        Console.WriteLine("wealth: " + me.Uid + " " + tx["type"] + " " + tx["delta"] + " " + tx["txType"]);
                        Apply(me, (string)tx["type"], (int)tx["delta"], (string)tx["txType"]);
                    }
                    me.Reports.Add(q.DeepClone());
                    return "";
                case "payment":
                    // mail.ru's page script takes the reply as a JS object naming the service for its payment dialog.
                    string link = S("source") == "MOIMIR_RU" ? new JsonObject { ["service_id"] = Payments.Count + 1, ["service_name"] = S("type") }.ToJsonString() : Lobby + "/pay/" + (Payments.Count + 1);
                    var payment = Reply("Payment", ("externalLink", link), ("status", "CREATED"), ("type", S("type")), ("source", S("source")), ("time", Now), ("id", Payments.Count + 1));
                    Payments.Add((payment, me));
                    return payment.ToJsonString();
                case "ping/2":
                    var ping = Reply("P", ("gifts", List(me.Gifts)), ("sl", 0), ("bonuses", List(me.Bonuses)));
                    me.Gifts.Clear();
                    me.Bonuses.Clear();
                    return ping.ToJsonString();
                case "bonus/report":
                    // A bonus the server holds under that name is handed out now, as with the sign-in and the ping.
                    JsonNode held = me.Bonuses.FirstOrDefault(b => (string)b["name"] == S("bonusId"));
                    me.Bonuses.Remove(held);
                    return (held ?? Reply("BonusResponse", ("bonusType", "ONE_TIME"), ("rewardType", "RUBIES"), ("completed", false), ("name", S("bonusId")))).ToJsonString();
                case "integration/getFriends":
                    return Reply("GetFriendsResponse", ("friends", List(me.Friends))).ToJsonString();
                case "integration/syncFriends":
                    me.Friends.Clear();
                    me.Friends.AddRange(q.AsArray().Select(f => Reply("FriendInfo", ("uid", (string)f["uid"]), ("name", (string)f["name"]), ("lastName", (string)f["lastName"]), ("photo", (string)f["photo"]))));
                    return Reply("GetFriendsResponse", ("friends", List(me.Friends))).ToJsonString();
                case "integration/friendInfo":
                    Account friend = Find(S("uid"));
                    return Reply("FriendInfoResponse", ("name", friend.Name), ("lastName", ""), ("livesAmount", friend.Wealth["LIVES"]), ("rating", 1200)).ToJsonString();
                case "integration/gift":
                    foreach (JsonNode uid in q["uids"].AsArray())
                        Gift(me.Uid, (string)uid, S("giftType"));
                    me.GiftAfter = DateTime.UtcNow.AddDays(1);
                    return "";
                case "integration/syncMyInfo":
                    me.Name = S("name");
                    return "";
                case "chat/send":
                    Console.WriteLine("chat/send " + S("type") + " in " + S("rmNm") + ": " + S("msg"));
                    Chat.Add(Reply("ChatMsg", ("roomName", S("rmNm")), ("id", Chat.Count + 1), ("name", me.Name), ("time", Now), ("text", S("msg")), ("type", S("type"))));
                    goto case "chat/get";
                case "chat/get":
                    return List(Chat.Where(m => (string)m["roomName"] == S("rmNm") && (int)m["id"] > (int)q["pos"])).ToJsonString();
                case "game/ask":
                    string token = Guid.NewGuid().ToString("N");
                    queue.Add((token, (int)q["version"], me, null, false));
                    return Reply("PlayerToken", ("playerToken", token)).ToJsonString();
                case "game/check":
                    return Check(S("playerToken"));
                case "game/cancel":
                    queue.RemoveAll(e => e.token == S("playerToken"));
                    return "";
                case "wealth/addItem":
                case "integration/referral":
                case "integration/shareLevel":
                case "game/lvlDone":
                    me.Reports.Add(q.DeepClone());
                    return "";
            }
            if (endpoint.StartsWith("game/game/"))
            {
                me.Reports.Add(q.DeepClone());
                return "";
            }
            if (endpoint.StartsWith("account/"))
                return SignIn(endpoint.Substring(8), S("uid"), S("email"), S("password"));
            return Error(404, "UnknownRequest");
        }

        /// <summary>A registered email signs in with its password; otherwise the platform's uid names the account.</summary>
        string SignIn(string method, string uid, string email, string password)
        {
            Account account;
            if (!string.IsNullOrEmpty(email))
            {
                account = Accounts.FirstOrDefault(a => a.Email == email && a.Password == password);
                if (account == null)
                    return Error(401, "LoginCredentialsWrong");
            }
            else if (string.IsNullOrEmpty(uid))
                return Error(401, "AuthenticationException");
            else
                account = Find(uid);
            Console.WriteLine("account/" + method + ": " + account.Uid);
            return LoginToken(account);
        }

        string LoginToken(Account account)
        {
            var token = Reply("LoginToken", ("loginToken", account.Token), ("data", null), ("bonuses", List(account.Bonuses)),
                ("giftAfter", Math.Max(0, (account.GiftAfter - DateTime.UtcNow).TotalSeconds)));
            account.Bonuses.Clear();
            return token.ToJsonString();
        }

        /// <summary>Spending is taken as reported; rubies and premium are credited only by payments (MarkPaid) and bonuses, lives also by rubies converted.</summary>
        void Apply(Account account, string type, int delta, string txType)
        {
            if (type == "LIVES")
                account.Wealth["LIVES"] = Math.Max(0, account.Wealth["LIVES"] + delta);
            else if (type == "RUBIES" && delta < 0 && account.Wealth["RUBIES"] >= -delta)
            {
                account.Wealth["RUBIES"] += delta;
                if (txType == "PurchaseLives")
                    account.Wealth["LIVES"] += -delta / LifeToRubyRatio;
            }
            Regain(account);
        }

        /// <summary>One life per LifeIncomeDelay while below MaxLives.</summary>
        void Regain(Account account)
        {
            DateTime now = DateTime.UtcNow;
            if (account.Wealth["LIVES"] >= MaxLives)
            {
                account.LifeSince = null;
                return;
            }
            account.LifeSince ??= now;
            int lives = (int)((now - account.LifeSince.Value).TotalSeconds / LifeIncomeDelay);
            account.Wealth["LIVES"] = Math.Min(MaxLives, account.Wealth["LIVES"] + lives);
            account.LifeSince = account.Wealth["LIVES"] >= MaxLives ? null : account.LifeSince.Value.AddSeconds(lives * LifeIncomeDelay);
        }

        /// <summary>Pairs two players of the same protocol version; the one who asked first hosts.</summary>
        string Check(string token)
        {
            int me = queue.FindIndex(e => e.token == token);
            if (me < 0)
                return Error(404, "NotInQueue");
            if (queue[me].gameId == null)
            {
                int other = queue.FindIndex(e => e.token != token && e.gameId == null && e.version == queue[me].version);
                if (other >= 0)
                {
                    string gameId = Guid.NewGuid().ToString("N").Substring(0, 8);
                    queue[me] = (queue[me].token, queue[me].version, queue[me].player, gameId, me < other);
                    queue[other] = (queue[other].token, queue[other].version, queue[other].player, gameId, other < me);
                }
            }
            var entry = queue[me];
            var opponent = queue.FirstOrDefault(e => e.gameId != null && e.gameId == entry.gameId && e.token != token).player;
            return Reply("LobbyStatus", ("state", entry.gameId == null ? "WAITING" : "MATCHED_READY"), ("queueSize", queue.Count(e => e.gameId == null)),
                ("gameId", entry.gameId), ("isHost", entry.host), ("opponentInfo", opponent?.Name)).ToJsonString();
        }

        /// <summary>A life gift: the receiver gets the life at once and the gift with its next ping.</summary>
        public void Gift(string fromUid, string toUid, string giftType = "LIFE")
        {
            lock (Gate)
            {
                Account from = Find(fromUid), to = Find(toUid);
                to.Wealth["LIVES"]++;
                Regain(to);
                to.Gifts.Add(Reply("GiftResponse", ("sender", from.Name), ("uid", fromUid), ("type", giftType)));
                Console.WriteLine("gift " + giftType + ": " + fromUid + " -> " + toUid);
            }
        }

        /// <summary>A bonus for the player, handed out with the next sign-in or ping (or the page's report of its name); rubies and lives are credited at once, as wealth the server keeps.</summary>
        public void GrantBonus(string uid, string bonusType, string rewardType, int amount, string name = "")
        {
            lock (Gate)
            {
                Account account = Find(uid);
                account.Bonuses.Add(Reply("BonusResponse", ("bonusType", bonusType), ("rewardType", rewardType), ("completed", true), ("amount", amount), ("name", name), ("day", 1)));
                if (rewardType == "RUBIES" || rewardType == "LIFE")
                    account.Wealth[rewardType == "LIFE" ? "LIVES" : "RUBIES"] += amount;
                Regain(account);
            }
        }

        /// <summary>The payment provider's confirmation: only this credits a purchase (premium, or the rubies its item names).</summary>
        public void MarkPaid(long id)
        {
            lock (Gate)
            {
                var (payment, account) = Payments[(int)id - 1];
                if ((string)payment["status"] == "PAID")
                    return;
                payment["status"] = "PAID";
                string item = (string)payment["type"];
                if (item == "premium_account")
                    account.Wealth["PREMIUM_ACCOUNT"] = 1;
                else
                    account.Wealth["RUBIES"] += int.Parse(new string(item.Where(char.IsDigit).ToArray()));
            }
        }
    }
}
