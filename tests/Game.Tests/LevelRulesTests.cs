/*
 * Checks the level rules on level 3 of the human campaign. Each test starts the level through
 * LevelTests.Play, lets the engine run simulated seconds so that units and screens exist, then
 * acts and runs the engine again before asserting. Several tests read private fields by
 * reflection. The GameTest base gives each test a fresh engine and session.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

namespace Game.Tests
{
    /// <summary>The rules a level rests on: damage after armour and kill rewards, win rewards per difficulty, the hero's death.</summary>
    public class LevelRulesTests : GameTest
    {
        [Fact]
        public void A_hit_takes_damage_less_armour_and_a_kill_gives_the_killer_experience()
        {
            var save = LevelTests.Play(Campaign.HumanCampaign, 3, DifficultyLevel.Easy);
            Monster enemy = null;
            // Polls in one-second steps, for at most 40 simulated seconds, until the computer has
            // a living monster that is not its hero.
            for (int i = 0; i < 40 && enemy == null; i++)
            {
                Engine.RunSeconds(1);
                enemy = The.Cells.GetAllUnitsForPlayer(The.Players.Computer).Select(u => u.monster).FirstOrDefault(m => m != null && !m.IsHero && m.attackable.IsAlive());
            }
            var human = The.Players.Human;
            var attack = human.Hero.SpellContainer.DefaultSpell;
            var target = enemy.attackable;
            // Comparing armour 0 with armour 2 shows that armour comes straight off the damage.
            // For example, a bare 10 gives 8. The comparison is checked to 3 decimal places.
            target.SetArmor(0);
            float bare = attack.GetDamage(target);
            target.SetArmor(2);
            float damage = attack.GetDamage(target);
            Assert.Equal(bare - 2, damage, 3);
            float hp = target.HP;
            target.Hit(damage, DamageEffect.None, human.Hero.attackable, human);
            // HP is read only after ApplyHit. The killing blow below gets a second of engine time
            // before its result is checked.
            target.ApplyHit();
            Assert.Equal(hp - damage, target.HP, 3);

            int exp = save.CurrentExperience, killed = human.gameInfo.monstersKilled.Values.Sum();
            // Ten times MaxHP makes the kill certain. The kill must add exactly one to the kill
            // counts and raise the save's experience.
            target.Hit(target.MaxHP * 10, DamageEffect.None, human.Hero.attackable, human);
            Engine.RunSeconds(1);
            Assert.False(target.IsAlive());
            Assert.Equal(killed + 1, human.gameInfo.monstersKilled.Values.Sum());
            Assert.True(save.CurrentExperience > exp);
        }

        [Fact]
        public void A_hit_counts_as_damage_taken_by_the_victims_side_up_to_the_hp_it_had()
        {
            LevelTests.Play(Campaign.HumanCampaign, 3);
            Engine.RunSeconds(1);
            var unit = The.gameLogic.AddMonster(The.Players.Computer, MonsterKind.RevoGirl, idle: true, checkAllowSpawn: false).attackable;
            // accumulatedDamage is private, so reflection reads the computer side's running total.
            var taken = typeof(PlayerClass).GetField("accumulatedDamage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            float before = (float)taken.GetValue(The.Players.Computer), hp = unit.MaxHP;
            unit.Hit(hp * 0.6f, DamageEffect.None, null, The.Players.Human);
            unit.ApplyHit();
            Assert.Equal(before + hp * 0.6f, (float)taken.GetValue(The.Players.Computer), 2);
            // Only the 40% of HP that is left can count. With MaxHP 100, the hits add 60 and then
            // 40, so the total rises by 100, not 160.
            unit.Hit(hp, DamageEffect.None, null, The.Players.Human);
            unit.ApplyHit();
            Assert.Equal(before + hp, (float)taken.GetValue(The.Players.Computer), 2);
        }

        [Fact]
        public void A_win_pays_the_configured_gold_and_stars_and_more_on_hard()
        {
            // Each call plays a fresh level at the given difficulty. It checks that the gold rises
            // by the once-only and every-win amounts, and that the stars match the difficulty. It
            // returns the gold gained.
            int Win(DifficultyLevel difficulty)
            {
                var save = LevelTests.Play(Campaign.HumanCampaign, 3, difficulty);
                Engine.RunSeconds(2);
                int gold = (int)save.Gold[Campaign.HumanCampaign];
                Session.SessionWin();
                var level = Session.CurrentLevel;
                Assert.Equal(level.GetWinGoldOnce(difficulty), save.gameInfo.lastWinGoldOnce);
                Assert.Equal(level.GetWinGoldEveryWin(difficulty), save.gameInfo.lastWinGoldEveryWin);
                Assert.Equal(gold + save.gameInfo.lastWinGoldOnce + save.gameInfo.lastWinGoldEveryWin, (int)save.Gold[Campaign.HumanCampaign]);
                Assert.Equal(Session.ToStars(difficulty), save.gameInfo.RewardStars);
                return (int)save.Gold[Campaign.HumanCampaign] - gold;
            }
            // Each Win call starts its own level, so the two results do not share gold.
            Assert.True(Win(DifficultyLevel.Hard) > Win(DifficultyLevel.Easy));
        }

        [Fact]
        public void The_computer_main_falling_past_its_first_trigger_sends_the_wave_with_its_curve_added()
        {
            LevelTests.Play(Campaign.HumanCampaign, 3, DifficultyLevel.Easy);
            Engine.RunSeconds(2);
            int Archers() => The.Cells.GetAllUnitsForPlayer(The.Players.Computer).Count(u => u.monster != null && u.monster.MonsterKind == MonsterKind.ElfArcher);
            int before = Archers();
            // level03: one archer at 95% health, its curve adding one from the first wave on.
            var main = The.Players.Computer.Main.attackable;
            // A hit of 6% takes the main from 100% to 94%, below the 95% trigger, so the archer
            // count rises by two.
            main.Hit(main.MaxHP * 0.06f, DamageEffect.None, null, null);
            Engine.RunSeconds(2);
            Assert.Equal(before + 2, Archers());
        }

        [Fact]
        public void The_heros_death_with_the_main_building_standing_offers_resurrection_and_declining_loses()
        {
            LevelTests.Play(Campaign.HumanCampaign, 3, DifficultyLevel.Easy);
            Engine.RunSeconds(3);
            var hero = The.Players.Human.Hero.attackable;
            hero.Hit(hero.MaxHP * 10, DamageEffect.None, null, null);
            // Four seconds give the pre-lose screen time to appear. The main building still
            // stands, so no lose screen is shown yet.
            Engine.RunSeconds(4);
            var prelose = (PreloseScreen)Object.FindObjectOfType(typeof(PreloseScreen));
            Assert.NotNull(prelose);
            Assert.Null(Object.FindObjectOfType(typeof(LoseScreen)));
            Assert.True(Building.IsAlive(The.Players.Human.Main));
            // The map button declines resurrection, and the lose screen follows.
            UICamera.Click(prelose.buttonMap);
            Engine.RunSeconds(4);
            Assert.NotNull(Object.FindObjectOfType(typeof(LoseScreen)));
        }
    }
}
