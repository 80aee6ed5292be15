/*
 * Runs a mission where the hero frees three small eagles from a cage and guides them.
 * StartScenario runs MainScenario, TrapedUnits, Creep1 and the win and lose checks together as
 * coroutines. TrapedUnits keeps the cage Neutral until the hero reaches MeetingPoint, then hands
 * it to ComputerAlly. Once the cage is destroyed, the eagles become HumanAlly followers of the
 * hero. Creep1 is a separate group of computer-ally units. Three of them stand facing a
 * SawMachine, and those three move left once the Hammer is damaged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class Nature03Scenario : NativeScenario
{
    public Node HeroSpawn;
    public Node SpawnPoint;
    public Node SpawnPoint1;
    public Node SpawnPoint2;
    public Node SpawnPoint3;
    public Node SpawnPoint4;
    public Node SpawnPoint5;
    public Node SpawnPoint6;
    public Node MeetingPoint;
    public Node MeetingPoint1;
    public Node MeetingPoint2;
    public BuildingSpawn CageSlot1;
    public AudioClip helloSound;

    protected override void StartScenario()
    {
        // Spawn human hero on specific node
        hero = SpawnHero(Player.Human, HeroSpawn);

        // Start mission scenario
		StartCoroutine(MainScenario());
        StartCoroutine(TrapedUnits());
        StartCoroutine(Creep1());

        // Start default win/lose conditions scenario
		StartCoroutine(LoseCondition());
		StartCoroutine(WinCondition());
    } 

    IEnumerator MainScenario()
    {
        The.ui.SetCinematicMode(true);

        // Wait for a while at start
        yield return new WaitForSeconds(1.5f);

        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "nature_mis_3_in_1_atara", 2.5f, null, "start"),
            new DialogConfig(hero, "nature_mis_3_in_2_atara", 4.5f, null, "start")));
        yield return new WaitForSeconds(0.5f);

        The.ui.SetCinematicMode(false);

        The.ui.SetGoal("tut_step_07R_goa_02");
    }
    IEnumerator LoseCondition()
    {
        yield return StartCoroutine(DefaultLoseCondition());

        The.ui.SetCinematicMode(true);
        yield return new WaitForSeconds(3);

        Lose();
    }
    IEnumerator WinCondition()
    {
        yield return DefaultWinCondition();

        PreWin();
        The.ui.SetCinematicMode(true);

        GameLogic.CollectAllResources();
        MoveAllMonstersToRight();

        yield return new WaitForSeconds(1.5f);

        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "nature_mis_3_ou_1_atara", 4f, null, "end")));
        yield return new WaitForSeconds(0.5f);

        Win();
    }

    IEnumerator TrapedUnits()
    {
        // The cage starts out Neutral and is switched to ComputerAlly only after the hero's two
        // lines below.
        CageSlot1.slot.buildingSpawn.building.attackable.SetPlayer(The.Players.GetPlayer(Player.Neutral));

        Monster ex1 = Spawn(MonsterKind.EagleSmall, Player.Neutral, SpawnPoint);
        Monster ex2 = Spawn(MonsterKind.EagleSmall, Player.Neutral, SpawnPoint1);
        Monster ex3 = Spawn(MonsterKind.EagleSmall, Player.Neutral, SpawnPoint2);

        // While caged, the eagles turn to face the hero wherever it moves.
        ex1.StartLookAtTarget(hero.attackable);
        ex2.StartLookAtTarget(hero.attackable);
        ex3.StartLookAtTarget(hero.attackable);

        // Blocks until the hero is within 10 of MeetingPoint. The two lines then play before the
        // cage changes owner.
        yield return StartCoroutine(WaitForHeroAppearsAt(MeetingPoint, 10));
        yield return ShowDialog(new DialogConfig(hero, "nature_mis_3_ig_1_atara", 3f));
        yield return ShowDialog(new DialogConfig(hero, "nature_mis_3_ig_2_atara", 4f));
        CageSlot1.slot.buildingSpawn.building.attackable.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
        yield return StartCoroutine(WaitForBuildingDestructedAtSlot(CageSlot1));

        ex1.SetPlayer(The.Players.GetPlayer(Player.HumanAlly));
        ex2.SetPlayer(The.Players.GetPlayer(Player.HumanAlly));
        ex3.SetPlayer(The.Players.GetPlayer(Player.HumanAlly));

        // The follow distances 2, 3.5 and 5 rise in steps of 1.5, so each eagle keeps its own gap
        // behind the hero.
        ex1.Follow(hero.graphTraveler, 2f);
        ex2.Follow(hero.graphTraveler, 3.5f);
        ex3.Follow(hero.graphTraveler, 5f);
        yield return ShowDialog(new DialogConfig(hero, "nature_mis_3_ig_3_atara", 2.5f));

    }

    IEnumerator Creep1()
    { 
        Monster Cr1 = Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint3);
        Monster Cr2 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint4);
        Monster Cr3 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint5);
        Monster Cr4 = Spawn(MonsterKind.SawMachine, Player.ComputerAlly, SpawnPoint6);

        // Only the Hammer and the two RevoGirls are given a look target, the SawMachine Cr4.
        Cr1.StartLookAtTarget(Cr4.attackable);
        Cr2.StartLookAtTarget(Cr4.attackable);
        Cr3.StartLookAtTarget(Cr4.attackable);

        // When Cr1's health falls below the 0.99f threshold, the base StartMove helper sends Cr2,
        // Cr3 and the SawMachine left. Cr1 gets no new order.
        yield return StartCoroutine(WaitForUnitHpLessPercent(Cr1.attackable, 0.99f));

        StartMove(Cr2, GraphDirection.Left);
        StartMove(Cr3, GraphDirection.Left);
        StartMove(Cr4, GraphDirection.Left);

    }
}
