/*
 * Runs a mission with a caged Mastadont, three caged small Mastadonts and two groups of
 * computer-ally units. MainScenario plays the intro and then starts TrapedUnits, TrapedUnits2,
 * Creep1 and Creep2. TrapedUnits frees the big Mastadont after the hero arrives and the
 * MeetingPoint building is handed to ComputerAlly and CageSlot1 is destroyed. TrapedUnits2 frees
 * the small ones when CageSlot2 is destroyed. The field ex holds the big Mastadont and ties these
 * coroutines together. The small Mastadonts and the first creep group aim at it, so it must be
 * spawned before they start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class Nature02Scenario : NativeScenario
{
    public Node HeroSpawn;
    public Node SpawnPoint;
    public Node SpawnPoint1;
    public Node SpawnPoint2;
    public Node SpawnPoint3;
    public Node SpawnPoint4;
    public Node SpawnPoint5;
    public Node SpawnPoint6;
    public Node SpawnPoint7;
    public Node SpawnPoint8;
    public Node SpawnPoint9;
    public Node SpawnPoint10;
    public Node SpawnPoint11;
    public Node SpawnPoint12;
    public Node SpawnPoint13;
    public Node MeetingPoint;
    public Node MeetingPoint1;
    public Node MeetingPoint2;
    public BuildingSpawn CageSlot1;
    public BuildingSpawn CageSlot2;
    public AudioClip helloSound;

    /// <summary>
    /// Assigned by TrapedUnits and read by TrapedUnits2 and Creep1. It stays null until TrapedUnits
    /// has run to its first yield.
    /// </summary>
    private Monster ex;

    protected override void StartScenario()
    {
        // Spawn human hero on specific node
        hero = SpawnHero(Player.Human, HeroSpawn);

        // Start mission scenario
		StartCoroutine(MainScenario());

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
            new DialogConfig(hero, "nature_mis_2_in_1_atara", 4.5f, null, "start")));
        yield return new WaitForSeconds(0.5f);

        The.ui.SetCinematicMode(false);

        The.ui.SetGoal("tut_step_07R_goa_02");

        // TrapedUnits has to start first because it assigns ex before yielding, and TrapedUnits2
        // reads ex.attackable at once.
        StartCoroutine(TrapedUnits());
        StartCoroutine(TrapedUnits2());

        yield return new WaitForSeconds(0.5f);

        // Started after a further 0.5 s, by which time ex has long been set.
        StartCoroutine(Creep1());
        StartCoroutine(Creep2());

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
            new DialogConfig(hero, "nature_mis_2_ou_1_atara", 3f, null, "end"),
            new DialogConfig(hero, "nature_mis_2_ou_2_atara", 4.5f, null, "end")));

        yield return new WaitForSeconds(0.5f);

        Win();
    }

    IEnumerator TrapedUnits()
    {
        // Both slot buildings start out Neutral. MeetingPoint's goes to ComputerAlly after the two
        // hero lines, but SpawnPoint10's only at the very end of this coroutine.
        MeetingPoint.slot.buildingSpawn.building.attackable.SetPlayer(The.Players.GetPlayer(Player.Neutral));
        SpawnPoint10.slot.buildingSpawn.building.attackable.SetPlayer(The.Players.GetPlayer(Player.Neutral));

        ex = Spawn(MonsterKind.Mastadont, Player.Neutral, SpawnPoint);
        ex.StartLookAtTarget(hero.attackable);

        // Blocks until the hero is within 9 of MeetingPoint.
        yield return StartCoroutine(WaitForHeroAppearsAt(MeetingPoint, 9));

        yield return ShowDialog(new DialogConfig(hero, "nature_mis_2_ig_1_atara", 3f));
        yield return ShowDialog(new DialogConfig(hero, "nature_mis_2_ig_2_atara", 2.5f));

        MeetingPoint.slot.buildingSpawn.building.attackable.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
        // The Mastadont is released when CageSlot1 is destroyed, which is not the MeetingPoint
        // building handed over just above.
        yield return StartCoroutine(WaitForBuildingDestructedAtSlot(CageSlot1));

        ex.SetPlayer(The.Players.GetPlayer(Player.HumanAlly));

        ex.StartMove(GraphDirection.Right);
        yield return ShowDialog(new DialogConfig(hero, "nature_mis_2_ig_3_atara", 3f));

        // SpawnPoint10's building is handed over only after the Mastadont has been freed and its
        // line has played.
        SpawnPoint10.slot.buildingSpawn.building.attackable.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
        
    }
    IEnumerator TrapedUnits2()
    {
        Monster ex1 = Spawn(MonsterKind.MastadontSmall, Player.Neutral, SpawnPoint1);
        Monster ex2 = Spawn(MonsterKind.MastadontSmall, Player.Neutral, SpawnPoint2);
        Monster ex3 = Spawn(MonsterKind.MastadontSmall, Player.Neutral, SpawnPoint3);


        // While caged, the small Mastadonts face the big one rather than the hero.
        ex1.StartLookAtTarget(ex.attackable);
        ex2.StartLookAtTarget(ex.attackable);
        ex3.StartLookAtTarget(ex.attackable);

        yield return StartCoroutine(WaitForBuildingDestructedAtSlot(CageSlot2));
        
        ex1.SetPlayer(The.Players.GetPlayer(Player.HumanAlly));
        ex2.SetPlayer(The.Players.GetPlayer(Player.HumanAlly));
        ex3.SetPlayer(The.Players.GetPlayer(Player.HumanAlly));

        // IsAlive is checked only once, at release. If the big Mastadont has died by then, the
        // three follow the hero instead. The follow distances 1.5, 2.5 and 3.5 give each one its
        // own gap behind the leader.
        if (ex.IsAlive())
        {
            ex1.Follow(ex.graphTraveler, 1.5f);
            ex2.Follow(ex.graphTraveler, 2.5f);
            ex3.Follow(ex.graphTraveler, 3.5f);
        }
        else
        {
            ex1.Follow(hero.graphTraveler, 1.5f);
            ex2.Follow(hero.graphTraveler, 2.5f);
            ex3.Follow(hero.graphTraveler, 3.5f);
        }
    }

    IEnumerator Creep1()
    { 
        Monster Cr1 = Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint4);
        Monster Cr2 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint5);
        Monster Cr3 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint6);

        Cr1.StartLookAtTarget(ex.attackable);
        Cr2.StartLookAtTarget(ex.attackable);
        Cr3.StartLookAtTarget(ex.attackable);

        // Once Cr1's health falls below the 0.99f threshold, Cr2 and Cr3 move left. Cr1 gets no
        // new order and keeps only its look target.
        yield return StartCoroutine(WaitForUnitHpLessPercent(Cr1.attackable, 0.99f));

        Cr2.StartMove(GraphDirection.Left);
        Cr3.StartMove(GraphDirection.Left);
    }
    IEnumerator Creep2()
    {
        Monster Cr4 = Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint7);
        Monster Cr5 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint8);
        Monster Cr6 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint9);
        // Cr7 stands on SpawnPoint10, the same node whose slot building TrapedUnits changes from
        // Neutral to ComputerAlly.
        Monster Cr7 = Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint10);
        Monster Cr8 = Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint11);
        Monster Cr9 = Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint12);
        Spawn(MonsterKind.SawMachine, Player.ComputerAlly, SpawnPoint13);

        Cr4.StartLookAtTarget(Cr7.attackable);
        Cr5.StartLookAtTarget(Cr7.attackable);
        Cr6.StartLookAtTarget(Cr7.attackable);
        Cr8.StartLookAtTarget(Cr7.attackable);
        Cr9.StartLookAtTarget(Cr7.attackable);

        // When Cr4's health falls below the threshold, Cr5 to Cr9 move left. Cr4 and the
        // SawMachine get no order.
        yield return StartCoroutine(WaitForUnitHpLessPercent(Cr4.attackable, 0.99f));

        Cr5.StartMove(GraphDirection.Left);
        Cr6.StartMove(GraphDirection.Left);
        Cr7.StartMove(GraphDirection.Left);
        Cr8.StartMove(GraphDirection.Left);
        Cr9.StartMove(GraphDirection.Left);
    }
}
