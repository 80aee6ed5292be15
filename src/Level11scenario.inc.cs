/*
 * Runs a scripted mission that opens with a cutscene, hands control to the player, and ends on
 * either a win or a loss. StartScenario spawns the hero and then starts three coroutines that run
 * side by side: the intro cutscene, the win watcher and the lose watcher. The intro walks the hero
 * away from the main building. It then releases five squads of allied units one after another,
 * each introduced by a dialog line from one of its members. The win watcher and the lose watcher
 * each wait on a default condition and then play their own ending.
 */
using System;
using UnityEngine;
using Random = System.Random;
using System.Collections.Generic;

// NOTE: Do not add namespaces.
// NOTE: Do not change name of the scenario classes.


class Level11scenario : NativeScenario
{
    public Node HeroSpawn;

    public Node MeetingPoint;
    public Node MeetingPoint1;
    public Node MeetingPoint2;
    
    public Node MonsterSpawn;
    public Node MonsterSpawn1;
    public Node MonsterSpawn2;

    public AudioClip helloSound;

	/// <summary>
	/// The hero must be spawned before the coroutines start, because the intro dialogs and every
	/// squad coroutine read the hero field and its graphTraveler.
	/// </summary>
	protected override void StartScenario ()
    {
        hero = SpawnHero(Player.Human, HeroSpawn);
        StartCoroutine(MainScenario());
        StartCoroutine(WinCondition());
        StartCoroutine(LoseCondition());
	}

    System.Collections.IEnumerator MainScenario()
    {
        The.ui.SetCinematicMode(true);

        // The camera is parked on the human main building for the start of the cutscene, and that
        // building's position is also the reference point for the walk-out loop below.
        Building HumanMain = The.gameLogic.FindAnyBuilding(Player.Human, BuildingRole.Main);
        The.ui.CameraFollow(HumanMain.transform, 30);
        The.ui.LockCamera();

        yield return new WaitForSeconds(1.5f);

        yield return ShowDialog(new DialogConfig(hero, "hum_mis_11_in_01_vince", 4.5f, null, "start"));

        // The hero is pushed right one step per frame until it is at least 12 units from the main
        // building. For example, starting 5 units away, the loop keeps stepping until the distance
        // reaches 12. The null check ends the loop if the local hero disappears, so it cannot spin
        // forever.
        while (The.Players.Local.Hero != null && Vector3.Distance(The.Players.Local.Hero.transform.position, HumanMain.transform.position) < 12)
        {
            The.Players.Local.MoveHero(GraphDirection.Right);
            yield return null;
        }

        // The squad coroutine is not awaited, and its WaitForSeconds(0) delays spawning by at
        // least a frame. The 0.5 s wait gives the spawn time to happen, so the FindAnyMonster
        // lookup below has a member of the new squad to find.
        StartCoroutine(GirlSquad1());

        yield return new WaitForSeconds(0.5f);

        // FindAnyMonster picks some human RevoGirl to speak the line. Which member speaks is not
        // controlled here.
        Monster SL1 = The.gameLogic.FindAnyMonster(Player.Human, MonsterKind.RevoGirl);

        yield return ShowDialog(new DialogConfig(SL1, "hum_mis_11_in_02_squad", 2.0f, null, "start"));

        StartCoroutine(HammerSquad1());

        yield return new WaitForSeconds(0.5f);

        Monster SL2 = The.gameLogic.FindAnyMonster(Player.Human, MonsterKind.Hammer);

        yield return ShowDialog(new DialogConfig(SL2, "hum_mis_11_in_03_squad", 2.0f, null, "start"));

        StartCoroutine(SawSquad1());

        yield return new WaitForSeconds(0.5f);

        Monster SL3 = The.gameLogic.FindAnyMonster(Player.Human, MonsterKind.SawMachine);

        yield return ShowDialog(new DialogConfig(SL3, "hum_mis_11_in_04_squad", 2.0f, null, "start"));

        StartCoroutine(CopterSquad1());

        yield return new WaitForSeconds(0.5f);

        Monster SL4 = The.gameLogic.FindAnyMonster(Player.Human, MonsterKind.SteamoCopter);

        // The copter squad gets a second 0.5 s pause, so its dialog starts a full second after
        // CopterSquad1 begins.
        yield return new WaitForSeconds(0.5f);

        yield return ShowDialog(new DialogConfig(SL4, "hum_mis_11_in_05_squad", 2.0f, null, "start"));

        StartCoroutine(TankSquad1());

        yield return new WaitForSeconds(0.5f);

        Monster SL5 = The.gameLogic.FindAnyMonster(Player.Human, MonsterKind.SteamTank);
        // The camera has to be unlocked before it can be retargeted from the main building to a
        // tank, and it is locked again for the tank's dialog.
        The.ui.UnlockCamera();
        The.ui.CameraFollow(SL5.transform, 30);
        The.ui.LockCamera();

        yield return ShowDialog(new DialogConfig(SL5, "hum_mis_11_in_06_squad", 2.0f, null, "start"));

        yield return new WaitForSeconds(0.5f);

        // Cinematic mode and the camera lock are released before the last two dialogs, so those
        // lines play while the player already has control.
        The.ui.SetCinematicMode(false);
        The.ui.UnlockCamera();

        yield return ShowDialog(new DialogConfig(hero, "hum_mis_11_ig_01_vince", 2.5f, null, "start"));

        yield return ShowDialog(new DialogConfig(hero, "hum_mis_11_ig_02_vince", 4.5f, null, "start"));

    }

    /// <summary>
    /// Spawns eight human RevoGirls that follow the hero. The follow value alternates between 2.0
    /// and 1.0, splitting the eight into two groups of four.
    /// </summary>
    System.Collections.IEnumerator GirlSquad1()
    {
        yield return new WaitForSeconds(0);
        Monster Girl1 = Spawn(MonsterKind.RevoGirl, Player.Human);
        Girl1.Follow(hero.graphTraveler, 2.0f);

        Monster Girl2 = Spawn(MonsterKind.RevoGirl, Player.Human);
        Girl2.Follow(hero.graphTraveler, 1.0f);

        Monster Girl3 = Spawn(MonsterKind.RevoGirl, Player.Human);
        Girl3.Follow(hero.graphTraveler, 2.0f);

        Monster Girl4 = Spawn(MonsterKind.RevoGirl, Player.Human);
        Girl4.Follow(hero.graphTraveler, 1.0f);

        Monster Girl5 = Spawn(MonsterKind.RevoGirl, Player.Human);
        Girl5.Follow(hero.graphTraveler, 2.0f);

        Monster Girl6 = Spawn(MonsterKind.RevoGirl, Player.Human);
        Girl6.Follow(hero.graphTraveler, 1.0f);

        Monster Girl7 = Spawn(MonsterKind.RevoGirl, Player.Human);
        Girl7.Follow(hero.graphTraveler, 2.0f);

        Monster Girl8 = Spawn(MonsterKind.RevoGirl, Player.Human);
        Girl8.Follow(hero.graphTraveler, 1.0f);
    }

    /// <summary>
    /// Five human Hammers follow the hero with values 2.0 through 6.0 in steps of 1.0, one value
    /// per unit.
    /// </summary>
    System.Collections.IEnumerator HammerSquad1()
    {
        yield return new WaitForSeconds(0);
        Monster Hammer1 = Spawn(MonsterKind.Hammer, Player.Human);
        Hammer1.Follow(hero.graphTraveler, 2.0f);

        Monster Hammer2 = Spawn(MonsterKind.Hammer, Player.Human);
        Hammer2.Follow(hero.graphTraveler, 3.0f);

        Monster Hammer3 = Spawn(MonsterKind.Hammer, Player.Human);
        Hammer3.Follow(hero.graphTraveler, 4.0f);

        Monster Hammer4 = Spawn(MonsterKind.Hammer, Player.Human);
        Hammer4.Follow(hero.graphTraveler, 5.0f);

        Monster Hammer5 = Spawn(MonsterKind.Hammer, Player.Human);
        Hammer5.Follow(hero.graphTraveler, 6.0f);
    }

    /// <summary>
    /// Two SawMachines follow the hero with values 2.0 and 4.0.
    /// </summary>
    System.Collections.IEnumerator SawSquad1()
    {
        yield return new WaitForSeconds(0);
        Monster Saw1 = Spawn(MonsterKind.SawMachine, Player.Human);
        Saw1.Follow(hero.graphTraveler, 2.0f);

        Monster Saw2 = Spawn(MonsterKind.SawMachine, Player.Human);
        Saw2.Follow(hero.graphTraveler, 4.0f);

    }

    /// <summary>
    /// Two SteamoCopters follow the hero with values 6.0 and 3.0.
    /// </summary>
    System.Collections.IEnumerator CopterSquad1()
    {
        yield return new WaitForSeconds(0);

        Monster Copter1 = Spawn(MonsterKind.SteamoCopter, Player.Human);
        Copter1.Follow(hero.graphTraveler, 6.0f);

        Monster Copter2 = Spawn(MonsterKind.SteamoCopter, Player.Human);
        Copter2.Follow(hero.graphTraveler, 3.0f);
    }

    /// <summary>
    /// Two SteamTanks follow the hero with values 3.0 and 6.0.
    /// </summary>
    System.Collections.IEnumerator TankSquad1()
    {
        yield return new WaitForSeconds(0);

        Monster Tank1 = Spawn(MonsterKind.SteamTank, Player.Human);
        Tank1.Follow(hero.graphTraveler, 3.0f);

        Monster Tank2 = Spawn(MonsterKind.SteamTank, Player.Human);
        Tank2.Follow(hero.graphTraveler, 6.0f);

    }

    /// <summary>
    /// Once the default lose condition completes, cinematic mode is turned on and Lose is called
    /// after a 3 s delay.
    /// </summary>
    System.Collections.IEnumerator LoseCondition()
    {
        yield return StartCoroutine(DefaultLoseCondition());

        The.ui.SetCinematicMode(true);

        yield return new WaitForSeconds(3);
        Lose();
    }

    System.Collections.IEnumerator WinCondition()
    {
        yield return DefaultWinCondition();

        // PreWin runs first, then resources are collected and all monsters are moved right before
        // the outro dialogs play.
        PreWin();

        The.ui.SetCinematicMode(true);

        GameLogic.CollectAllResources();
        
        MoveAllMonstersToRight();
        yield return new WaitForSeconds(1.5f);

        // The two outro lines play with a 0.5 s gap between them. Yielding on the list keeps
        // ClearGoal and Win waiting until both lines have finished.
        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "hum_mis_11_ou_01_vince", 2.5f, null, "end"),
            new DialogConfig(hero, "hum_mis_11_ou_02_vince", 4.0f, null, "end")
        ));

        The.ui.ClearGoal();

        Win();
        
    }

}
