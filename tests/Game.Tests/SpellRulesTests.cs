/*
 * Combat tests on campaign level 3. Each test starts the level and places units with Unit at
 * chosen distances along the graph. It casts spells directly or through the hero with Throw, then
 * advances Engine time before checking hit points, positions, vision or cooldowns. BestVictim
 * calls the spell's private target choice by reflection, so the choice can be checked without
 * waiting for an attack.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

namespace Game.Tests
{
    /// <summary>Spells cast by units on a level: range and target choice, the hero's grenades, cooldown groups.</summary>
    public class SpellRulesTests : GameTest
    {
        static Monster Unit(PlayerClass side, MonsterKind kind, Monster from = null, float distance = 0)
        {
            // Units are added idle and skip the spawn check. When from is given, the unit is
            // placed distance away from it along from's direction, so chained placements line up.
            var unit = The.gameLogic.AddMonster(side, kind, idle: true, checkAllowSpawn: false);
            if (from != null) unit.graphTraveler.SetGraphPosition(from.graphTraveler.GetShiftedPosition(distance, from.graphTraveler.graphPosition.GetDirection()));
            return unit;
        }

        static Attackable BestVictim(Spell spell) => (Attackable)typeof(Spell).GetMethod("GetBestVictim", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(spell, null);

        static void Throw(SpellKind kind, Monster at)
        {
            // The spell is unlocked and researched for the hero first. The cast must succeed
            // before the touch at the target's position and AllowAction complete it.
            The.Players.Human.UnlockSpellForScene(kind, 1);
            The.Players.Human.ResearchSpell(kind, false);
            var spell = The.Players.Human.Hero.SpellContainer.Get(kind);
            Assert.True(spell.Cast(at.attackable));
            spell.ProcessGraphTouchInput(at.graphTraveler.graphPosition);
            spell.AllowAction();
        }

        [Fact]
        public void The_heros_grenade_hurts_enemies_where_it_lands_and_smoke_hides_units_from_enemies()
        {
            LevelTests.Play(Campaign.HumanCampaign, 3);
            Engine.RunSeconds(2);
            var hero = The.Players.Human.Hero;
            // The hero's AI is off, so the hero does not act on its own during the checks.
            hero.ai.Disable();
            var near = Unit(The.Players.Computer, MonsterKind.RevoGirl, hero, 6);
            // near is 6 from the hero and far is 6 beyond near. The grenade landing at near must
            // hurt near and leave far untouched.
            var far = Unit(The.Players.Computer, MonsterKind.RevoGirl, near, 6);
            Engine.RunFrame();
            Throw(SpellKind.Grenade, near);
            Engine.RunSeconds(2);
            Assert.True(near.attackable.HP < near.attackable.MaxHP);
            Assert.Equal((float)far.attackable.MaxHP, (float)far.attackable.HP);

            // An enemy 4 from the hero watches it. One second after the smoke is thrown the hero
            // is still in its range and vision; two seconds later it is not.
            var watcher = Unit(The.Players.Computer, MonsterKind.RevoGirl, hero, 4).SpellContainer.DefaultSpell;
            Throw(SpellKind.SmokeGrenade, hero);
            Engine.RunSeconds(1);
            Assert.True(watcher.IsInRangeAndVision(hero.attackable));
            Engine.RunSeconds(2);
            Assert.False(watcher.IsInRangeAndVision(hero.attackable));
        }

        [Fact]
        public void An_archers_arrow_flies_to_its_target_and_hurts_it()
        {
            LevelTests.Play(Campaign.HumanCampaign, 3);
            Engine.RunSeconds(1);
            var archer = Unit(The.Players.Computer, MonsterKind.ElfArcher);
            var target = Unit(The.Players.Human, MonsterKind.RevoGirl, archer, 4);
            Engine.RunFrame();
            Assert.True(archer.SpellContainer.Get(SpellKind.ArcherAttack).Cast(target.attackable));
            Engine.RunSeconds(2);
            Assert.True(target.attackable.HP < target.attackable.MaxHP);
        }

        [Fact]
        public void A_cast_blocks_the_casters_spells_of_its_cooldown_group_for_its_global_cooldown_only()
        {
            LevelTests.Play(Campaign.HumanCampaign, 3);
            Engine.RunSeconds(1);
            var bear = Unit(The.Players.Computer, MonsterKind.Mastadont).SpellContainer;
            var tank = Unit(The.Players.Computer, MonsterKind.SteamTank).SpellContainer;
            Spell attack = bear.Get(SpellKind.BearAttack), charge = bear.Get(SpellKind.Charge), shot = tank.Get(SpellKind.TankShot), free = tank.Get(SpellKind.EmptySpell);
            Engine.RunFrame();
            // The && short-circuits, so attack and shot are cast only if charge was castable
            // first.
            Assert.True(charge.CanCast() && attack.Cast() && shot.Cast());
            Engine.RunSeconds(0.6f);
            // 0.6 s later, charge is blocked by attack's cast in the same group and shot by its
            // own cast, while EmptySpell stays castable. After 1 more second (1.6 s in all),
            // charge is castable again.
            Assert.False(charge.CanCast());
            Assert.False(shot.CanCast());
            Assert.True(free.CanCast());
            Engine.RunSeconds(1);
            Assert.True(charge.CanCast());
        }

        [Fact]
        public void An_attack_picks_the_nearer_enemy_in_range_and_none_out_of_range()
        {
            LevelTests.Play(Campaign.HumanCampaign, 3);
            Engine.RunSeconds(1);
            var caster = Unit(The.Players.Human, MonsterKind.RevoGirl);
            var attack = caster.SpellContainer.DefaultSpell;
            var near = Unit(The.Players.Computer, MonsterKind.RevoGirl, caster, 3);
            var far = Unit(The.Players.Computer, MonsterKind.RevoGirl, caster, 5);
            // Placed 4 beyond the attack's range, so it is out of range whatever that range is.
            var away = Unit(The.Players.Computer, MonsterKind.RevoGirl, caster, attack.config.AttackRange + 4);
            Engine.RunFrame();

            Assert.True(attack.IsInRangeAndVision(far.attackable));
            Assert.False(attack.IsInRange(away.attackable));
            // Of near at 3 and far at 5, both in range, the nearer one is chosen.
            Assert.Same(near.attackable, BestVictim(attack));
            near.attackable.Hit(near.attackable.MaxHP * 10, DamageEffect.None, null, null);
            far.attackable.Hit(far.attackable.MaxHP * 10, DamageEffect.None, null, null);
            Engine.RunFrame();
            // With both killed by ten times their MaxHP, only the out-of-range unit is left, so no
            // victim is chosen.
            Assert.Null(BestVictim(attack));
        }

        [Fact]
        public void A_mob_marks_the_enemy_it_goes_for_as_a_predicted_target()
        {
            LevelTests.Play(Campaign.HumanCampaign, 3);
            Engine.RunSeconds(1);
            var victim = Unit(The.Players.Human, MonsterKind.RevoGirl);
            // Unlike Unit, this mob is not added idle, so its AI has a second to go for the victim
            // 3 away.
            var mob = The.gameLogic.AddMonster(The.Players.Computer, MonsterKind.RevoGirl, checkAllowSpawn: false);
            mob.graphTraveler.SetGraphPosition(victim.graphTraveler.GetShiftedPosition(3, victim.graphTraveler.graphPosition.GetDirection()));
            Assert.False(victim.attackable.IsPredictedAsTarget());
            Engine.RunSeconds(1);
            Assert.True(victim.attackable.IsPredictedAsTarget());
        }

        [Fact]
        public void Reverse_teleportation_sends_the_casters_units_in_range_back_to_its_main_building()
        {
            LevelTests.Play(Campaign.HumanCampaign, 3);
            Engine.RunSeconds(1);
            var hero = The.Players.Human.Hero;
            hero.ai.Disable();
            var own = Unit(The.Players.Human, MonsterKind.RevoGirl, hero, 3);
            var enemy = Unit(The.Players.Computer, MonsterKind.RevoGirl, hero, 4);
            Engine.RunFrame();
            var enemyAt = enemy.attackable.Position;
            Throw(SpellKind.ReverseTeleportation, hero);
            Engine.RunSeconds(1);
            // The caster's own unit at 3 ends at the human main building's graph position, while
            // the enemy at 4 stays where it was.
            Assert.Equal(The.Players.Human.Main.graphTraveler.graphPosition.GetGraphPosition(), own.attackable.Position);
            Assert.Equal(enemyAt, enemy.attackable.Position);
        }

        [Fact]
        public void A_scorpions_poison_hurts_the_bitten_unit_at_its_own_rate_with_others_of_its_kind_about()
        {
            LevelTests.Play(Campaign.HumanCampaign, 3);
            Engine.RunSeconds(1);
            var scorpion = Unit(The.Players.Computer, MonsterKind.Scorpion);
            var bitten = Unit(The.Players.Human, MonsterKind.Hammer, scorpion, 2);
            // Four more Hammers stand 3, 6, 9 and 12 beyond the bitten unit.
            for (int i = 1; i <= 4; i++) Unit(The.Players.Human, MonsterKind.Hammer, bitten, 3 * i);
            Engine.RunFrame();
            var poison = scorpion.SpellContainer.Get(SpellKind.GiantAntPoison);
            Assert.True(poison.Cast(bitten.attackable));
            // Waits past the cast time and the poison duration, plus 0.5 s.
            Engine.RunSeconds(poison.config.CastTime + poison.config.EffectDuration + 0.5f);
            Assert.True(bitten.attackable.HP < bitten.attackable.MaxHP);
            // Damage is capped at one bite plus EffectPower over the duration and 0.2 s more. For
            // example, AttackDamage 10, EffectPower 5 and EffectDuration 4 allow at most 10 + 5 ×
            // 4.2 = 31, so the Hammers nearby add nothing to the bitten unit's poison.
            Assert.True(bitten.attackable.HP >= bitten.attackable.MaxHP - poison.config.AttackDamage - poison.config.EffectPower * (poison.config.EffectDuration + 0.2f));
        }
    }
}
