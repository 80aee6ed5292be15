/*
 * Runs a mission with caged elf archers. The hero spawns, an intro dialog plays, and three
 * AI-disabled computer-ally units stand facing the archers. MainScenario, TrapedUnits, Creep1 and
 * the two condition checks all run at once as coroutines. TrapedUnits keeps the cage Neutral until
 * the hero comes near. It then hands the cage to ComputerAlly, and once the cage is destroyed it
 * turns the archers into HumanAlly units that walk right. Creep1 and its helper Distance
 * reactivate the guards' AI when either of two triggers fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class Nature01Scenario : NativeScenario
{
    public Node HeroSpawn;
    public Node SpawnPoint;
    public Node SpawnPoint1;
    public Node SpawnPoint2;
    public Node SpawnPoint3;
    public Node SpawnPoint4;
    public Node SpawnPoint5;
    public Node MeetingPoint;
    public Node MeetingPoint1;
    public Node MeetingPoint2;
    public BuildingSpawn CageSlot;
    public AudioClip helloSound;

    /// <summary>
    /// These are fields rather than locals so that Distance, a separate coroutine, can re-enable
    /// the same three units that Creep1 spawned.
    /// </summary>
    public Monster Cr1;
    public Monster Cr2;
    public Monster Cr3;

    protected override void StartScenario()
    {
        // Spawn human hero on specific node
        hero = SpawnHero(Player.Human, HeroSpawn);

        // Start mission scenario
		StartCoroutine(MainScenario());
        // TrapedUnits must start before Creep1. A coroutine runs up to its first yield when it is
        // started, so the neutral archers already exist when Creep1 looks one up with
        // FindAnyMonster.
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
            new DialogConfig(hero, "nature_mis_1_in_1_atara", 4.5f, null, "start"),
            new DialogConfig(hero, "nature_mis_1_in_2_atara", 3f, null, "start")));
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
            new DialogConfig(hero, "nature_mis_1_ou_1_atara", 3.5f, null, "end"),
            new DialogConfig(hero, "nature_mis_1_ou_2_atara", 3f, null, "end")));

        yield return new WaitForSeconds(1.5f);

        Win();
    }

    IEnumerator TrapedUnits()
    {
        // The cage starts out Neutral. It goes to ComputerAlly only after the archers' dialog, and
        // the archers are freed only after the cage is destroyed.
        CageSlot.slot.buildingSpawn.building.attackable.SetPlayer(The.Players.GetPlayer(Player.Neutral));

        Monster ex1 = Spawn(MonsterKind.ElfArcher, Player.Neutral, SpawnPoint);
        Monster ex2 = Spawn(MonsterKind.ElfArcher, Player.Neutral, SpawnPoint1);
        Monster ex3 = Spawn(MonsterKind.ElfArcher, Player.Neutral, SpawnPoint2);

        // Blocks until the hero is within 10 of SpawnPoint, the first archer's node.
        yield return StartCoroutine(WaitForHeroAppearsAt(SpawnPoint, 10));

        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(ex1, "nature_mis_1_ig_1_archer", 2.5f, null, "trap"),
            new DialogConfig(ex2, "nature_mis_1_ig_2_archer", 3f, null, "trap")));

        CageSlot.slot.buildingSpawn.building.attackable.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
        yield return StartCoroutine(WaitForBuildingDestructedAtSlot(CageSlot));

        // The freed archers switch to HumanAlly and head right. The last two lines then play while
        // they are already moving.
        ex1.SetPlayer(The.Players.GetPlayer(Player.HumanAlly));
        ex2.SetPlayer(The.Players.GetPlayer(Player.HumanAlly));
        ex3.SetPlayer(The.Players.GetPlayer(Player.HumanAlly));

        ex1.StartMove(GraphDirection.Right);
        ex2.StartMove(GraphDirection.Right);
        ex3.StartMove(GraphDirection.Right);

        yield return ShowDialog(new DialogConfig(hero, "nature_mis_1_ig_3_atara", 3f));
        yield return ShowDialog(new DialogConfig(ex3, "nature_mis_1_ig_4_archer", 3f));
    }

    IEnumerator Creep1()
    { 

        Cr1 = Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint3);
        // The AI is switched off right after each spawn, so the guards only turn toward the archer
        // until a trigger below re-enables them.
        Cr1.ai.Disable();
        Cr2 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint4);
        Cr2.ai.Disable();
        Cr3 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint5);
        Cr3.ai.Disable();

        Monster Archer = The.gameLogic.FindAnyMonster(Player.Neutral, MonsterKind.ElfArcher);

        Cr1.StartLookAtTarget(Archer.attackable);
        Cr2.StartLookAtTarget(Archer.attackable);
        Cr3.StartLookAtTarget(Archer.attackable);

        // Two triggers race: Cr1's health dropping below the 0.99f threshold here, or Distance
        // seeing the hero within 3 of a Hammer. Whichever fires first enables the AI, and the
        // other simply repeats the Enable calls later.
        StartCoroutine(Distance());

        yield return StartCoroutine(WaitForUnitHpLessPercent(Cr1.attackable, 0.99f));

        Cr1.ai.Enable();
        Cr2.ai.Enable();
        Cr3.ai.Enable();
        
    }
    IEnumerator Distance()
    {
        yield return StartCoroutine(WaitForHeroAppearsWith(MonsterKind.Hammer, 3));

        Cr1.ai.Enable();
        Cr2.ai.Enable();
        Cr3.ai.Enable();
    }
}
