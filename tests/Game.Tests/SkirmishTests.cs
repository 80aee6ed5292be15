using System;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class SkirmishTests : GameTest
    {
        readonly ITestOutputHelper output;
        public SkirmishTests(ITestOutputHelper output) { this.output = output; GlobalSetup.Developer = false; }

        static bool Screen(string text) => GameHost.ScreenText().Contains(text);

        [Fact]
        public void Explore_skirmish()
        {
            var log = new System.IO.StringWriter(); Console.SetOut(log);
            try
            {
                MenuTests.Boot();
                GameHost.Click("Skirmish");
                GameHost.Click("Small");
                GameHost.Click("Easy");
                GameHost.Click("StartPlay");
                var t0 = DateTime.Now;
                for (int i = 0; i < 2000 && !(Application.loadedLevelName == "Small" && The.gameLogic != null && The.gameLogic.GameStarted); i++) Engine.RunFrame();
                output.WriteLine("loaded " + Application.loadedLevelName + " " + (DateTime.Now - t0));
                t0 = DateTime.Now;
                Engine.RunSeconds(20);
                output.WriteLine("20s in " + (DateTime.Now - t0));
                output.WriteLine("AI " + (The.Players.Computer.skirmishAI != null) + " buildings " + string.Join(",", UnityEngine.Object.FindObjectsOfType(typeof(Building)).Cast<Building>().Select(b => b.attackable.player.player + ":" + b.buildingRole + ":" + b.state)));
                output.WriteLine("monsters " + string.Join(",", UnityEngine.Object.FindObjectsOfType(typeof(Monster)).Cast<Monster>().Select(b => b.attackable.player.player + ":" + b.MonsterKind)));
                var ai = The.Players.Computer.skirmishAI;
                foreach (var f in ai.GetType().GetFields(System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance))
                {
                    var v = f.GetValue(ai);
                    output.WriteLine(f.Name + " = " + (v is System.Collections.IDictionary d ? string.Join(";", d.Keys.Cast<object>().Select(k => k + ":" + d[k])) : v is System.Collections.IEnumerable e && !(v is string) ? string.Join(";", e.Cast<object>()) : v));
                }
                output.WriteLine("res " + The.Players.Computer.Resources[ResourceType.Wood] + " spawns " + string.Join(";", The.gameLogic.buildingSpawns.Select(b => b.transform.position.x + " vis=" + The.Players.Computer.Vision.IsVisible(b) + " now=" + b.IsAllowedToBuidNow(BuildingRole.WoodGenerator, The.Players.Computer))));
                var main = The.Players.Human.Main;
                main.attackable.Hit(1e6f, DamageEffect.None);
                Engine.RunSeconds(3);
                output.WriteLine(GameHost.ScreenText());
            }
            finally { output.WriteLine(log.ToString()); }
        }

        [Theory]
        [InlineData("Benchmark", "Benchmark2", 150)]
        [InlineData("BotWars", "BotWars2", 60)]
        [InlineData("AllUnits", "AllUnits", 5)]
        [InlineData("Stability", "StabilityTest", 10)]
        public void Explore_tests(string button, string scene, float secs)
        {
            var log = new System.IO.StreamWriter("/tmp/sk/live-" + button + ".txt") { AutoFlush = true }; Console.SetOut(log);
            try
            {
                var dbg = typeof(Engine).Assembly.GetType("UnityEngine.Runtime").GetField("Dbg");
                new System.Threading.Thread(() => { for (int q = 0; q < 200; q++) { System.Threading.Thread.Sleep(1000); Console.WriteLine("DBG " + dbg.GetValue(null)); } }) { IsBackground = true }.Start();
                MenuTests.Boot();
                GameHost.Click("Options");
                GameHost.Key(new[] { "LeftControl", "LeftShift", "LeftAlt", "F12" });
                GameHost.Click("Tests");
                GameHost.Click(button);
                var t0 = DateTime.Now;
                for (int i = 0; i < 2000 && !(Application.loadedLevelName == scene && The.gameLogic != null && The.gameLogic.GameStarted); i++) Engine.RunFrame();
                output.WriteLine("loaded " + Application.loadedLevelName + " " + Session.GameType + " " + (DateTime.Now - t0));
                t0 = DateTime.Now;
                for (int k = 0; k < secs / 10; k++)
                {
                    for (int f = 0; f < 200; f++) { Engine.RunFrame(); Console.WriteLine("frame t=" + Time.time); }
                    output.WriteLine(k + " buildings " + string.Join(",", UnityEngine.Object.FindObjectsOfType(typeof(Building)).Cast<Building>().Select(b => b.attackable.player.player + ":" + b.buildingRole + ":" + b.state)));
                    output.WriteLine("monsters " + UnityEngine.Object.FindObjectsOfType(typeof(Monster)).Length + " " + string.Join(",", UnityEngine.Object.FindObjectsOfType(typeof(Monster)).Cast<Monster>().Select(b => b.attackable.player.player + ":" + b.MonsterKind).Distinct()));
                }
                output.WriteLine(secs + "s in " + (DateTime.Now - t0));
                output.WriteLine(GameHost.ScreenText());
            }
            finally { GlobalSetup.Developer = false; output.WriteLine(log.ToString()); }
        }
    }
}