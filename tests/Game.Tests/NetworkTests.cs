using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Host;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

namespace Game.Tests
{
    /// <summary>Two game processes on this machine over loopback: this test's engine is one peer, a host process started with piped commands the other.</summary>
    public class NetworkTests : ServerTest, IDisposable
    {
        readonly StringBuilder output = new StringBuilder();
        Process other;
        int seen;

        /// <summary>Starts the other game process with its own PlayerPrefs and web page; both sides' host names lead to the server stand-in and one MasterServer port.</summary>
        void StartOther(string partner = null)
        {
            var map = "master.game.example=127.0.0.1:" + FreePort() + ";" + server.HostMapSetting;
            foreach (var pair in map.Split(';')) HostMap.Add(pair.Split('=')[0], pair.Split('=')[1]);
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll") + (partner == null ? "" : " partner=" + partner)) { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            start.Environment["GAME_HOSTMAP"] = map;
            start.Environment["GAME_PREFS_FILE"] = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid() + ".json");
            start.Environment["GAME_PAGE"] = Path.Combine(Path.GetTempPath(), "game-tests-page-" + Guid.NewGuid() + ".json");
            File.WriteAllText(start.Environment["GAME_PAGE"], "{\"uid\": \"100600\", \"name\": \"Other\", \"token\": \"t2\", \"friends\": []}");
            other = Process.Start(start);
            DataReceivedEventHandler read = (_, e) => { lock (output) output.AppendLine(e.Data); };
            other.OutputDataReceived += read;
            other.ErrorDataReceived += read;
            other.BeginOutputReadLine();
            other.BeginErrorReadLine();
            Other("wait 1", "click Skip");
        }

        static int FreePort()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            return port;
        }

        /// <summary>The multiplayer menu's port field (on its connect-by-address screen) sets the port a game is then hosted on: a free one, so test runs side by side don't meet.</summary>
        readonly string gamePort = FreePort().ToString();

        string[] OtherOpensMultiplayer => new[] { "click Multiplayer", "wait 1", "click ConnectToIP", "wait 1", "type ServerPort=" + gamePort, "click Cancel", "wait 1" };

        public new void Dispose()
        {
            other?.Kill(true);
            other?.Dispose();
            base.Dispose();
        }

        void Other(params string[] commands)
        {
            foreach (var c in commands) other.StandardInput.WriteLine(c);
        }

        /// <summary>Runs this side's frames, paced near real time as the other side runs, until done; fails after 90 s (a loaded machine runs the other side's game time slower).</summary>
        void Paced(Func<bool> done)
        {
            for (var end = DateTime.Now.AddSeconds(90); !done(); Thread.Sleep(20))
            {
                if (DateTime.Now > end) lock (output) Assert.Fail("Timed out. This side:\n" + GameHost.ScreenText() + "\nOther side:\n" + output);
                Engine.RunFrame();
            }
        }

        /// <summary>Waits until the other process printed the text after what was seen before, asking for its screen now and then.</summary>
        void OtherShows(string text)
        {
            var ask = DateTime.Now;
            Paced(() =>
            {
                if (DateTime.Now > ask) { Other("screen"); ask = DateTime.Now.AddSeconds(0.5); }
                lock (output)
                {
                    var at = output.ToString().IndexOf(text, seen, StringComparison.Ordinal);
                    if (at >= 0) seen = at + text.Length;
                    return at >= 0;
                }
            });
        }

        static void Click(string target)
        {
            GameHost.Click(target);
            Engine.RunSeconds(0.5f);
        }

        void OtherCreatesAGame()
        {
            StartOther();
            Boot();
            OtherShows("[Multiplayer]");
            Other(OtherOpensMultiplayer);
            Other("click CreateGame", "wait 1", "click CreateGame");
            OtherShows("WaitingForPlayers");
            Click("Multiplayer");
        }

        /// <summary>This side signed in at the server through its web page, the other process (if wanted) as another player.</summary>
        void SignedIn(bool withOther)
        {
            if (withOther) StartOther("inbox");
            Partner(PartnerKind.Inbox);
            Boot("u1");
            Until(() => Session.IntegrationService.Get(WealthType.LIVES) > 0);
        }

        [Fact]
        public void A_game_created_on_one_side_is_joined_from_the_list_and_the_side_whose_main_building_falls_loses()
        {
            OtherCreatesAGame();
            Click("GameList");
            Paced(() => GameHost.ScreenText().Contains("AllYouNeed Deathmatch"));
            GameHost.Click("ConnectToGame");
            Paced(() => Application.loadedLevelName == "AllYouNeed" && The.gameLogic.GameStarted && The.Players.Local.Main != null);
            OtherShows("== screen: AllYouNeed");
            Assert.Equal(GameType.Network, Session.GameType);
            // The other side builds its main building there, and it is seen here; each side's once.
            Paced(() => The.gameLogic.FindAnyBuilding(The.Players.RemotePlayer.player, BuildingRole.Main) != null);
            Engine.RunSeconds(1);
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType(typeof(Building)).Cast<Building>().Count(b => b.buildingRole == BuildingRole.Main));
            var main = The.Players.Local.Main.attackable;
            main.Hit(main.MaxHP * 2, DamageEffect.None);
            Paced(() => The.gameLogic.GameEnded);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(LoseScreen)));
            OtherShows("Win Screen:Win");
        }

        [Fact]
        public void A_peer_of_another_protocol_version_is_refused()
        {
            OtherCreatesAGame();
            GlobalSetup.NetworkProtocolVersion = 10;
            try
            {
                Click("ConnectToIP");
                ImGui.QueueText("ServerIP", "127.0.0.1");
                ImGui.QueueText("ServerPort", gamePort);
                Click("Connect");
                Paced(() => GameHost.ScreenText().Contains("server use protocol version 11, but you - 10"));
            }
            finally { GlobalSetup.NetworkProtocolVersion = 11; }
            OtherShows("Wrong protocol 11 vs 10");
            Assert.Equal("MainMenu", Application.loadedLevelName);
            Assert.NotEqual(GameType.Network, Session.GameType);
        }

        [Fact]
        public void Quick_play_matches_two_signed_in_players_at_the_game_server_and_both_load_one_map()
        {
            SignedIn(true);
            OtherShows("[Multiplayer]");
            Other("wait 2");
            Other(OtherOpensMultiplayer);
            Other("click QuickPlay", "wait 1", "click Play");
            OtherShows("PlayersInQueue");
            Click("Multiplayer");
            Click("QuickPlay");
            Click("Play");
            Paced(() => Application.loadedLevelName == Session.CurrentLevel.Scene && The.gameLogic.GameStarted);
            Assert.Equal(GameType.Network, Session.GameType);
            OtherShows("Registering host with gameId");
            OtherShows("== screen: " + Session.CurrentLevel.Scene);
        }

        [Fact]
        public void Quick_play_needs_a_life_or_premium()
        {
            SignedIn(false);
            Assert.True(Session.IntegrationService.Consume(WealthType.LIVES, Session.IntegrationService.Get(WealthType.LIVES), TransactionType.SpendLife));
            Click("Multiplayer");
            Click("QuickPlay");
            Assert.True(Screen("NoLives"));
            Assert.False(Screen("[Play]"));
            lock (server.Gate) Assert.DoesNotContain("game/ask", server.Requests);
        }
    }
}
