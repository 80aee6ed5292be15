/*
 * Drives the game from process start through the loader into the main menu, clicking by name
 * through GameHost and reading its screen text, with the server host names pointed at a closed
 * local port. The constructor clears the session and the developer flag; Boot also clears static
 * singletons and the popup stack, so each GameHost.Start acts as a fresh process. Until runs
 * frames until a condition holds or 30 s of wall time pass, and Click gives half a second of game
 * time after each click. Tests check PlayerPrefs, Session state, loaded scenes and screen text,
 * and some boot twice to see what a restart keeps.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start and the main menu as a player passes them: the host's scenes, typed clicks, no game server.</summary>
    public class MenuTests : GameTest
    {
        public MenuTests()
        {
            // No game server: its names lead to a closed local port.
            HostMap.Add("dir.game.example", "127.0.0.1:9");
            HostMap.Add("studio.example", "127.0.0.1:9");
            // No save from an earlier test in this process, so Singleplayer starts without a
            // profile.
            Session.Save = Session.sessionPlayer = null;
            // The developer test turns this on by keys and back off at its end.
            GlobalSetup.Developer = false;
        }

        /// <summary>A fresh process: game singletons and the popup stack start empty.</summary>
        internal static void Boot()
        {
            ((IDictionary)typeof(SingletonScript).GetField("singletons", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            // The popup stack is static too, so a popup left by an earlier boot would stay on top.
            IngamePopup.popups.Clear();
            GameHost.Start(new string[0]);
            // The loader's skip leads to the main menu, known by its Singleplayer label.
            Until(() => Application.loadedLevelName == "Loader");
            GameHost.Click("SkipButton");
            Until(() => Screen("[Singleplayer]"));
        }

        /// <summary>
        /// A plain substring test, so text matches wherever it appears on screen.
        /// </summary>
        static bool Screen(string text) => GameHost.ScreenText().Contains(text);

        static void Until(Func<bool> done)
        {
            // done is checked before any frame runs, so a condition already true returns at once;
            // on timeout the message carries the screen text.
            for (var end = DateTime.Now.AddSeconds(30); !done(); Engine.RunFrame())
                Assert.True(DateTime.Now < end, "Timed out at:\n" + GameHost.ScreenText());
        }

        static void Click(string target)
        {
            GameHost.Click(target);
            // Lets the menu react before the next step reads the screen.
            Engine.RunSeconds(0.5f);
        }

        [Fact]
        public void Boot_plays_the_intro_and_reaches_the_main_menu_without_a_server()
        {
            ((IDictionary)typeof(SingletonScript).GetField("singletons", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            GameHost.Start(new string[0]);
            Until(() => Application.loadedLevelName == "Loader");
            // Unlike Boot, waits for the intro comic and its Skip label before skipping.
            Until(() => UnityEngine.Object.FindObjectOfType(typeof(InitialComix)) != null && Screen("[Skip]"));
            GameHost.Click("SkipButton");
            Until(() => Screen("[Singleplayer]"));
            Assert.Equal("MainMenu", Application.loadedLevelName);
            // Without a server the service still reports ready, with no sign-in.
            Assert.True(Session.IntegrationService.Ready);
            Assert.Null(Session.IntegrationService.CurrentAuth);
        }

        [Fact]
        public void Intro_goes_through_the_loading_screen_back_to_the_loader()
        {
            Boot();
            Click("Options");
            // The Intro option goes through the Loading scene and back to the Loader.
            GameHost.Click("Intro");
            Until(() => Application.loadedLevelName == "Loading");
            Until(() => Application.loadedLevelName == "Loader");
        }

        [Fact]
        public void Settings_are_saved_and_survive_a_restart()
        {
            Boot();
            Click("Options");
            Click("Quality");
            Click("AutodetectQuality");
            Click("Good");
            Click("AcceptQuality");
            Click("Sound");
            // Read before the Language click so the changed language can be checked after the
            // restart.
            var language = PlayerPrefs.GetString("Language");
            Click("Language");
            Click("Key bindings");
            Click("ResearchTier: PageUp");
            // PageDown rebinds ResearchTier from PageUp to PageDown.
            GameHost.Key(new[] { "PageDown" });
            Click("Close");
            // Quit and a second Boot act as a restart; only what was saved in PlayerPrefs carries
            // over.
            Application.Quit();

            Boot();
            Assert.Equal(0, PlayerPrefs.GetInt("AutodetectQuality"));
            Assert.Equal((int)Quality.Good, PlayerPrefs.GetInt("SelectedQualityLevel"));
            // The Sound click leaves music volume at zero, shown on screen as sound-off.
            Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVolume"));
            Assert.True(Screen("<sound-off>"));
            Assert.NotEqual(language, PlayerPrefs.GetString("Language"));
            Assert.Equal(PlayerPrefs.GetString("Language"), Session.CurrentLanguage.ToString());
            Assert.True(Screen("<" + Session.CurrentLanguage + ">"));
            Click("Options");
            Click("Key bindings");
            Assert.True(Screen("[ResearchTier: PageDown]"));
        }

        [Theory]
        [InlineData(-1)]
        [InlineData((int)Quality.Simple)]
        public void The_menu_applies_the_chosen_or_detected_quality(int chosen)
        {
            // -1 sets nothing, so the level applied is expected to be the detected one.
            if (chosen >= 0) PlayerPrefs.SetInt("SelectedQualityLevel", chosen);
            Boot();
            Assert.Equal(chosen >= 0 ? chosen : (int)QualityDetection.DetectQuality(), QualitySettings.GetQualityLevel());
        }

        [Fact]
        public void Cancelling_the_login_form_without_a_server_goes_back_to_the_main_menu()
        {
            Boot();
            Click("Profile");
            Click("SwitchAccount");
            Assert.True(Screen("[Cancel]"));
            Click("Cancel");
            Assert.True(Screen("[Singleplayer]"));
        }

        [Fact]
        public void Singleplayer_creates_a_profile_and_refuses_play_without_lives()
        {
            Boot();
            Click("Singleplayer");
            Assert.True(Screen("[HumanCampaign]"));
            Click("NatureCampaign");
            Assert.False(SessionPlayer.HasSave());
            // With every life spent, HumanCampaign still creates the save but shows NoLives
            // instead of starting.
            Session.IntegrationService.Consume(WealthType.LIVES, Session.IntegrationService.Get(WealthType.LIVES), TransactionType.SpendLife);
            Click("HumanCampaign");
            Assert.True(SessionPlayer.HasSave());
            Assert.Equal(Campaign.HumanCampaign, Session.LoadSave().CurrentCampaign);
            Assert.True(Screen("NoLives"));
        }

        [Fact]
        public void Skirmish_lists_each_difficulty_once_and_selects_Normal_first()
        {
            Boot();
            Click("Skirmish");
            // Exactly one match, so the None option is listed once.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(GameHost.ScreenText(), @"\[None\]"));
            Assert.Equal(DifficultyLevel.Normal, Session.SelectedDifficultyLevel);
        }

        /// <summary>A save with the first levels won as the win screen leaves it, then Singleplayer and the campaign: level04 shows its comic once a difficulty is chosen, a finished campaign goes on to its endless level.</summary>
        [Theory]
        [InlineData(3, "Normal", "level04comix")]
        [InlineData(24, null, "level13")]
        public void Singleplayer_goes_on_from_the_won_levels_through_the_next_ones_intro(int won, string difficulty, string scene)
        {
            Boot();
            var save = Session.Save = Session.sessionPlayer = SessionPlayer.CreateDefaultSave(Campaign.HumanCampaign);
            save.DifficultyLevel = DifficultyLevel.Insane;
            // Unlocks the first won + 1 levels and completes those whose Index is at most won;
            // Take returns fewer when the campaign has fewer levels.
            foreach (var level in save.CurrentCampaignConfig.Levels.Take(won + 1)) { save.UnlockLevel(level); if (level.Index <= won) save.CompleteLevel(level); }
            // Saved so the menu reads this progress rather than the live objects.
            Session.SoftSave();
            Click("Singleplayer");
            Click("HumanCampaign");
            if (difficulty != null) Click(difficulty);
            Until(() => Application.loadedLevelName == scene);
            // Winning 24 levels leads to the endless level; fewer lead to the next campaign level.
            Assert.Equal(won == 24 ? LevelKind.Endless : LevelKind.Campaign, Session.CurrentLevel.LevelKind);
        }

        [Fact]
        public void A_won_campaign_without_an_endless_level_goes_on_to_its_final_screen()
        {
            Boot();
            var save = Session.Save = Session.sessionPlayer = SessionPlayer.CreateDefaultSave(Campaign.AliensCampaign);
            save.DifficultyLevel = DifficultyLevel.Normal;
            // Every level unlocked and completed, so nothing is left to play.
            foreach (var level in save.CurrentCampaignConfig.Levels) { save.UnlockLevel(level); save.CompleteLevel(level); }
            // As the win screen of its last level goes on.
            save.LoadUpgradeScreenOrNextLevel();
            Until(() => Application.loadedLevelName == "FinalScreen");
        }

        [Fact]
        public void A_locked_campaign_shows_its_unlock_popup()
        {
            Boot();
            Click("Singleplayer");
            Click("HumanCampaign");
            var save = Session.LoadSave();
            // Changed in the stored save, then rebooted so the menu reads it fresh.
            save.UnlockedCampaigns[Campaign.NatureCampaign] = 1;
            Session.Save = Session.sessionPlayer = save;
            Session.SoftSave();
            Boot();
            Click("Singleplayer");
            Click("NatureCampaign");
            Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(CampaignUnlockPopup)));
        }

        [Fact]
        public void Reset_profile_asks_first_then_starts_a_new_profile()
        {
            Boot();
            Click("Singleplayer");
            Click("HumanCampaign");
            // Gold is added and saved so the reset has something to clear.
            Session.sessionPlayer.AddGold(500);
            Session.SoftSave();
            Boot();
            Click("Options");
            Click("Reset profile");
            Assert.True(Screen("AreYouSureToResetProfile"));
            // Asking first leaves the stored gold untouched until the confirm click.
            Assert.NotEqual(0, Session.LoadSave().CurrentGold);
            Click("ConfirmButton");
            Assert.Null(Session.sessionPlayer);
            Assert.Equal(0, Session.LoadSave().CurrentGold);
            Assert.True(Screen("[HumanCampaign]"));
        }

        [Fact]
        public void Developer_mode_adds_the_tests_list()
        {
            Boot();
            Click("Options");
            Assert.False(Screen("[Tests]"));
            // Control, Shift, Alt and F12 together turn developer mode on.
            GameHost.Key(new[] { "LeftControl", "LeftShift", "LeftAlt", "F12" });
            Engine.RunSeconds(0.5f);
            Click("Tests");
            Assert.True(Screen("[Benchmark]") && Screen("[Stability]"));
            // Developer is a static flag; switching it off keeps later tests out of developer
            // mode.
            GlobalSetup.Developer = false;
        }
    }
}
