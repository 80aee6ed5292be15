/*
 * Runs a scripted tutorial level as a set of Unity coroutines that execute side by side.
 * StartScenario spawns the hero and starts the healing, main-script, lose and win coroutines
 * independently. MainScenario summons a guide unit into the shared Mother field, then enters
 * TutorialStart directly or through TutorialIdle, depending on whether the hero has come near the
 * guide. TutorialStart chains the tutorial steps and removes the guide. ShowGoal then spawns a new
 * guide, and the enemy waves and battle hints follow. WinCondition reads the same Mother field, so
 * it speaks through whichever guide instance is current when the default win check completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class Demo01Scenario : Tutorial
{
    public Node HeroSpawn;

    public BuildingSpawn LumbermillPoint;

	public Node Step01;
    public Node Step02;
    public Node Step03;
	public Node Step04;

    public AudioClip Lightning;

    /// <summary>
    /// Guide unit shared by MainScenario, TutorialStart, ShowGoal, ReachMother and WinCondition; it
    /// is reassigned on each spawn, so each coroutine uses whatever instance the field holds when
    /// it reads it.
    /// </summary>
    Monster Mother;
    
    protected override void StartScenario()
    {
        hero = SpawnHero(Player.Human, HeroSpawn);
        // These four coroutines run concurrently; only MainScenario drives the tutorial, while the
        // lose and win watchers can end the level at any point in it.
        StartCoroutine(HealingCoroutine(hero));
		StartCoroutine(MainScenario());
        StartCoroutine(LoseCondition());
        StartCoroutine(WinCondition());
	}
	
	IEnumerator MainScenario()
    {
        The.ui.SetCinematicMode(true);
        yield return new WaitForSeconds(2);
        




        // The guide is made invulnerable, has its health bar hidden and its AI disabled, so it
        // moves only when the script tells it to.
        Mother = Spawn(MonsterKind.Elf, Player.Computer, Step01, true, null, true);
        Mother.attackable.SetInvul();
        Mother.healthBar.visible = false;
        Mother.ai.Disable();
        Mother.StopMove();
        Mother.StartLookAtTarget(hero.attackable);
        // Forced-hidden first and revealed 0.1 s after the lightning spell and sound start, so the
        // guide appears together with the flash.
        Mother.attackable.HideForced();
        Mother.animator.Shooting(SpellKind.GlobalLightning, true, Mother.attackable);
        Mother.animator.Shooting(SpellKind.GlobalLightning, false, null);
        PlayAudio(Lightning);
        yield return new WaitForSeconds(0.1f);
        Mother.attackable.ClearVisibility();
        yield return new WaitForSeconds(.5f);
        yield return ShowDialog(new DialogConfig(Mother, "Greetings human! I will be your guide for now.", 3), false);
        // Not awaited, so this line is still showing while cinematic mode ends and the guide
        // starts walking to Step02.
        ShowDialog(new DialogConfig(Mother, "Come, follow me!", 2), false);
        yield return new WaitForSeconds(1.0f);
        The.ui.SetCinematicMode(false);
        Mother.SetTargetNode(Step02);
        yield return new WaitForSeconds(1f);
        Mother.StartLookAtTarget(hero.attackable);
        yield return StartCoroutine(WaitForHeroAppearsAtWithTimeout(Mother, 6, 2));

        // The wait above can also end by timing out, so the distance is checked again: a hero
        // within 6 goes straight into the tutorial, otherwise TutorialIdle shows walking hints
        // first.
        if (IsHeroInDistance(Mother, 6))
        {
            yield return StartCoroutine("TutorialStart");
        }
        else 
        {
            yield return StartCoroutine("TutorialIdle");
        }
	}

	IEnumerator TutorialStart()
    {
		yield return StartCoroutine(WaitForHeroAppearsAt(Mother, 6));
		// Hero movement stays locked through the tutorial steps until the waves have started.
		The.ui.AllowHeroMove = false;
        yield return ShowDialog(new DialogConfig(Mother, "Holt!", 1.5f), false);		

		// First part of tutorial: Tell the hero to build a lumbermill
        yield return StartCoroutine(
            Tutorial1_LumbermillConstruction(Mother, LumbermillPoint, "Your filthy [FF8800]lumber mill[-] is destroying our forest, but you need it to gain [FF8800]wood[-] for your army."));

        yield return StartCoroutine(Tutorial8_UpgradeLumbermill(LumbermillPoint, Mother));

        // The tier-upgrade step is skipped when the player already has tier 1 researched.
        if (!Session.sessionPlayer.player.IsTierResearched(1))
        {
            Mother.SetTargetNode(HeroSpawn);
            The.ui.CameraFollow(Mother.transform, 30);
            The.ui.LockCamera();
            hero.StartLookAtTarget(Mother.attackable);
            yield return ShowDialog(new DialogConfig(Mother, "Good! Now take a look here.", 2), false);
            Mother.StartLookAtTarget(hero.attackable);

            // Second part of tutorial: research any tier of units to 1st level
            foreach (SmallUpgradeButton btn in The.gameLogic.gui.smallUpgradeButtons)
            {
                btn.enqued = false;
            }
            yield return StartCoroutine(Tutorial2_UpgradeTier(
                Mother,
                "You need to Upgrade main building to research units",
                "tut_step_07R_goa_02"));
        }
        // The research step runs only when units are not researched automatically.
        if (!GlobalSetup.AllowAutoResearchUnits)
        {
            yield return StartCoroutine(Tutorial3_ResearchRevoGirls());
        }

		// Third part of tutorial: build units
		yield return StartCoroutine(Tutorial4_BuildUnits(hero));

		The.ui.UnlockCamera();
        The.ui.ClearGoal();

		// Reverse of the entrance: lightning, forced hide, then destroy. Mother refers to this
		// removed unit until ShowGoal assigns a new one.
		Mother.animator.Shooting(SpellKind.GlobalLightning, true, Mother.attackable);
		PlayAudio(Lightning);
		yield return new WaitForSeconds(0.1f);
		Mother.attackable.HideForced();
		yield return new WaitForSeconds(.5f);
		Mother.Destroy();
		
		
		StartWaves();
		
		


		The.ui.AllowHeroMove = true;

		// Awaited so that the new guide exists before ReachMother and Tutorial7_HeroShoot use
		// Mother.
		yield return StartCoroutine(ShowGoal());
        StartCoroutine(ReachMother());

		// Fourth part of tutorial: hero finds mother and she tells him what to do in battle
		yield return StartCoroutine(Tutorial7_HeroShoot(hero, Mother));

		// Reinforcements and the jetpack hint are not awaited; they run while this coroutine waits
		// for an enemy wood generator to fall.
		StartCoroutine(Tutorial7_Reinforcements(true));

        StartCoroutine(DemoResearchJetPack());
		
        yield return WaitForBuildingDestruction(Player.Computer, BuildingRole.WoodGenerator);
        yield return ShowDialog(
            new DialogConfig(Mother,
                "You've just destroyed an enemy resource gathering building.", 3.5f),false);
        yield return ShowDialog(
            new DialogConfig(Mother,
                "It will slow the enemy down, but be prepared for a counter attack!", 4.5f),false);
	}

    /// <summary>
    /// After 30 s, if the hero lacks the JetPack spell, highlights its UI, tops up wood and voices
    /// a hint. Wood below 100 gets 100 added rather than set: 40 becomes 140, while 120 is left
    /// unchanged.
    /// </summary>
    IEnumerator DemoResearchJetPack()
    {
        yield return new WaitForSeconds(30.0f);
        if (hero.SpellContainer.Get(SpellKind.JetPack) == null)
        {
			The.gameLogic.gui.AnimateSpellUI(SpellKind.JetPack, true, false);
			if (The.Players.Local[ResourceType.Wood] < 100) The.Players.Local.Increase(ResourceType.Wood, 100);
			yield return ShowDialog(new DialogConfig(hero, "I can make a Jetpack ready for flying and burning enemies below", 3.5f), false);
            The.gameLogic.gui.AnimateSpellUI(SpellKind.JetPack, false, false);
        }
    }
	
	/// <summary>
	/// Locks the camera on the computer's main building and opens vision of radius 10 around it. It
	/// then respawns the guide at Step03 with the same lightning entrance, sets the goal text and
	/// hands the camera back to the hero.
	/// </summary>
	IEnumerator ShowGoal()
    {
        Building natureMain = The.gameLogic.FindAnyBuilding(Player.Computer, BuildingRole.Main);
        The.ui.CameraFollow(natureMain.transform, 30);
        The.ui.LockCamera();
        The.Players.Human.Vision.UpdateVision(natureMain.transform, 10);
        
        yield return new WaitForSeconds(2.5f);

        Mother = Spawn(MonsterKind.Elf, Player.Computer, Step03, true, null, true);
        Mother.attackable.SetInvul();
        Mother.healthBar.visible = false;
        Mother.ai.Disable();
        Mother.StopMove();
        Mother.StartLookAtTarget(hero.attackable);
        Mother.attackable.HideForced();
        Mother.animator.Shooting(SpellKind.GlobalLightning, true, Mother.attackable);
        PlayAudio(Lightning);
        yield return new WaitForSeconds(0.1f);
        Mother.attackable.ClearVisibility();
        yield return new WaitForSeconds(.1f);
        Mother.StartLookAtTarget(hero.attackable);
        yield return new WaitForSeconds(.5f);
        // Not awaited: the goal text is set 2 s into this 5 s line.
        ShowDialog(new DialogConfig(Mother, "This is your goal, you need to [FF8800]destroy[-] enemy Main building.", 5), false);
        yield return new WaitForSeconds(2.0f);
        The.ui.SetGoal("tut_step_07R_goa_02");
        yield return new WaitForSeconds(3);
        The.ui.UnlockCamera();
        The.ui.CameraFollowHero(hero, 1f, 2);
        yield return new WaitForSeconds(2);
    }

    /// <summary>
    /// Waits for the hero to reach an Elf-kind unit, the kind the guide is spawned as, then fires
    /// two lines without waiting for either.
    /// </summary>
    IEnumerator ReachMother()
    {
        yield return StartCoroutine(WaitForHeroAppearsWith(MonsterKind.Elf, 5));
        ShowDialog(new DialogConfig(Mother, "Good! You got here at last.", 3), false);
        ShowDialog(new DialogConfig(Mother, "Keep pushing!", 2), false);
    }

    /// <summary>
    /// Shown when the hero lagged behind. The 100000 duration keeps the walking hint open until it
    /// is closed explicitly once the hero reaches the lumbermill slot node.
    /// </summary>
    IEnumerator TutorialIdle()
    {
        yield return new WaitForSeconds(2);
        The.ui.SetGoal("Follow Atara");
        SimpleDialog walkDialog = GlobalSetup.KeyboardPresent
            ? Dialogs.MakeSimple(new DialogConfig(Mother, "You can walk by pressing arrow keys or by clicking on the respective side of the screen.", 100000))
            : Dialogs.MakeSimple(new DialogConfig(hero, "You can walk by tapping the screen.", 100000));

        yield return StartCoroutine(WaitForHeroAppearsAt(LumbermillPoint.slot.Node, 2));
        walkDialog.Close();

        // Started without being awaited, so TutorialIdle ends at once, MainScenario finishes, and
        // TutorialStart carries on by itself.
        StartCoroutine("TutorialStart");
    }
    
    /// <summary>
    /// After the default win check: the guide walks to Step04 and speaks, resources are collected
    /// and monsters moved right. Four monster kinds are unlocked at 10, four spells at 3, and two
    /// buildings are upgraded, all before Win is called.
    /// </summary>
    IEnumerator WinCondition()
    {
		yield return DefaultWinCondition();
        The.ui.SetCinematicMode(true);

        Mother.SetTargetNode(Step04);

        yield return new WaitForSeconds(2);
        
        Mother.StartLookAtTarget(hero.attackable);
        yield return ShowDialog(new DialogConfig(Mother, "You learn fast, human! The next time we will meet we will be enemies.", 3), false);
        yield return ShowDialog(new DialogConfig(Mother, "Make sure you are prepared!", 2), false);
        GameLogic.CollectAllResources();
        The.ui.SetGoal("Good game!");
        MoveAllMonstersToRight();
		
		Session.sessionPlayer.UnlockMonsterRaw(MonsterKind.RevoGirl, 10);
		Session.sessionPlayer.UnlockMonsterRaw(MonsterKind.Hammer, 10);
		Session.sessionPlayer.UnlockMonsterRaw(MonsterKind.SawMachine, 10);
		Session.sessionPlayer.UnlockMonsterRaw(MonsterKind.SteamoCopter, 10);
		Session.sessionPlayer.UnlockSpellRaw(SpellKind.SteamShot, 3);
		Session.sessionPlayer.UnlockSpellRaw(SpellKind.JetPack, 3);
		Session.sessionPlayer.UnlockSpellRaw(SpellKind.Grenade, 3);
		Session.sessionPlayer.UnlockSpellRaw(SpellKind.SmokeGrenade, 3);

		Session.sessionPlayer.UpgradeBuildingRaw(BuildingKind.Lumbermill, 5);
		Session.sessionPlayer.UpgradeBuildingRaw(BuildingKind.CrystalMine, 1);
        
        Win();
	}
	
	IEnumerator LoseCondition()
    {
		yield return StartCoroutine(DefaultLoseCondition());
		Lose();
	}

    public override void OnStartLevel()
    {
    }
}
