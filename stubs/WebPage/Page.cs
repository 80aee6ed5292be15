// Stand-in for the game's host web page on each portal (VK, Facebook, Kongregate, mail.ru, Odnoklassniki, Fog, Inbox.lv, NotDoppler), written from src/'s calls:
// runs what the game hands to Application.ExternalEval against the portal's page functions and answers as the page does; user and friends from settings; invites and shares recorded; payment windows closed unpaid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Hosting;

namespace Portal
{
	public class Page
	{
		/// <summary>The partner arguments whose game runs inside a portal's page.</summary>
		public static readonly string[] Partners = { "vk", "kongregate", "mm", "facebook", "fog", "inbox", "ok", "notd" };
		static HttpListener api;
		static int apiPort;
		/// <summary>The page last opened.</summary>
		public static Page Current { get; private set; }

		public readonly string Partner, Url;
		public readonly List<string> Invites = new List<string>(), Shares = new List<string>(), Windows = new List<string>();
		readonly Dictionary<string, object> me;
		readonly List<Dictionary<string, object>> friends;
		readonly Scope page = new Scope();
		readonly Dictionary<string, List<object>> listeners = new Dictionary<string, List<object>>();

		/// <summary>
		/// Opens the partner's page around the game: Application.ExternalEval reaches its script from now on. The page's user and
		/// friends come from the settings file (GAME_PAGE, else page.json beside the program); Url is the address the page gives the game.
		/// </summary>
		public static Page Open(string partner, string settingsFile = null)
		{
			Current = new Page(partner, File.ReadAllText(settingsFile ?? Environment.GetEnvironmentVariable("GAME_PAGE") ?? Path.Combine(AppContext.BaseDirectory, "page.json")));
			WebPage.Handler = Current.Eval;
			return Current;
		}

		public void Eval(string script)
		{
			try { Script.Run(script, page); }
			catch (ScriptError e) { Debug.LogError("Page: script error: " + e.Message + " in: " + script); }
		}

		Page(string partner, string settings)
		{
			Partner = partner;
			me = (Dictionary<string, object>)Script.Value(settings);
			friends = ((List<object>)me["friends"]).Cast<Dictionary<string, object>>().ToList();
			Url = "http://" + partner + ".portal.example/game/game.unity3d?uid=" + Uri.EscapeDataString(S(me, "uid")) + "&data=" + Uri.EscapeDataString(S(me, "token"));
			Define("JSON", Obj(("stringify", (Native)(a => Script.Json(a[0])))));
			Define("ReportBonusResponse", (Native)(a => { Debug.Log("Page: bonus report answered " + Script.ToStr(a[0])); return null; }));
			switch (partner)
			{
				case "vk":
					Define("VKCallMethod", Do(Invites, "VKCallMethod"));
					Define("OpenPaymentVk", Do(Windows, "OpenPaymentVk"));
					Define("SyncFriends", (Native)(a => Send("IntegrationService", "SyncFriends", friends.Cast<object>().ToList())));
					foreach (string share in new[] { "shareLevelUp", "shareUnlock", "shareUpgrade", "shareWin", "shareCollect" })
						Define(share, Do(Shares, share));
					break;
				case "facebook":
					Define("OpenPaymentFb", Do(Windows, "OpenPaymentFb"));
					break;
				case "ok":
					Define("OpenPaymentOk", Do(Windows, "OpenPaymentOk"));
					Define("FAPI", Obj(("UI", Obj(("showConfirmation", Do(Shares, "FAPI.UI.showConfirmation"))))));
					break;
				case "fog":
					Define("fetchUserToken", (Native)(a => Send("IntegrationService", "TokenFeched", me["token"])));
					goto case "inbox";
				case "inbox":
				case "notd":
					Define("OpenLightboxOverlay", Do(Windows, "OpenLightboxOverlay"));
					break;
				case "kongregate":
					var unity = Obj(("SendMessage", (Native)(a => Send(a[0], a[1], a[2]))));
					Define("kongregateUnitySupport", Obj(("getUnityObject", (Native)(a => unity)),
						("initAPI", (Native)(a => Send(a[0], a[1], S(me, "uid") + "|" + S(me, "name") + "|" + S(me, "token"))))));
					var services = Obj(("isGuest", (Native)(a => S(me, "uid") == "0")),
						("getUserId", (Native)(a => me["uid"])), ("getUsername", (Native)(a => me["name"])), ("getGameAuthToken", (Native)(a => me["token"])),
						("addEventListener", (Native)(a => Listen(a[0], a[1]))), ("showRegistrationBox", Do(Windows, "kongregate.services.showRegistrationBox")),
						("showInvitationBox", Do(Invites, "kongregate.services.showInvitationBox")), ("showShoutBox", Do(Shares, "kongregate.services.showShoutBox")));
					// The purchase window closes unpaid and hands its callback the result.
					var mtx = Obj(("purchaseItems", Do(Windows, "kongregate.mtx.purchaseItems", a => Script.Call(a[1], Obj(("success", false))))));
					Define("kongregate", Obj(("services", services), ("mtx", mtx)));
					ServeKongregateApi();
					break;
				case "mm":
					Define("SendMessageToUnity", (Native)(a => Send(a[0], a[1], a[2])));
					string login = Script.Json(Obj(("vid", me["uid"]), ("session_key", me["token"]), ("app_id", "1"), ("window_id", "1")));
					Define("passLoginData", (Native)(a => Send("IntegrationService", "LoadLoginData", Convert.ToBase64String(Encoding.UTF8.GetBytes(login)))));
					// The invitation dialog closes with the friends the settings' "invite" list names chosen (nobody without one).
					var invite = Do(Invites, "mailru.app.friends.invite", a => Invited(me.TryGetValue("invite", out object chosen) ? ((List<object>)chosen).Select(Script.ToStr) : new string[0]));
					var app = Obj(("events", Obj(("friendsInvitation", "friendsInvitation"))), ("friends", Obj(("invite", invite))),
						("payments", Obj(("showDialog", Do(Windows, "mailru.app.payments.showDialog")))));
					Native getInfo = a => Script.Call(a[0], a.Length > 1 ? friends.Where(f => ((List<object>)a[1]).Contains(f["uid"])).Select(MailUser).ToList() : new List<object> { MailUser(me) });
					Native getAppUsers = a => Script.Call(a[0], friends.Select(f => f["uid"]).ToList());
					var common = Obj(("stream", Obj(("post", Do(Shares, "mailru.common.stream.post")))), ("users", Obj(("getInfo", getInfo))), ("friends", Obj(("getAppUsers", getAppUsers))));
					Define("mailru", Obj(("events", Obj(("listen", (Native)(a => Listen(a[0], a[1]))))), ("app", app), ("common", common)));
					break;
			}
		}

		/// <summary>
		/// What the page's user does on the page itself (typed `page <action> [args]`), answered as the page does: signin [uid name token]
		/// on Kongregate (its login event, the settings' user if none given), invite uid... (friends chosen in mail.ru's invitation dialog),
		/// the page's pay and bonus &lt;id&gt; buttons, result &lt;text&gt;.
		/// </summary>
		public void Act(string action, string[] args)
		{
			switch (action)
			{
				case "signin":
					if (args.Length == 3) { me["uid"] = args[0]; me["name"] = args[1]; me["token"] = args[2]; }
					Debug.Log("Page: signed in as " + S(me, "uid"));
					Fire("login", null);
					break;
				case "invite": Invited(args); break;
				case "pay": Send("IntegrationService", "OpenPaymentWindow", ""); break;
				case "bonus" when args.Length == 1: Send("IntegrationService", "ReportBonus", args[0]); break;
				case "result": Send("IntegrationService", "ReceiveResult", string.Join(" ", args)); break;
				default: Debug.Log("Page: its actions are signin [uid name token], invite uid..., pay, bonus <id>, result <text>"); break;
			}
		}

		/// <summary>mail.ru's invitation dialog closed with those of the page's friends chosen (their uids as numbers).</summary>
		void Invited(IEnumerable<string> uids)
		{
			var chosen = friends.Select(f => S(f, "uid")).Where(uids.Contains).Select(u => double.TryParse(u, out double n) ? n : (object)u).ToList();
			Debug.Log("Page: invitation closed with " + chosen.Count + " of the page's friends chosen");
			Fire("friendsInvitation", Obj(("status", "closed"), ("data", chosen)));
		}

		void Define(string name, object value) => page.Vars[name] = value;

		static Dictionary<string, object> Obj(params (string key, object value)[] members) => members.ToDictionary(m => m.key, m => m.value);

		static string S(Dictionary<string, object> o, string key) => o.TryGetValue(key, out object v) ? Script.ToStr(v) : "";

		static object MailUser(Dictionary<string, object> u) => Obj(("uid", u["uid"]), ("first_name", u["name"]), ("last_name", S(u, "lastName")), ("pic", S(u, "photo")), ("sex", 0.0));

		/// <summary>A page function that the player sees as a dialog: recorded and printed, closed at once (a payment window unpaid), then `closed` runs.</summary>
		Native Do(List<string> record, string name, Action<object[]> closed = null) => a =>
		{
			string call = name + "(" + string.Join(", ", a.Where(x => !(x is Function || x is Native)).Select(Script.Json)) + ")";
			record.Add(call);
			Debug.Log("Page: " + (record == Windows ? "payment window " + call + " closed unpaid" : (record == Invites ? "invite " : "share ") + call));
			closed?.Invoke(a);
			return null;
		};

		object Listen(object eventName, object handler)
		{
			string key = Script.ToStr(eventName);
			if (!listeners.ContainsKey(key)) listeners[key] = new List<object>();
			listeners[key].Add(handler);
			return null;
		}

		void Fire(string eventName, object e)
		{
			if (listeners.TryGetValue(eventName, out List<object> handlers))
				foreach (object h in handlers) Script.Call(h, e);
		}

		/// <summary>The page's SendMessage to a game object; an object or array goes as its JSON text.</summary>
		static object Send(object target, object method, object value)
		{
			string text = value is string str ? str : Script.Json(value);
			Debug.Log("Page: SendMessage('" + target + "', '" + method + "', " + text + ")");
			GameObject.Find(Script.ToStr(target)).SendMessage(Script.ToStr(method), text);
			return null;
		}

		/// <summary>Kongregate's web API (api.kongregate.com/api/user_info.json) for the page's user and friends, on a local port the host name is pointed at.</summary>
		static void ServeKongregateApi()
		{
			if (api == null)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				apiPort = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				api = new HttpListener();
				api.Prefixes.Add("http://127.0.0.1:" + apiPort + "/");
				api.Start();
				Task.Run(async () =>
				{
					while (true)
					{
						HttpListenerContext c = await api.GetContextAsync();
						c.Response.Close(Encoding.UTF8.GetBytes(Current.UserInfo(c.Request.QueryString["user_ids"])), false);
					}
				});
			}
			HostMap.Add("api.kongregate.com", "127.0.0.1:" + apiPort);
		}

		/// <summary>?user_id=…&amp;friends=true gives the user with friend_ids; ?user_ids=a,b gives those users.</summary>
		string UserInfo(string userIds)
		{
			Dictionary<string, object> Info(Dictionary<string, object> u) => Obj(("success", true), ("user_id", u["uid"]),
				("user_vars", Obj(("username", u["name"]), ("avatar_url", S(u, "photo")), ("gender", ""))));
			if (userIds != null)
				return Script.Json(Obj(("success", true), ("users", friends.Where(f => userIds.Split(',').Contains(S(f, "uid"))).Select(Info).Cast<object>().ToList())));
			var info = Info(me);
			info["friend_ids"] = friends.Select(f => f["uid"]).ToList();
			return Script.Json(info);
		}
	}
}
