/*
 * Drives the game through its menus and checks what a skirmish and the developer test scenes
 * produce. Start boots the menu, replays a list of clicks and key chords, then blocks until the
 * named scene is loaded and its game logic reports the game started. Each test then advances the
 * engine by simulated seconds and inspects scene objects gathered through All. The benchmark test
 * also reads results the ServerTest server collects, always under server.Gate.
 */
using System;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

namespace Game.Tests
{
    /// <summary>Skirmish against the AI from the main menu, and the developer Tests scenes (benchmark, bot wars, all units, stability).</summary>
    public class SkirmishTests : ServerTest
    {
        /// <summary>
        /// Every test begins with the developer flag cleared; the tests entering through the key
        /// chord clear it again once Start returns.
        /// </summary>
        public SkirmishTests() { GlobalSetup.Developer = false; }

        /// <summary>
        /// The array is a snapshot of the objects present now, so frames run later do not change
        /// it.
        /// </summary>
        static T[] All<T>() => UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

        static void Start(string scene, params string[] clicks)
        {
            MenuTests.Boot();
            // An entry starting with "key " is a chord: "key LeftControl LeftShift LeftAlt F12"
            // becomes Key with four key names; any other entry is clicked by name.
            foreach (var c in clicks)
                if (c.StartsWith("key ")) GameHost.Key(c.Substring(4).Split(' '));
                else GameHost.Click(c);
            // gameLogic is checked for null first so that reading GameStarted does not throw while
            // the scene is still loading.
            Until(() => Application.loadedLevelName == scene && The.gameLogic != null && The.gameLogic.GameStarted);
        }

        [Fact]
        public void Skirmish_from_the_menu_plays_against_the_AI_until_its_army_fells_the_players_main_building()
        {
            Start("Small", "Skirmish", "Nature", "Human#2", "Small", "Easy", "StartPlay");
            Assert.Equal(GameType.Skirmish, Session.GameType);
            Assert.Equal(Race.Nature, The.Players.Human.Race);
            Assert.Equal(Race.Human, The.Players.Computer.Race);
            Assert.NotNull(The.Players.Computer.skirmishAI);
            Engine.RunSeconds(60);
            // After a minute the AI must have raised at least one building other than its main
            // one.
            Assert.Contains(All<Building>(), b => b.attackable.player == The.Players.Computer && b.buildingRole != BuildingRole.Main);
            // Nobody defends the human side: the computer's army fells its main building.
            for (int t = 0; t < 300 && !The.gameLogic.GameEnded; t += 10) Engine.RunSeconds(10);
            // The loop allows up to 300 simulated seconds in 10-second steps and stops early once
            // the game ends.
            Assert.True(The.gameLogic.GameEnded);
            Assert.NotEmpty(All<LoseScreen>());
        }

        [Fact]
        public void BotWars_plays_AI_against_AI_until_a_main_building_falls()
        {
            Start("BotWars2", "Options", "key LeftControl LeftShift LeftAlt F12", "Tests", "BotWars");
            GlobalSetup.Developer = false;
            // In BotWars both sides are run by the AI, including the slot named Human.
            Assert.Equal(PlayerControl.Computer, The.Players.Human.Control);
            var mains = new[] { The.Players.Human.Main, The.Players.Computer.Main };
            for (int t = 0; t < 300 && mains.All(Building.IsAlive); t += 10) Engine.RunSeconds(10);
            // Exactly one main must have fallen; if both fall within the same 10-second step, this
            // fails.
            Assert.Single(mains, m => !Building.IsAlive(m));
        }

        [Fact]
        public void Benchmark_sends_its_mark_to_the_results_page_and_shows_it()
        {
            Start("Benchmark2", "Options", "key LeftControl LeftShift LeftAlt F12", "Tests", "Benchmark");
            GlobalSetup.Developer = false;
            // A larger frame step makes the wait cover more simulated time; finally restores 0.05
            // even if the wait times out.
            Engine.FrameDeltaTime = 0.2f;
            try { Wait(200, () => { lock (server.Gate) return server.Benchmarks.Count > 0; }); }
            finally { Engine.FrameDeltaTime = 0.05f; }
            // Single requires exactly one posted result, matching for example
            // "mark=-12&fails=3//5".
            lock (server.Gate) Assert.Matches("mark=-?\\d+&fails=\\d+//\\d+", server.Benchmarks.Single());
            Wait(5, () => Screen("Benchmark results saved"));
            Assert.True(Screen("Mark: "));
        }

        [Theory]
        [InlineData("AllUnits", "AllUnits")]
        [InlineData("Stability", "StabilityTest")]
        public void Test_scenes_line_up_their_units(string button, string scene)
        {
            Start(scene, "Options", "key LeftControl LeftShift LeftAlt F12", "Tests", button);
            GlobalSetup.Developer = false;
            Engine.RunSeconds(3);
            var kinds = All<Monster>().Where(m => m.attackable.player == The.Players.Computer).GroupBy(m => m.MonsterKind).ToList();
            // Every distinct MonsterKind value but one must appear exactly once for the computer;
            // with 20 distinct values, 19 single-unit groups are expected.
            if (scene == "AllUnits") Assert.Equal(Enum.GetValues(typeof(MonsterKind)).Cast<MonsterKind>().Distinct().Count() - 1, kinds.Count(k => k.Count() == 1));
            else
            {
                Assert.Equal(30, kinds.Single(k => k.Key == MonsterKind.SteamHero).Count());
                GameHost.Key(new[] { "Space" });
                Engine.RunSeconds(3);
                // Pressing Space must yield 30 RevoGirl units, counted across every player.
                Assert.Equal(30, All<Monster>().Count(m => m.MonsterKind == MonsterKind.RevoGirl));
            }
        }
    }
}
