/*
 * Plays campaign levels through the game's own session, engine and UI code and checks the
 * outcomes: wins, losses, saved progress, spawned waves, hero level-ups, building, spell casts and
 * the shortcut toggle. Play rebuilds the static Session state, marks earlier levels complete in a
 * fresh save, loads the level's scene and runs one frame. Each test then advances game time, acts
 * through GameHost commands, UICamera clicks or direct hits, and asserts on objects it finds in
 * the scene. Console output is captured from construction on, and Run hands it to xunit when the
 * body ends, so one test can also assert on the log.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class LevelTests : GameTest
    {
        readonly ITestOutputHelper output;
        /// <summary>
        /// Receives everything written to System.Console while this test runs, because the
        /// constructor points Console.Out here.
        /// </summary>
        readonly System.IO.StringWriter log = new System.IO.StringWriter();
        /// <summary>
        /// The Console.Out in place before the redirect; Run puts it back so later writes don't
        /// land in this test's log.
        /// </summary>
        readonly System.IO.TextWriter console = System.Console.Out;
        /// <summary>
        /// Redirecting in the constructor means output from Play and the scene load is captured
        /// too; xunit builds one instance per test, so each test gets its own log.
        /// </summary>
        public LevelTests(ITestOutputHelper output) { this.output = output; System.Console.SetOut(log); }

        /// <summary>Starts a campaign level as DifficultySelector.LoadLevel does, then loads its scene as Loading would.</summary>
        internal static SessionPlayer Play(Campaign campaign, int index, DifficultyLevel difficulty = DifficultyLevel.Easy)
        {
            // Session fields are static and outlive a test, so each one this needs is set here
            // rather than assumed.
            Session.GameType = GameType.Campaign;
            Session.IntegrationService = null;
            Session.RessurectMode = DefeatMode.None;
            // One fresh default save is at once Session.Save, Session.sessionPlayer and the return
            // value, so changes a test makes to it reach the running game.
            var save = Session.Save = Session.sessionPlayer = SessionPlayer.CreateDefaultSave(campaign);
            save.DifficultyLevel = difficulty;
            // index is 1-based and must be at least 1: for index 3, Take(2) completes the first
            // two levels and the next line picks Levels[2]; for index 1 nothing is completed.
            foreach (var done in CampaignSetup.Campaigns[campaign].Levels.Take(index - 1)) save.CompleteLevel(done);
            Session.CurrentLevel = CampaignSetup.Campaigns[campaign].Levels[index - 1];
            Application.LoadLevel(Session.CurrentLevel.Scene);
            // One frame so the scene's objects exist before the caller looks them up.
            Engine.RunFrame();
            return save;
        }

        /// <summary>
        /// Ten times MaxHP, so one hit exceeds any HP the target can have.
        /// </summary>
        static void Kill(Attackable target) => target.Hit(target.MaxHP * 10, DamageEffect.None, null, null);

        /// <summary>
        /// The body returns a value only so each test can be one expression; the finally restores
        /// Console.Out and writes the log even when an assertion throws, so a failing test still
        /// shows the game's output.
        /// </summary>
        T Run<T>(System.Func<T> body)
        {
            try { return body(); }
            finally { System.Console.SetOut(console); output.WriteLine(log.ToString()); }
        }

        [Fact]
        public void Level01_is_played_by_typed_input_to_a_win() => Run(() =>
        {
            // The main menu binds these keys (MainMenu.InitKeys) before any level is played.
            cInput.SetKey("Spell1", "Alpha1");
            // With these bindings the "key F1" and "hold Alpha1" commands below reach the Unit1
            // and Spell1 actions.
            cInput.SetKey("Unit1", "F1");
            Play(Campaign.HumanCampaign, 1);
            // A fixed opening, handed line by line to GameHost.Execute in order, so the waits
            // decide how much game runs between actions.
            foreach (var line in new[] { "wait 12", "click smallBuildButtonPrefab(Clone)#2", "wait 6", "key F1", "wait 8", "key F1", "wait 20",
                "click smallBuildButtonPrefab(Clone)#2", "wait 20", "hold RightArrow 4", "wait 3", "hold RightArrow 2", "wait 3", "hold Alpha1 2", "wait 5" })
                GameHost.Execute(line);
            // Then up to 14 rounds of the repeating commands, stopping as soon as a win screen
            // exists.
            for (int i = 0; i < 14 && Object.FindObjectOfType(typeof(WinScreenNew)) == null; i++)
                foreach (var line in new[] { "key F1", "hold RightArrow 2", "hold Alpha1 6", "click MaxHp" })
                    GameHost.Execute(line);
            Assert.NotNull(Object.FindObjectOfType(typeof(WinScreenNew)));
            // Progress is read back from storage, not from the live save, so the asserts prove the
            // win was persisted.
            var saved = SessionPlayer.LoadProgressRaw(string.Empty);
            Assert.True(saved.IsLevelCompleted("level01"));
            Assert.True(saved.IsLevelUnlocked("level02"));
            return 0;
        });

        [Fact]
        public void Level03_is_lost_when_the_main_building_falls_and_Prepare_leads_to_the_upgrade_screen() => Run(() =>
        {
            Play(Campaign.HumanCampaign, 3);
            // Lets the level start before its main building is killed.
            Engine.RunSeconds(3);
            Kill(The.Players.Human.Main.attackable);
            // Time for the defeat to bring up the lose screen.
            Engine.RunSeconds(6);
            var lose = (LoseScreen)Object.FindObjectOfType(typeof(LoseScreen));
            Assert.NotNull(lose);
            Assert.False(SessionPlayer.LoadProgressRaw(string.Empty).IsLevelCompleted("level03"));
            // Only the request for the upgrade scene is checked, through SceneToLoad, not its
            // load.
            UICamera.Click(lose.PrepareButton.gameObject);
            Assert.Equal("UpgradeScreen", Session.SceneToLoad);
            return 0;
        });

        [Fact]
        public void Level24_outro_has_Atara_and_the_hero_speak_and_goes_on_to_the_final_comic() => Run(() =>
        {
            // Owning one of every artifact also covers later levels that reuse this set-up.
            var save = Play(Campaign.HumanCampaign, 24);
            // One of each artifact owned: none drops, so no artifact popup waits on the way.
            foreach (var kind in ArtifactsSetup.Artifacts.Keys) save.CollectArtifactRaw(save.CreateArtifact(kind, 1));
            // Past the intro, whose end leaves cinematic mode.
            Engine.RunSeconds(30);
            // Killing the computer's main building wins the level and starts the outro.
            Kill(The.Players.Computer.Main.attackable);
            // A set, so a face shown in several dialogs counts once.
            var faces = new System.Collections.Generic.HashSet<string>();
            // The outro's dialogs pause the game and time out in real time.
            for (int i = 0; i < 600 && Application.loadedLevelName != "HumanFinishComix"; i++)
            {
                // Each step advances 0.1 s of game time and sleeps 30 ms of real time for the
                // real-time dialog timeouts; 600 steps cap it near 60 s of game time and at least
                // 18 s of real time.
                Engine.RunSeconds(0.1f);
                System.Threading.Thread.Sleep(30);
                // A dialog without a face texture adds null; the assert below filters it out.
                foreach (DialogCloudCinematic d in Object.FindObjectsOfType(typeof(DialogCloudCinematic))) if (d.gameObject.activeInHierarchy) faces.Add(d.dialogFaceTexture.mainTexture?.name);
            }
            Assert.Equal("HumanFinishComix", Application.loadedLevelName);
            // Exactly these two faces, in name order, and no other.
            Assert.Equal(new[] { "atara-monster-icon300", "steamhero-monster-icon300" }, faces.Where(f => f != null).OrderBy(f => f));
            // Any logged exception, even one the game caught, fails the test.
            Assert.DoesNotContain("Exception", log.ToString());
            return 0;
        });

        [Theory]
        [InlineData(16, typeof(Nature16Scenario))]
        [InlineData(17, typeof(Nature17Scenario))]
        public void A_nature_level_is_won_with_the_hero_standing_by_its_last_meeting_point(int index, System.Type scenario) => Run(() =>
        {
            var save = Play(Campaign.NatureCampaign, index);
            foreach (var kind in ArtifactsSetup.Artifacts.Keys) save.CollectArtifactRaw(save.CreateArtifact(kind, 1));
            var hero = The.Players.Human.Hero;
            // Invulnerable so the hero lives through the intro and the wait for the win.
            hero.attackable.SetInvul();
            // Past the intro, whose dialogs pause the game and time out in real time.
            for (int i = 0; i < 600 && (Time.time < 10 || The.ui.CinematicMode); i++)
            {
                Engine.RunSeconds(0.1f);
                System.Threading.Thread.Sleep(30);
            }
            // Read by reflection because the theory only passes the scenario's type; each scenario
            // component in the scene must have a public field of this name holding a Node.
            var point = (Node)scenario.GetField("MeetingPoint2").GetValue(Object.FindObjectOfType(scenario));
            // Moves the hero straight to the graph position nearest that node.
            hero.graphTraveler.SetGraphPosition(hero.graphTraveler.graph.GetNearestPosition(point.transform.position, GraphDirection.Right));
            Kill(The.Players.Computer.Main.attackable);
            for (int i = 0; i < 600 && Object.FindObjectOfType(typeof(WinScreenNew)) == null; i++)
            {
                Engine.RunSeconds(0.1f);
                System.Threading.Thread.Sleep(30);
            }
            Assert.NotNull(Object.FindObjectOfType(typeof(WinScreenNew)));
            return 0;
        });

        [Fact]
        public void Waves_spawn_and_units_fight() => Run(() =>
        {
            Play(Campaign.HumanCampaign, 3);
            int most = 0;
            var sw = System.Diagnostics.Stopwatch.StartNew();
            // Up to 40 one-second steps, stopping early if The.gameLogic is gone.
            for (int i = 0; i < 40 && The.gameLogic != null; i++)
            {
                Engine.RunSeconds(1);
                // Keeps the peak count of the computer's non-hero monsters, sampled once a second.
                most = System.Math.Max(most, The.Cells.GetAllUnitsForPlayer(The.Players.Computer).Count(u => u.monster != null && !u.monster.IsHero));
            }
            var info = The.Players.Human.gameInfo;
            // Written for inspection only; nothing asserts on the timing.
            output.WriteLine(sw.ElapsedMilliseconds + "ms most computer units: " + most + ", killed " + info.monstersKilled.Values.Sum() + " lost " + info.monstersLost.Values.Sum());
            Assert.True(most > 0);
            // Kills plus losses, summed over every monster kind, above zero means at least one
            // fight happened.
            Assert.True(info.monstersKilled.Values.Sum() + info.monstersLost.Values.Sum() > 0);
            return 0;
        });

        [Fact]
        public void Hero_levels_up_and_picks_a_skill() => Run(() =>
        {
            var save = Play(Campaign.HumanCampaign, 3);
            Engine.RunSeconds(2);
            int level = save.CurrentHeroLevel;
            // Exactly the experience left to the next level, so the level rises by one.
            save.AddExpRaw(save.GetLeftExpTillLevelup());
            Engine.RunSeconds(2);
            Assert.Equal(level + 1, save.CurrentHeroLevel);
            Assert.NotNull(Object.FindObjectOfType(typeof(SkillPickPanel)));
            int points = save.CurrentSkillPoints;
            // An enabled collider marks a button that takes the click.
            var skill = Object.FindObjectsOfType(typeof(SkillUpgradeButton)).Cast<SkillUpgradeButton>().First(b => b.collider.enabled);
            UICamera.Click(skill.gameObject);
            Assert.Equal(points - 1, save.CurrentSkillPoints);
            return 0;
        });

        [Fact]
        public void A_lumbermill_is_built_on_a_free_slot_for_its_price() => Run(() =>
        {
            Play(Campaign.HumanCampaign, 3);
            var human = The.Players.Human;
            SmallBuildButton button = null;
            for (int i = 0; i < 60 && button == null; i++)
            {
                Engine.RunSeconds(0.5f);
                button = The.gameLogic.gui.smallBuildPanels.Select(p => p.GetSmallBuildButton(BuildingRole.WoodGenerator)).FirstOrDefault(b => b != null && NGUITools.GetActive(b.gameObject));
            }
            // Wood is read before the click, so the later assert only needs a decrease, not a
            // known price.
            float wood = human.Resources[ResourceType.Wood];
            UICamera.Click(button.gameObject);
            Assert.NotNull(button.buildingSpawn.building);
            Assert.Equal(BuildingKind.Lumbermill, button.buildingSpawn.building.buildingKind);
            Assert.True(human.Resources[ResourceType.Wood] < wood);
            return 0;
        });

        [Fact]
        public void Clicking_a_hero_spell_button_casts_it() => Run(() =>
        {
            Play(Campaign.HumanCampaign, 3);
            Engine.RunSeconds(4);
            // A castable spell that needs no target is cast by the click alone.
            var button = Object.FindObjectsOfType(typeof(AbilityButton)).Cast<AbilityButton>().First(b => b.spell != null && b.spell.CanCast() && !b.spell.WantsTarget);
            output.WriteLine("casting " + button.spell.spellKind);
            UICamera.Click(button.gameObject);
            Engine.RunSeconds(1);
            Assert.Equal(1, button.spell.CastCount);
            return 0;
        });

        [Fact]
        public void Unticking_shortcuts_in_the_pause_menu_hides_the_ability_buttons_keys() => Run(() =>
        {
            Play(Campaign.HumanCampaign, 3);
            Engine.RunSeconds(4);
            // FindGameObjectsWithTag returns active objects only, so this shows key labels on
            // screen.
            Assert.NotEmpty(GameObject.FindGameObjectsWithTag("ShortCut"));
            // The Pause key opens the in-game menu; a second of game time lets it appear.
            GameHost.Execute("key Pause");
            Engine.RunSeconds(1);
            UICamera.Click(((IngameMenu)Object.FindObjectOfType(typeof(IngameMenu))).ShortcutsCheckbox.gameObject);
            Assert.False(The.gameLogic.gui.ShowShortcuts);
            Assert.Empty(GameObject.FindGameObjectsWithTag("ShortCut"));
            return 0;
        });
    }

    /// <summary>The campaign as a new player passes it, signed in at the game server's stand-in (lives gate each level).</summary>
    public class CampaignFlowTests : ServerTest
    {
        [Fact]
        public void A_new_player_plays_level01_from_the_menu_wins_and_goes_on_to_level02()
        {
            Partner(PartnerKind.Inbox);
            Boot("u30");
            var service = Session.IntegrationService;
            // Waits for the signed-in account's lives to arrive at full stock before starting a
            // profile.
            Until(() => service.Get(WealthType.LIVES) == RubySetup.MaxLives);
            NewProfile();
            Until(() => Application.loadedLevelName == "level01comix" && Screen("[Skip]"));
            GameHost.Click("Skip");
            Until(() => Application.loadedLevelName == "level01" && The.gameLogic != null && The.gameLogic.GameStarted);
            // Starting level01 spends exactly one life.
            Assert.Equal(RubySetup.MaxLives - 1, service.Get(WealthType.LIVES));

            The.Players.Computer.Main.attackable.Hit(The.Players.Computer.Main.attackable.MaxHP * 10, DamageEffect.None, null, null);
            Until(() => Object.FindObjectOfType(typeof(WinScreenNew)) != null);
            var win = (WinScreenNew)Object.FindObjectOfType(typeof(WinScreenNew));
            Wait(2);
            // Whichever of the two buttons is active goes on from the win screen.
            UICamera.Click(NGUITools.GetActive(win.rewardButton) ? win.rewardButton : win.shareButtonBig);
            // Each new-items window closes with its close (or share) button.
            var closed = new System.Collections.Generic.HashSet<WinScreenNewBuildings>();
            Until(() =>
            {
                var items = (WinScreenNewBuildings)Object.FindObjectOfType(typeof(WinScreenNewBuildings));
                if (items != null && closed.Add(items)) UICamera.Click(NGUITools.GetActive(items.CloseButton.gameObject) ? items.CloseButton.gameObject : items.shareButton);
                return Object.FindObjectOfType(typeof(DifficultySelector)) != null || Application.loadedLevelName != "level01";
            });
            var selector = (DifficultySelector)Object.FindObjectOfType(typeof(DifficultySelector));
            // The difficulty selector may not appear; when it does, Normal is chosen.
            if (selector != null) UICamera.Click(selector.normalButton.gameObject);
            Until(() => Application.loadedLevelName == "Loading");
            // The Loading scene already holds level02 as the current level; Space then goes on.
            Assert.Equal("level02", Session.CurrentLevel.Name);
            Wait(1);
            GameHost.Key(new[] { "Space" });
            Until(() => Application.loadedLevelName == "level02");
        }

        /// <summary>Lives kept by the game itself: a new mobile or no-partner player has a full stock, as a new account on the server has.</summary>
        [Theory]
        [InlineData(PartnerKind.Soomla, "mda")]
        [InlineData(PartnerKind.None, null)]
        public void A_new_player_without_server_lives_starts_level01_with_a_life_spent_from_full(PartnerKind kind, string partner)
        {
            Partner(kind);
            // No wait for server lives here: the lives come from the game itself at once.
            Boot(partner: partner);
            NewProfile();
            Until(() => Application.loadedLevelName == "level01comix" && Screen("[Skip]"));
            GameHost.Click("Skip");
            Until(() => Application.loadedLevelName == "level01" && The.gameLogic != null && The.gameLogic.GameStarted);
            Assert.Equal(RubySetup.MaxLives - 1, Session.IntegrationService.Get(WealthType.LIVES));
        }
    }
}
