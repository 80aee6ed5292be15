/*
 * Supplies reusable steps that tutorial scenarios chain together as coroutines. Most steps follow
 * one pattern: set a goal text key through The.ui, start a GUI highlight, poll game state from
 * The.Players, The.gameLogic or Session until the player acts or a timer runs out, then stop the
 * highlight and close any dialog the step opened. Several steps also change game state to keep the
 * tutorial moving, such as granting crystal or gold, speeding up a building, shortening a research
 * cooldown or adding hero HP. Some steps read results of earlier ones, so the order in which
 * subclasses call them matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal abstract class Tutorial : NativeScenario
{
    protected Tutorial()
        : base()
    {
    }

    /// <summary>
    /// Polls every 0.1 s until the built count recorded for kind reaches count. The ContainsKey
    /// test comes first so the count is never read before an entry for that kind exists.
    /// </summary>
    protected IEnumerator WaitForUnitsBuild(MonsterKind kind, int count)
    {
        while (!The.Players.Local.gameInfo.monstersBuilt.ContainsKey(kind) || (The.Players.Local.gameInfo.monstersBuilt[kind] < count))
            yield return new WaitForSeconds(0.1f);
    }

    protected IEnumerator Tutorial1_LumbermillConstruction(Monster hero, BuildingSpawn lumbermillPoint, string popupDescription)
    {
        The.ui.SetGoal("tut_step_01_goa_01");
        var dialog = Dialogs.MakeSimple(new DialogConfig(hero, popupDescription, 1000f));
        The.gameLogic.gui.AnimateSpawnButton(lumbermillPoint, BuildingRole.WoodGenerator, true, true);
        // This wait can end while the lumbermill is only queued, so the loop below waits for the
        // building object to exist before Speedup is called on it.
        yield return StartCoroutine(WaitForAnyBuildingAtSlotOrQueued(lumbermillPoint));
        The.gameLogic.gui.AnimateSpawnButton(lumbermillPoint, BuildingRole.WoodGenerator, false, true);
        while (lumbermillPoint.building == null) yield return null;
        lumbermillPoint.building.upgradeProcess.Speedup(8f);
        while (lumbermillPoint.building != null && lumbermillPoint.building.IsUpgrading())
        {
            // The remaining time is multiplied by the same 8f passed to Speedup; for example,
            // Left() of 2 is shown as 16. The loop also ends if the building disappears.
            The.ui.SetGoalUntranslated(string.Format(Localization.Localize("tut_step_01_dia_02"), lumbermillPoint.building.upgradeProcess.Left() * 8f), true);
            yield return new WaitForFixedUpdate();
        }
        The.ui.ClearGoal();
        dialog.Close();
    }

    /// <summary>
    /// True only when the RevoGirl build spell exists and is Idle, the local player has at most 3
    /// RevoGirls on the cells, and wood is above 80. For example, 3 girls with 81 wood gives true,
    /// while 4 girls, or exactly 80 wood, gives false.
    /// </summary>
    public static bool ShouldBuildRevoGirl()
    {
        var revo = The.Players.Local.UnitBuildContainer.GetUnitBuidSpell(MonsterKind.RevoGirl);
        return (revo != null) && (revo.spellState == SpellState.Idle) && (The.Cells.GetAllUnitsForPlayer(The.Players.Local).Count((Func<Attackable, bool>) ((Attackable x) => (x.monster != null) && (x.monster.MonsterKind == MonsterKind.RevoGirl))) <= 3) && (The.Players.Local.Resources[ResourceType.Wood] > 80);
    }

    protected IEnumerator Tutorial2_UpgradeTier(Monster hero, string text, string returnThisGoal = "tut_step_07R_goa_02")
    {
        var spells = TiersSetup.Spells[Session.sessionPlayer.player.Race];
        var monsters = TiersSetup.Monsters[Session.sessionPlayer.player.Race];
        var unlockedTier = Session.sessionPlayer.player.GetCurrentUnlockedTierForScene(monsters, spells);
        // Skips the whole step when the unlocked tier for the scene is below 2.
        if (unlockedTier < 2) yield break;
        var nextLevelConfig = BuildingsSetup.GetBuildingLevelConfig(BuildingKind.HumanMain, 2);
        // If the player cannot afford the tier upgrade, the crystal amount is set to exactly the
        // upgrade's crystal cost. This overwrites the balance rather than adding to it.
        if (!Session.sessionPlayer.player.Fits(nextLevelConfig.UpgradeIngameCost, ResourceType.Crystal))
            Session.sessionPlayer.player[ResourceType.Crystal] = nextLevelConfig.UpgradeIngameCost[ResourceType.Crystal];
        var dialog = Dialogs.MakeSimple(new DialogConfig(hero, text, 10000f));
        The.ui.SetGoal("tut_step_02_goa_01");
        The.gameLogic.gui.AnimateTierUI(true, false);
        // The timer ends this wait even if the player never acts. The loop polls once per second,
        // so the exit can lag the condition by up to a second.
        var timeout = new Timer(8f);
        while (!The.Players.Local.IsTierReserching() && (The.Players.Local.GetCurrentTier() < 2) && !timeout.IsEnded())
            yield return new WaitForSeconds(1f);
        The.gameLogic.gui.AnimateTierUI(false, false);
        dialog.Close();
        // Shows the remaining upgrade time every frame until it ends or tier 2 is reached.
        while (!The.Players.Local.Main.upgradeProcess.IsEnded() && (The.Players.Local.GetCurrentTier() < 2))
        {
            The.ui.SetInstantGoal("tut_step_02_goa_02", The.Players.Local.Main.upgradeProcess.Left());
            yield return null;
        }
        // The returned goal is set whether the upgrade finished or the wait ended by timeout.
        The.ui.SetGoal(returnThisGoal);
    }

    protected IEnumerator Tutorial3_ResearchRevoGirls()
    {
        var sessionPlayer = Session.sessionPlayer;
        // Nothing happens if RevoGirl research is already done or in progress.
        if (sessionPlayer.player.IsMonsterResearched(MonsterKind.RevoGirl) || sessionPlayer.player.IsMonsterResearching(MonsterKind.RevoGirl))
            yield break;
        The.ui.SetGoal("tut_step_03_goa_01");
        The.gameLogic.gui.AnimateMonsterUI(MonsterKind.RevoGirl, true, true);
        yield return WaitForUnitResearching(MonsterKind.RevoGirl);
        The.gameLogic.gui.AnimateMonsterUI(MonsterKind.RevoGirl, false, false);
        var spell = The.Players.Local.UnitBuildContainer.GetUnitBuidSpell(MonsterKind.RevoGirl);
        spell.VisualCooldownSize = 3f;
        // Sets a 3-unit visual cooldown starting now, so the percentage shown below climbs from 0
        // to 100. For example, a cooldown percent of 0.25 displays 75.
        spell.DelayTillNextAttack = Time.time + spell.VisualCooldownSize;
        while (spell.GetCooldownPercent() > 0.0001f)
        {
            The.ui.SetGoalUntranslated(string.Format(Localization.Localize("tut_step_03_goa_02"), (100 * (1 - spell.GetCooldownPercent()))), true);
            // The Researched state is reapplied on every frame while the cooldown runs.
            spell.listener.SetState(SpellState.Researched);
            yield return null;
        }
        // After the cooldown the spell is forced back to Idle so it can be used, then the step
        // waits for the research to be reported as finished.
        spell.spellState = SpellState.Idle;
        spell.listener.SetState(SpellState.Idle);
        The.ui.ClearGoal();
        yield return WaitForUnitResearched(MonsterKind.RevoGirl);
    }

    protected IEnumerator Tutorial4_BuildUnits(Monster hero)
    {
        yield return StartCoroutine(BuildFirstRevogirl(hero));
        yield return StartCoroutine(BuildSecondRevogirl());
    }

    protected IEnumerator Tutorial_FullScreen(int time)
    {
        // The PlayerPrefs flag persists between sessions, so this prompt appears only until it has
        // run once. The flag is set even when the timer expires without the player switching to
        // full screen.
        if (PlayerPrefs.GetInt("FullScreenTutorialDone") > 0) yield break;
        The.gameLogic.gui.AnimateFullScreen(true);
        var timer = new Timer(time);
        while (!Screen.fullScreen && !timer.IsEnded()) yield return null;
        PlayerPrefs.SetInt("FullScreenTutorialDone", 1);
        The.gameLogic.gui.AnimateFullScreen(false);
    }

    protected IEnumerator BuildSecondRevogirl()
    {
        The.gameLogic.gui.AnimateResource(ResourceType.Wood, true, true);
        
        The.ui.SetGoal("tut_step_04_goa_02");
        var timer = new Timer(3);
        var config = MonstersSetup.GetMonsterLevelConfig(MonsterKind.RevoGirl, 1);
        // Keeps waiting while the player both cannot afford a RevoGirl and has fewer than 2 built,
        // or while the 3-unit timer is still running. So the step always waits at least the timer,
        // even when the girl is affordable at once. monstersBuilt is indexed without a key check,
        // which relies on a RevoGirl having been built earlier (as BuildFirstRevogirl does).
        while ((!The.Players.Local.Fits(config.BuyCost, null) &&
            The.Players.Local.gameInfo.monstersBuilt[MonsterKind.RevoGirl] < 2) || !timer.IsEnded())
            yield return null;

        The.gameLogic.gui.AnimateResource(ResourceType.Wood, false, true);
        
        The.ui.SetGoal("tut_step_04_goa_03");
        The.gameLogic.gui.AnimateMonsterUI(MonsterKind.RevoGirl, true, false);
        yield return StartCoroutine(WaitForUnitsBuild(MonsterKind.RevoGirl, 2));
        The.gameLogic.gui.AnimateMonsterUI(MonsterKind.RevoGirl, false, false);

        // Started without yield, so this step returns while the full-screen prompt keeps running
        // on its own.
        StartCoroutine(Tutorial_FullScreen(5));
    }

    protected IEnumerator BuildFirstRevogirl(Monster hero)
    {
        The.gameLogic.gui.AnimateMonsterUI(MonsterKind.RevoGirl, true, true);
        The.ui.SetGoal("tut_step_04_goa_01");
        yield return StartCoroutine(WaitForUnitsBuild(MonsterKind.RevoGirl, 1));
        The.gameLogic.gui.AnimateMonsterUI(MonsterKind.RevoGirl, false, false);
        var firstgirl = The.gameLogic.FindAnyMonster(Player.Human, MonsterKind.RevoGirl);
        The.ui.ClearGoal();
        // Points the camera at the newly built girl for 2 s, then hands it back to the hero.
        The.ui.CameraFollow(firstgirl.transform, 20f, 0f);
        yield return new WaitForSeconds(2f);
        The.ui.CameraFollowHero(hero, 1f, 2f);
    }

    protected IEnumerator Tutorial5_HeroMove(Monster hero, Node moveFrom)
    {
        The.ui.SetGoal("tut_step_05_goa_01");
        // Picks the keyboard or the non-keyboard walking hint; the dialog stays open until it is
        // closed explicitly after the move.
        var walkDialog = GlobalSetup.KeyboardPresent
            ? Dialogs.MakeSimple(new DialogConfig(hero, "tut_step_05_dia_02", 100000f))
            : Dialogs.MakeSimple(new DialogConfig(hero, "tut_step_05_dia_03", 100000f));
        yield return StartCoroutine(WaitForHeroMovedFrom(moveFrom, 7f));
        yield return new WaitForSeconds(2f);
        walkDialog.Close();
    }

    protected IEnumerator Tutorial7_HeroShoot(Monster hero, Monster sayer)
    {
        The.gameLogic.gui.AnimateSpellUI(SpellKind.SteamShot, true, false);
        if (!GlobalSetup.KeyboardPresent)
        {
            The.ui.SetGoal("tut_step_07S_goa_01");
            ShowDialog(new DialogConfig(hero, "tut_step_07S_dia_02", 10f), false);
        }
        else
        {
            The.ui.SetGoal("tut_step_07S_goa_03");
            // When someone other than the hero speaks, a different text with a shorter duration is
            // used.
            if (hero == sayer)
                ShowDialog(new DialogConfig(hero, "tut_step_07S_dia_04", 10f), false);
            else
                ShowDialog(new DialogConfig(sayer, "tut_step_07S_dia_05", 5f), false);
        }
        // Ends once SteamShot has been cast at least once.
        while (hero.SpellContainer.Get(SpellKind.SteamShot).CastCount < 1)
            yield return null;
        The.gameLogic.gui.AnimateSpellUI(SpellKind.SteamShot, false, false);
    }

    protected IEnumerator Tutorial_LearnJetPack(Monster hero)
    {
        var spell = hero.SpellContainer.Get(SpellKind.JetPack);
        if (spell == null) yield break;
        while (true)
        {
            // Polls every 0.1 s while the hero's HP is above 95%. For example, 0.96 keeps waiting
            // and 0.95 triggers the prompt.
            if (hero.attackable.HpPercent > 0.95f) yield return new WaitForSeconds(0.1f);
            else
            {
                The.gameLogic.gui.AnimateSpellUI(SpellKind.JetPack, true, false);
                var walkDialog = Dialogs.MakeSimple(new DialogConfig(hero, "tut_use_jetpack", 6f));
                var oldCastCount = spell.CastCount;
                while (hero.SpellContainer.GetQueueSize(spell) == 0 && (spell.CastCount == oldCastCount)) yield return null;
                walkDialog.Close();
                The.gameLogic.gui.AnimateSpellUI(SpellKind.JetPack, false, false);
                yield break;
            }
        }
    }
    protected IEnumerator Tutorial7_Reinforcements(bool showHints)
    {
        // Never ends by itself; the caller has to stop this coroutine.
        while (true)
        {
            if (ShouldBuildRevoGirl())
            {
                The.ui.SetGoal("tut_step_07R_goa_01");                

                if (showHints) The.gameLogic.gui.AnimateMonsterUI(MonsterKind.RevoGirl, true, false);
                
                while (ShouldBuildRevoGirl())
                {
                    yield return new WaitForSeconds(1f);
                }
                // Once building is no longer advised, the player is also taught to queue a
                // RevoGirl unless one is already in the queue.
                if (!The.gameLogic.gui.bottomPanel.IsUnitInQueue(MonsterKind.RevoGirl))
                {
                    The.ui.SetGoal(GlobalSetup.KeyboardPresent ? "tut_use_queue" : "tut_use_queue_touch");
                    The.gameLogic.gui.AnimateMonsterUI(MonsterKind.RevoGirl, true, false);
                    while (!The.gameLogic.gui.bottomPanel.IsUnitInQueue(MonsterKind.RevoGirl))
                        yield return new WaitForSeconds(1f);                    
                    The.gameLogic.gui.AnimateMonsterUI(MonsterKind.RevoGirl, false, false);
                }
            }
            else
            {
                if (showHints)
                    The.gameLogic.gui.AnimateMonsterUI(MonsterKind.RevoGirl, false, false);
                The.ui.SetGoal("tut_step_07R_goa_02");
                while (!ShouldBuildRevoGirl()) yield return new WaitForSeconds(1f);
            }
            // Both branches can finish without yielding, so this ensures at least one frame passes
            // per iteration.
            yield return null;
        }
    }

    protected IEnumerator Tutorial8_UpgradeLumbermill(BuildingSpawn lumbermillPoint, Monster hero)
    {
        var dialog = Dialogs.MakeSimple(new DialogConfig(hero, "tut_step_08_dia_01", 1000f));
        The.ui.SetGoal("tut_step_08_goa_02");        
        The.gameLogic.gui.AnimateUpgradeIcon(lumbermillPoint, true, true);
        // Waits while the slot holds a level 1 Lumbermill that is not upgrading. The wait ends
        // when an upgrade starts, level 2 is reached, or the building is removed or replaced by
        // another kind.
        while (lumbermillPoint.building != null && (lumbermillPoint.building.buildingKind == BuildingKind.Lumbermill
            && (!lumbermillPoint.building.IsUpgrading() && lumbermillPoint.building.level < 2)))
            yield return new WaitForFixedUpdate();
        The.gameLogic.gui.AnimateUpgradeIcon(lumbermillPoint, false, true);
        // The countdown is shown only if the slot still holds a Lumbermill.
        if (lumbermillPoint.building != null && lumbermillPoint.building.buildingKind == BuildingKind.Lumbermill)
        {
            while (lumbermillPoint.building != null && (!lumbermillPoint.building.upgradeProcess.IsEnded() && lumbermillPoint.building.level < 2))
            {
                The.ui.SetGoalUntranslated(string.Format(Localization.Localize("tut_step_08_goa_03"), lumbermillPoint.building.upgradeProcess.Left()), true);
                yield return null;
            }
        }
        The.ui.ClearGoal();
        dialog.Close();
    }

    protected IEnumerator HealingCoroutine(Monster hero)
    {
        // Runs the heal prompt twice, each time after HP drops below 25%.
        for (var i = 0; i < 2; ++i)
        {
            yield return StartCoroutine(WaitForUnitHpLessPercent(hero.attackable, 0.25f));
            The.gameLogic.gui.AnimateSpellUI(SpellKind.Healing, true, false);
            yield return ShowDialog(new DialogConfig(hero, "heal_hero_01", 2f), false);
            // Tops gold up to 100 when short; for example, 40 gold is increased by 60.
            if (!The.Players.Local.FitsGold(100))
                The.Players.Local.Increase(ResourceType.Gold, 100 - The.Players.Local[ResourceType.Gold]);
            var healing = hero.SpellContainer.Get(SpellKind.Healing);
            while (healing.spellState == SpellState.Idle && hero.attackable.HpPercent < 0.30f) yield return new WaitForSeconds(0.1f);
            The.gameLogic.gui.AnimateSpellUI(SpellKind.Healing, false, false);
        }
    }

    protected IEnumerator HeroHP(bool block = true, bool allowOnlyOnce = false)
    {
        var healing = hero.SpellContainer.Get(SpellKind.Healing);
        while (true)
        {
            yield return StartCoroutine(WaitForUnitHpLessPercent(hero.attackable, 0.5f));
            ShowDialog(new DialogConfig(hero, "heal_hero_02", 2f), true);
            // During cinematic mode the hero is given 1000 HP instead, and the loop restarts
            // without counting toward allowOnlyOnce.
            if (The.ui.CinematicMode)
            {
                hero.attackable.AddHP(1000);
                Debug.Log("avoided HERO HP1");
                continue;
            }
            // Waits until predicted HP is at most 30%, current HP is at most 95%, and Healing is
            // Idle.
            while (hero.attackable.GetPredictedHPPercent() > 0.3f || hero.attackable.HpPercent > 0.95f || healing.spellState != SpellState.Idle)
                yield return null;
            if (The.ui.CinematicMode)
            {
                hero.attackable.AddHP(1000);
                Debug.Log("avoided HERO HP2");
                continue;
            }
            if (!hero.IsAlive()) yield break;
            The.gameLogic.gui.AnimateSpellUI(SpellKind.Healing, true, block);
            if (!The.Players.Local.Fits(healing.CastCost, ResourceType.Gold))
            {
                // Adds only the shortfall needed to cast Healing; for example, a cost of 50 with
                // 20 gold adds 30.
                var amount = healing.CastCost[ResourceType.Gold] - The.Players.Local[ResourceType.Gold];
                if (amount > 0)
                    The.Players.Local.Increase(ResourceType.Gold, amount);
            }
            The.gameLogic.gui.NotifyResourcesGathered();
            yield return null;
            while (The.gameLogic.IsPausedManual()) yield return null;
            if (block)
            {
                The.gameLogic.PushPause(false, false);
            }

            ShowDialog(new DialogConfig(hero, "heal_hero_01", 2f), true);
            var castCount = healing.CastCount;
            var startRealTime = Time.realtimeSinceStartup;
            while (!hero.IsAlive() || (hero.SpellContainer.GetQueueSize(healing) == 0 && (healing.CastCount == castCount) && (hero.attackable.HpPercent < 0.9f) && (startRealTime + 15 > Time.realtimeSinceStartup))) yield return null;
            if (hero.IsAlive())
            {
                hero.attackable.AddHP(1000);
                // PopPause is called only when block is set, which pairs it with the PushPause
                // above.
                if (block) The.gameLogic.PopPause();
                The.gameLogic.gui.AnimateSpellUI(SpellKind.Healing, false, false);
                ShowDialog(new DialogConfig(hero, "heal_hero_03", 3f), true);
            }
            // With allowOnlyOnce set, the loop ends after the first completed heal prompt.
            if (allowOnlyOnce) yield break;
        }
    }
}
