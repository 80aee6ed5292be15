/*
 * UI tests of the campaign's screens. Each test builds a fresh campaign session with Campaign,
 * loads a scene, drives it with clicks and Engine time steps, and then checks the scene, its
 * popups or the stored save. Campaign must run first in every test, because it clears the
 * singleton registry and rebuilds the session, save and integration service that the screens read.
 * Saved then reloads the stored save, so assertions see what was persisted and not only the live
 * player.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

namespace Game.Tests
{
    public class ScreenTests : GameTest
    {
        /// <summary>A human campaign save after the first level was won, and the integration service as the menu leaves it.</summary>
        static SessionPlayer Campaign(int levelsWon = 1)
        {
            ((System.Collections.IDictionary)typeof(SingletonScript).GetField("singletons", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
            // The singleton registry is cleared just above by reflection, so no instance from an
            // earlier test survives. The project config is built only when none exists yet, so
            // later tests reuse it.
            if (GlobalSetup.ProjectConfig == null) GlobalSetup.SetProjectConfig(new GameObject("ProjectConfig").AddComponent<ProjectConfig>());
            Session.GameType = GameType.Campaign;
            Session.CurrentLevel = null;
            Session.SceneToLoad = null;
            // The same player object becomes both sessionPlayer and Save, so changes made through
            // either one are the changes SoftSave stores.
            var player = Session.sessionPlayer = Session.Save = SessionPlayer.CreateDefaultSave(global::Campaign.HumanCampaign);
            player.DifficultyLevel = DifficultyLevel.Normal;
            // Take stops at the end of the list. A levelsWon larger than the campaign, such as 99,
            // completes every level; the default of 1 completes only the first.
            foreach (var level in player.CurrentCampaignConfig.Levels.Take(levelsWon)) player.CompleteLevel(level);
            player.AddGold(5000);
            // Stores the prepared player before any scene loads, so screens that read the stored
            // save start from it.
            Session.SoftSave();
            new GameObject("IntegrationService").AddComponent<IntegrationService>().Init(new ServiceRulesTests.Screen());
            return player;
        }

        /// <summary>
        /// Session.Save is cleared first so that LoadSave builds the player anew. Tests compare
        /// this result with the live player to prove a change was saved.
        /// </summary>
        static SessionPlayer Saved()
        {
            Session.Save = null;
            return Session.LoadSave();
        }

        [Fact]
        public void Level_comic_plays_page_by_page_and_then_loads_its_level()
        {
            // With three levels won, Levels[3] is the fourth level in the zero-based list. Its
            // intro comic is expected to end by loading level04.
            var player = Campaign(3);
            var level = Session.CurrentLevel = player.CurrentCampaignConfig.Levels[3];
            Application.LoadLevel(level.IntroScene);
            Engine.RunSeconds(1);
            // After one second, the first page frame is showing and the skip button is visible.
            Assert.True(Object.FindObjectsOfType(typeof(UITexture)).Cast<UITexture>().Single(t => t.name == "Frame0").enabled);
            Assert.True(((ComixRunner)Object.FindObjectOfType(typeof(ComixRunner))).SkipButton.activeSelf);
            // Presses Next up to 60 times, 0.7 s of game time apart (at most 42 s), and stops as
            // soon as level04 is loaded. The assertion after the loop fails if it never was.
            for (var i = 0; i < 60 && Application.loadedLevelName != "level04"; i++)
            {
                GameHost.Click("Next");
                Engine.RunSeconds(0.7f);
            }
            Assert.Equal("level04", Application.loadedLevelName);
        }

        [Fact]
        public void Upgrade_screen_upgrades_a_unit_for_gold_and_saves_it()
        {
            var player = Campaign();
            // The unit's level is read before the screen loads, so the saved level can be checked
            // to be exactly one higher.
            var level = player.GetMonsterLevel(MonsterKind.RevoGirl);
            Application.LoadLevel("UpgradeScreen");
            Engine.RunSeconds(0.5f);
            GameHost.Click("RevoGirl");
            Engine.RunSeconds(0.5f);
            GameHost.Click("buttonUpgrade");
            var saved = Saved();
            Assert.Equal(level + 1, saved.GetMonsterLevel(MonsterKind.RevoGirl));
            // The saved gold matches the live player's gold and is below 5000, so the stored save
            // reflects gold spent on the upgrade.
            Assert.Equal(player.CurrentGold, saved.CurrentGold);
            Assert.True(saved.CurrentGold < 5000);
        }

        [Fact]
        public void Queued_new_items_popups_show_one_at_a_time_and_an_empty_one_is_passed_over()
        {
            Campaign();
            Application.LoadLevel("UpgradeScreen");
            Engine.RunSeconds(0.5f);
            // Three popups are queued: buildings with one entry, spells with an empty list, and
            // units with one entry.
            GuiBase.AddPopupQueue(() => GuiBase.ShowWinScreenNewItemsAvailable(null, WinScreenNewItemsAvailable.EventType.NewBuildings, new System.Collections.Generic.List<BuildingKind> { BuildingKind.Bastion }));
            GuiBase.AddPopupQueue(() => GuiBase.ShowWinScreenNewItemsAvailable(null, WinScreenNewItemsAvailable.EventType.NewSpells, null, new System.Collections.Generic.List<SpellKind>()));
            GuiBase.AddPopupQueue(() => GuiBase.ShowWinScreenNewItemsAvailable(null, WinScreenNewItemsAvailable.EventType.NewUnits, null, null, new System.Collections.Generic.List<MonsterKind> { MonsterKind.Hammer }));
            // Collects the popups that are currently active. Single in the checks below also
            // proves that only one shows at a time.
            System.Collections.Generic.List<WinScreenNewItemsAvailable> Shown() => Object.FindObjectsOfType(typeof(WinScreenNewItemsAvailable)).Cast<WinScreenNewItemsAvailable>().Where(p => p.IsActive()).ToList();
            Engine.RunSeconds(0.5f);
            Assert.NotNull(Shown().Single().buildingList);
            Shown().Single().Close();
            Engine.RunSeconds(1);
            // After the first popup is closed, the next one shown is the units popup, so the
            // queued popup with no spells was skipped.
            Assert.NotNull(Shown().Single().unitList);
        }

        [Fact]
        public void Hero_tab_equips_an_artifact_from_the_backpack_and_saves_it()
        {
            var player = Campaign();
            var artifact = player.CreateArtifact(ArtifactKind.HydraulicServoAmplifier, 1);
            // The artifact goes straight into the backpack and is stored before the screen loads,
            // so the hero tab finds it in a storage slot.
            player.CollectArtifactRaw(artifact);
            Session.SoftSave();
            Application.LoadLevel("UpgradeScreen");
            Engine.RunSeconds(0.5f);
            GameHost.Click("heroButton");
            Engine.RunSeconds(0.5f);
            UICamera.Click(Object.FindObjectsOfType(typeof(StorageSlot)).Cast<StorageSlot>().Single(s => s.artifact == artifact).gameObject);
            Engine.RunSeconds(0.5f);
            GameHost.Click("equipButton");
            Assert.True(Saved().IsEquipped(artifact));
            // The equipped artifact now shows in the Legs equipment slot.
            Assert.Equal(artifact, Object.FindObjectsOfType(typeof(EquipmentSlot)).Cast<EquipmentSlot>().Single(s => s.slot == ArtifactSlot.Legs).artifact);
        }

        [Fact]
        public void Hero_tab_repairs_a_worn_artifact_for_rubies_and_saves_it()
        {
            var player = Campaign();
            var artifact = player.CreateArtifact(ArtifactKind.HydraulicServoAmplifier, 1);
            player.CollectArtifactRaw(artifact);
            player.EquipArtifact(artifact);
            // The artifact is half-worn and equipped, so the hero tab offers a repair. The 100
            // rubies set on the service below pay for it.
            artifact.Durability = 0.5f;
            Session.SoftSave();
            Session.IntegrationService.Set(WealthType.RUBIES, 100);
            Application.LoadLevel("UpgradeScreen");
            Engine.RunSeconds(0.5f);
            GameHost.Click("heroButton");
            Engine.RunSeconds(0.5f);
            UICamera.Click(Object.FindObjectsOfType(typeof(EquipmentSlot)).Cast<EquipmentSlot>().Single(s => s.artifact == artifact).gameObject);
            Engine.RunSeconds(0.5f);
            GameHost.Click("repairButton");
            Engine.RunSeconds(0.5f);
            GameHost.Click("sharpenButtonGold");
            Engine.RunSeconds(2);
            // Rubies drop by exactly the artifact's repair price. The stored copy, found by its
            // serial, is back at full durability of 1.
            Assert.Equal(100 - artifact.GetRepairPrice(), Session.IntegrationService.Get(WealthType.RUBIES));
            Assert.Equal(1f, Saved().Artifacts[artifact.Serial].Durability);
            Assert.NotNull(Object.FindObjectOfType(typeof(ArtifactPopup)));
        }

        [Fact]
        public void Campaign_end_comic_leads_to_the_final_screen_and_back_to_the_main_menu()
        {
            // 99 is more levels than the campaign has, so every level is won before the end comic.
            var player = Campaign(99);
            Application.LoadLevel("HumanFinishComix");
            Engine.RunSeconds(1);
            GameHost.Click("Skip");
            Engine.RunSeconds(2);
            Assert.Equal("FinalScreen", Application.loadedLevelName);
            // Reaching the final screen marks it as shown in the stored save.
            Assert.True(Saved().WasFinalScreenShowed());
            Assert.StartsWith("CampaignCompleted", GameObject.Find("StatsWindow").GetComponentInChildren<UILabel>().text);
            GameHost.Click("MainMenu");
            Engine.RunFrame();
            // One frame after the click, the main menu is the loaded scene.
            Assert.Equal("MainMenu", Application.loadedLevelName);
        }
    }
}
