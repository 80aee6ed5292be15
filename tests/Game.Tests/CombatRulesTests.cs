/*
 * Drives a side's unit-build spell through research and then building, with no level loaded. Side
 * resets the static configuration each time: a project config, and a prefab library holding one
 * build spell and one RevoGirl unit. It returns a human side that holds only the wood it is given.
 * Each test sets how much the side can afford by arithmetic on the monster's research and buy
 * costs. It then advances the engine clock to move the spell from cooldown to idle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The spell lifecycle on a side's unit-build spells, which need no caster: research shown as a cooldown
    /// and counted as a cast, costs paid or refused. Spells with a caster (range, target choice, cooldown
    /// groups shared by a unit's spells) need a level's cells and units, so they are left to the level tests.
    /// </summary>
    public class CombatRulesTests : GameTest
    {
        /// <summary>
        /// Returns a human side with one computer enemy, starting with the given wood and 0 of the
        /// second resource.
        /// </summary>
        internal static PlayerClass Side(int wood)
        {
            // Clears the hacking state left by earlier tests before the configuration is rebuilt.
            JsonHelper.ClearHacking();
            GlobalSetup.SetProjectConfig(new GameObject("Config").AddComponent<ProjectConfig>());
            var spell = new GameObject("BuildUnit");
            spell.AddComponent<SpellPrefabConfig>().SpellKind = SpellKind.BuildUnit;
            spell.AddComponent<UnitBuildSpell>();
            var unit = new GameObject("RevoGirl").AddComponent<UnitPrefabConfig>();
            unit.MonsterKind = MonsterKind.RevoGirl;
            var config = new GameObject("PrefabConfig").AddComponent<PrefabConfig>();
            config.Spells = new List<SpellPrefabConfig> { spell.GetComponent<SpellPrefabConfig>() };
            config.Monsters = new List<UnitPrefabConfig> { unit };
            // The other prefab kinds get empty lists, not unset ones, before the config goes into
            // the library.
            config.Buildings = new List<BuildingPrefabConfig>(); config.DamageEffects = new List<DamageEffectPrefab>(); config.DialogFaces = new List<Texture2D>(); config.Popups = new List<IngamePopup>(); config.MusicTracks = new List<MusicConfig>();
            PrefabLibrary.Add(new[] { config });
            return new PlayerClass(SessionPlayer.CreateDefaultSave(Campaign.HumanCampaign), PlayerControl.Human, Player.Human, new GameResources(wood, 0), Color.white, new List<Player>(), new List<Player> { Player.Computer }, true);
        }

        [Fact]
        public void Research_is_paid_counts_as_a_cast_and_cools_down_before_units_can_be_built()
        {
            var monster = MonstersSetup.GetMonsterConfig(MonsterKind.RevoGirl);
            int research = monster.ResearchCost[ResourceType.Wood], buy = monster.BuyCost[ResourceType.Wood];
            // One wood short of research plus one unit: after research exactly buy - 1 is left.
            var side = Side(research + buy - 1);

            // Research pays its cost and leaves the build spell in cooldown, and that cooldown
            // counts as the spell's first cast.
            Assert.True(side.ResearchMonster(MonsterKind.RevoGirl, true));
            var build = side.UnitBuildContainer.GetUnitBuidSpell(MonsterKind.RevoGirl);
            Assert.Equal(buy - 1, side.Resources[ResourceType.Wood]);
            Assert.Equal(SpellState.Cooldown, build.spellState);
            Assert.Equal(1, build.CastCount);
            // A cast during the research cooldown is refused.
            Assert.False(build.Cast());

            // The extra 0.2 s is a margin so the cooldown has surely run out.
            Engine.RunSeconds(monster.UnitConfig.ResearchTime + 0.2f);
            Assert.Equal(SpellState.Idle, build.spellState);
            // Idle now, but one wood short of the buy cost: the cast is refused and no wood is
            // taken.
            Assert.False(build.Cast());
            Assert.Equal(buy - 1, side.Resources[ResourceType.Wood]);

            // With exactly the buy cost the cast succeeds, leaves 0 wood and is the second cast,
            // and a cast while casting is refused.
            side.Resources[ResourceType.Wood] = buy;
            Assert.True(build.Cast());
            Assert.Equal(0, side.Resources[ResourceType.Wood]);
            Assert.Equal(2, build.CastCount);
            Assert.True(build.IsCasting());
            Assert.False(build.Cast());
        }

        [Fact]
        public void Research_is_refused_when_unaffordable()
        {
            // One wood short of the research cost.
            var side = Side(MonstersSetup.GetMonsterConfig(MonsterKind.RevoGirl).ResearchCost[ResourceType.Wood] - 1);

            Assert.False(side.ResearchMonster(MonsterKind.RevoGirl, true));
            // A refused research adds no build spell to the container.
            Assert.Null(side.UnitBuildContainer.GetUnitBuidSpell(MonsterKind.RevoGirl));
        }
    }
}
