using System;
using System.Diagnostics;
using System.IO;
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
    public class NetworkTests : GameTest, IDisposable
    {
        readonly StringBuilder output = new StringBuilder();
        Process other;
        int seen;

        /// <summary>Starts the other game process with its own PlayerPrefs; both sides' host names lead to the server stand-in if given, else to a closed port.</summary>
        void StartOther(GameServer.Server server = null, params string[] args)
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var map = "master.game.example=127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + ";" + (server?.HostMapSetting ?? "dir.game.example=127.0.0.1:9;studio.example=127.0.0.1:9");
            free.Stop();
            foreach (var pair in map.Split(';')) HostMap.Add(pair.Split('=')[0], pair.Split('=')[1]);
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll") + " " + string.Join(" ", args)) { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            start.Environment["GAME_HOSTMAP"] = map;
            start.Environment["GAME_PREFS_FILE"] = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid() + ".json");
            other = Process.Start(start);
            DataReceivedEventHandler read = (_, e) => { lock (output) output.AppendLine(e.Data); };
            other.OutputDataReceived += read;
            other.ErrorDataReceived += read;
            other.BeginOutputReadLine();
            other.BeginErrorReadLine();
            Other("wait 1", "click Skip");
        }

        public void Dispose()
        {
            other?.Kill(true);
            other?.Dispose();
            PartnerSetup.Parther = PartnerKind.None;
            PartnerSetup.CurrentPartnerConfig = PartnerSetup.Partners[PartnerKind.None];
        }

        /// <summary>This side: a fresh game booted to the main menu.</summary>
        void Boot(params string[] args)
        {
            GameHost.Start(args);
            Until(() => Application.loadedLevelName == "Loader");
            GameHost.Click("SkipButton");
            Until(() => GameHost.ScreenText().Contains("[Singleplayer]"));
        }

        void Other(params string[] commands)
        {
            foreach (var c in commands) other.StandardInput.WriteLine(c);
        }

        /// <summary>Runs this side's frames, paced near real time as the other side runs, until done; fails after 40 s.</summary>
        void Until(Func<bool> done)
        {
            for (var end = DateTime.Now.AddSeconds(40); !done(); Thread.Sleep(20))
            {
                Assert.True(DateTime.Now < end, "Timed out. This side:\n" + GameHost.ScreenText() + "\nOther side:\n" + output);
                Engine.RunFrame();
            }
        }

        /// <summary>Waits until the other process printed the text after what was seen before, asking for its screen now and then.</summary>
        void OtherShows(string text)
        {
            var ask = DateTime.Now;
            Until(() =>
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
            Other("click Multiplayer", "wait 1", "click CreateGame", "wait 1", "click CreateGame");
            OtherShows("WaitingForPlayers");
            Click("Multiplayer");
        }

        [Fact]
        public void A_created_game_is_listed_on_the_other_side_and_joining_loads_its_map_on_both()
        {
            OtherCreatesAGame();
            Click("GameList");
            Until(() => GameHost.ScreenText().Contains("AllYouNeed Deathmatch"));
            GameHost.Click("ConnectToGame");
            Until(() => Application.loadedLevelName == "Loading");
            OtherShows("== screen: Loading");
            Assert.Equal(GameType.Network, Session.GameType);
            Assert.Equal("AllYouNeed", Session.CurrentLevel.Scene);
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
                Click("Connect");
                Until(() => GameHost.ScreenText().Contains("server use protocol version 11, but you - 10"));
            }
            finally { GlobalSetup.NetworkProtocolVersion = 11; }
            OtherShows("Wrong protocol 11 vs 10");
            Assert.Equal("MainMenu", Application.loadedLevelName);
            Assert.NotEqual(GameType.Network, Session.GameType);
        }
    }
}
