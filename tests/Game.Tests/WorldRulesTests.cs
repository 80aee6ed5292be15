/*
 * Checks world rules on objects built in code: a building slot's cost and deposit refusals, unit
 * unlock requirements against a save, stars kept per campaign level across difficulties, and
 * per-level AI settings read as integers. Sides come from CombatRulesTests.Side with a given
 * amount of wood, and saves come from SessionPlayer.CreateDefaultSave.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Rules of slots, deposits, requirements and stars. A building actually raised on a slot needs a level
    /// (graph, prefabs, players), which the level tests cover; here the slot's refusals are driven.
    /// </summary>
    public class WorldRulesTests : GameTest
    {
        [Fact]
        public void A_generator_slot_refuses_a_side_that_cannot_pay_and_a_used_up_deposit()
        {
            var slot = new GameObject("Slot");
            slot.AddComponent<Node>().HumanAccess = NodeAccess.All;
            var spawn = new GameObject("Spawn").AddComponent<BuildingSpawn>();
            // The spawn is parented and configured before the Slot is started by hand.
            spawn.transform.parent = slot.transform;
            spawn.resourceLimit.Wood = 500;
            spawn.AllowedBuildings.Add(BuildingRole.WoodGenerator);
            slot.AddComponent<Slot>().ManualStart();
            var poor = CombatRulesTests.Side(0);
            // Reading the cost through the poor side lets rich be given exactly enough wood to
            // pay.
            int cost = spawn.GetBuildingConstructionCost(BuildingRole.WoodGenerator, poor)[ResourceType.Wood];
            var rich = CombatRulesTests.Side(cost);

            Assert.Null(spawn.Build(BuildingRole.WoodGenerator, poor));
            Assert.True(spawn.IsAllowedToBuidNow(BuildingRole.WoodGenerator, rich));
            // 300 of the 500-wood deposit is used, leaving 200.
            spawn.AddResourceGenerated(ResourceType.Wood, 300);
            Assert.Equal(200, spawn.ResourceLeft(ResourceType.Wood));
            spawn.AddResourceGenerated(ResourceType.Wood, 200);
            // With all 500 used the deposit is exhausted, so even a side that can pay is refused.
            Assert.Null(spawn.Build(BuildingRole.WoodGenerator, rich));
            // The refused build leaves the rich side's wood untouched.
            Assert.Equal(cost, rich.Resources[ResourceType.Wood]);
            // No crystal limit was set, so the deposit reports no bound.
            Assert.Equal(float.PositiveInfinity, spawn.ResourceLeft(ResourceType.Crystal));
        }

        [Theory]
        [InlineData(new[] { MonsterKind.SawMachine }, new[] { MonsterKind.SteamoCopter })]
        [InlineData(new[] { MonsterKind.SawMachine, MonsterKind.SteamoCopter }, new MonsterKind[0])]
        public void A_unit_is_unlocked_only_when_its_required_units_are(MonsterKind[] owned, MonsterKind[] lacking)
        {
            var save = SessionPlayer.CreateDefaultSave(Campaign.HumanCampaign);
            // A level of 1 counts the kind as owned; SteamTank needs both SawMachine and
            // SteamoCopter.
            foreach (var kind in owned) save.MonsterLevel[kind] = 1;
            var reqs = MonstersSetup.GetMonsterConfig(MonsterKind.SteamTank).Reqs;

            Assert.Equal(lacking.Length == 0, reqs.Fits(save));
            // Lacking kinds are compared in order, as a sequence.
            Assert.Equal(lacking, reqs.GetLacking(save).Cast<MonsterRequirement>().Select(r => r.monsterKind));
        }

        [Theory]
        [InlineData(DifficultyLevel.Hard, DifficultyLevel.Easy, 3)]
        [InlineData(DifficultyLevel.Easy, DifficultyLevel.Insane, 4)]
        public void A_level_keeps_the_stars_of_its_best_difficulty(DifficultyLevel first, DifficultyLevel second, int stars)
        {
            Session.IntegrationService = null;
            var save = Session.sessionPlayer = SessionPlayer.CreateDefaultSave(Campaign.HumanCampaign);
            var level = CampaignSetup.Campaigns[Campaign.HumanCampaign].GetLevelByName("level01");
            // The baseline allows for stars a default save may already hold.
            int before = save.GetEarnedStars(Campaign.HumanCampaign);

            save.DifficultyLevel = first;
            save.CompleteLevel(level);
            save.DifficultyLevel = second;
            // Completing Hard then Easy leaves 3 stars, while Easy then Insane leaves 4, so the
            // better difficulty wins regardless of order.
            save.CompleteLevel(level);

            Assert.Equal(before + stars, save.GetEarnedStars(Campaign.HumanCampaign));
            Assert.Equal(stars, Session.ToStars(save.CompletedLevels["level01"]));
        }

        [Theory]
        [InlineData(7, 1)]
        [InlineData(8, 0)]
        public void A_campaign_setting_reads_back_whole_at_each_level(int level, int heroEnabled)
        {
            // For the Nature campaign on Easy, the computer hero is on at level 7 and off at level
            // 8.
            Assert.Equal(heroEnabled, CampaignAiSetup.ComputerHeroEnabled[Campaign.NatureCampaign].GetIntValue(level, DifficultyLevel.Easy));
            // 18.2 reads back as 19, not 18, so fractional values are raised to the next whole
            // number.
            Assert.Equal(19, new lfloat(18.2f, 0f).GetIntValue(1, DifficultyLevel.Easy));
        }
    }
}
