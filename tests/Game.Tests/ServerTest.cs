using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Threading;
using Host;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game against its server's stand-in, started here on a free port with the game's host names pointed at it.</summary>
    public abstract class ServerTest : GameTest, IDisposable
    {
        protected readonly GameServer.Server server = new GameServer.Server().Start();

        protected ServerTest()
        {
            foreach (var host in server.HostMap) HostMap.Add(host.Key, host.Value);
            Session.Save = Session.sessionPlayer = null;
        }

        public void Dispose()
        {
            server.Dispose();
            Partner(PartnerKind.None);
            Session.GameType = GameType.None;
        }

        protected static void Partner(PartnerKind kind)
        {
            GlobalSetup.SetProjectConfig(GameScenes.ProjectConfig.GetComponent<ProjectConfig>());
            PartnerSetup.Parther = kind;
            PartnerSetup.CurrentPartnerConfig = PartnerSetup.Partners[kind];
        }

        protected static bool Screen(string text) => GameHost.ScreenText().Contains(text);

        /// <summary>Frames paced near real time, since the server answers in real time.</summary>
        protected static void Wait(float seconds, Func<bool> done = null)
        {
            for (float t = 0; done == null ? t < seconds : !done(); t += Engine.FrameDeltaTime, Thread.Sleep(2))
            {
                Assert.True(t < seconds, "Timed out at:\n" + GameHost.ScreenText());
                Engine.RunFrame();
            }
        }

        protected static void Until(Func<bool> done) => Wait(30, done);

        /// <summary>Does something, then waits for the game's next request to that endpoint and its answer.</summary>
        protected void Then(string endpoint, Action action)
        {
            int seen;
            lock (server.Gate) seen = server.Requests.Count;
            action();
            Until(() => { lock (server.Gate) return server.Requests.Skip(seen).Contains(endpoint); });
            Wait(0.5f);
        }

        /// <summary>A fresh game process booted to the main menu; a web partner reads its uid from the page address: the portal's page given a partner argument, else one carrying uid.</summary>
        protected static void Boot(string uid = null, string partner = null)
        {
            ((IDictionary)typeof(SingletonScript).GetField("singletons", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            IngamePopup.popups.Clear();
            GameHost.Start(partner == null ? new string[0] : new[] { "partner=" + partner });
            if (partner == null) Application.srcValue = "http://game.example/game.html?uid=" + uid;
            Until(() => Application.loadedLevelName == "Loader");
            GameHost.Click("SkipButton");
            Until(() => Screen("[Singleplayer]"));
        }

        protected GameServer.Account Account(string uid) { lock (server.Gate) return server.Find(uid); }

        /// <summary>Waits for the account's save on the server to carry that gold, as the save's description gives it (the game spaces its uploads 5 real seconds apart).</summary>
        protected void UntilSavedGold(string uid, int gold) => Wait(200, () => Account(uid).SaveInfo is System.Text.Json.Nodes.JsonObject info && ((string)info["description"]).Split(';')[2] == gold.ToString());

        /// <summary>A profile made from the menu, as a new player makes it.</summary>
        protected static void NewProfile()
        {
            GameHost.Click("Singleplayer");
            GameHost.Click("HumanCampaign");
            Engine.RunSeconds(0.5f);
        }
    }
}
