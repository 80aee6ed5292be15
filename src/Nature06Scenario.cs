/*
 * Runs a level in which a Neutral Ent boss is trapped by a cage building and must survive.
 * TrapedUnits spawns the Ape, plays a dialog when the hero reaches MeetingPoint2, then hands the
 * cage to ComputerAlly. The Ape switches to HumanAlly when the cage falls or when the saw boss
 * from Creep reaches MeetingPoint2. Two copter patrols start after the intro. The level is lost if
 * the hero or the Ape dies, and won only if the Ape is alive at the default win.
 */
using System.Collections;
using UnityEngine;

class Nature06Scenario : NativeScenario
{
    public Node HeroSpawn;
    public Node SpawnPoint;
    public Node SpawnPoint1;
    public Node SpawnPoint2;
    
    public Node MeetingPoint;
    public Node MeetingPoint1;
    public Node MeetingPoint2;
    public BuildingSpawn Cage1;

    public AudioClip helloSound;

    Monster Cr1;
    Monster Cr2;
    Monster Sp;
    Monster Ape;

    protected override void StartScenario()
    {
        hero = SpawnHero(Player.Human, HeroSpawn);

        StartCoroutine(MainScenario());
        StartCoroutine(Creep());
        // TrapedUnits must start before LoseCondition2, because it assigns Ape before its first
        // yield and LoseCondition2 passes Ape to WaitForDeath at once.
        StartCoroutine(TrapedUnits());
        StartCoroutine(LoseCondition());
        StartCoroutine(LoseCondition2());
        StartCoroutine(WinCondition());
    }

    IEnumerator MainScenario()
    {
        The.ui.SetCinematicMode(true);
        yield return new WaitForSeconds(1.5f);
        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "nature_mis_6_in_1_atara", 4.5f, null, "start"),
            new DialogConfig(hero, "nature_mis_6_in_2_atara", 4f, null, "start")
            ));
        yield return new WaitForSeconds(0.5f);
        The.ui.SetCinematicMode(false);
        The.ui.SetGoal("tut_step_07R_goa_02");
        // Copters start on opposite legs of the same route, 3 s apart.
        Patrol1();
        yield return new WaitForSeconds(3f);
        Patrol2();
    }

    IEnumerator LoseCondition()
    {
        yield return StartCoroutine(DefaultLoseCondition());
        The.ui.SetCinematicMode(true);
        yield return new WaitForSeconds(3f);
        Lose();
    }

    IEnumerator LoseCondition2()
    {
        // Ape's death is a second lose path. It sets a lose goal and calls SetInvul on the hero
        // before the closing dialog and Lose.
        yield return StartCoroutine(WaitForDeath(Ape));
        The.ui.SetGoal("los_goa_01");
        hero.attackable.SetInvul();
        yield return new WaitForSeconds(2f);
        The.ui.SetCinematicMode(true);
        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "nature_mis_6_ou_1_atara", 2.5f, null, "end2"),
            new DialogConfig(hero, "nature_mis_6_ou_2_atara", 4f, null, "end2")
            ));
        yield return new WaitForSeconds(1.5f);
        Lose();
    }

    IEnumerator WinCondition()
    {
        yield return DefaultWinCondition();

        PreWin();
        The.ui.SetCinematicMode(true);
        // When the Ape is dead, this coroutine ends after PreWin with cinematic mode on and never
        // calls Win; LoseCondition2 ends the level instead.
        if (Ape.IsAlive())
        {
            GameLogic.CollectAllResources();
            MoveAllMonstersToRight();
            yield return new WaitForSeconds(1.5f);
            Ape.StartLookAtTarget(hero.attackable);
            yield return new WaitForSeconds(1.5f);
            yield return StartCoroutine(ShowDialogsList(0.5f,
               new DialogConfig(Ape, "nature_mis_6_ou_3_ape", 3.5f, null, "end"),
               new DialogConfig(Ape, "nature_mis_6_ou_4_ape", 3f, null, "end"),
               new DialogConfig(hero, "nature_mis_6_ou_5_atara", 3f, null, "end")
               ));
            yield return new WaitForSeconds(2f);
            Win();
        }
    }

    IEnumerator TrapedUnits()
    {
        Ape = Spawn(MonsterKind.EntBoss, Player.Neutral, SpawnPoint);

        yield return StartCoroutine(WaitForHeroAppearsAt(MeetingPoint2, 10));
        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(Ape, "nature_mis_6_ig_1_ape", 2.5f, null, "mid"),
            new DialogConfig(hero, "nature_mis_6_ig_2_atara", 2.5f, null, "mid"),
            new DialogConfig(Ape, "nature_mis_6_ig_3_ape", 3f, null, "mid")
            ));

        // The cage is moved to ComputerAlly only after the dialog. The wait below ends when the
        // building at this slot is destroyed.
        Cage1.slot.buildingSpawn.building.attackable.SetPlayer(The.Players.GetPlayer(Player.ComputerAlly));
               
        yield return StartCoroutine(WaitForBuildingDestructedAtSlot(Cage1));
        // Skipped if Creep already made the Ape HumanAlly.
        if (Ape.attackable.player != The.Players.GetPlayer(Player.HumanAlly))
        {
            Ape.SetPlayer(The.Players.GetPlayer(Player.HumanAlly));
        }
        Ape.StartMove(GraphDirection.Right);
        // Sp is set by Creep before its first yield, so it is non-null here.
        if (Sp.IsAlive())
        {
            Sp.StartMove(GraphDirection.Left);
        }
        yield return new WaitForSeconds(1);
        ShowDialog(new DialogConfig(Ape, "nature_mis_6_ig_4_ape", 3.5f), false);
        The.ui.SetGoal("nature_mis_6_ig_1_goa");
    }

    void Patrol1()
    {
        // Uses the Spawn overload without a node. Patrol then runs the copter between the two
        // meeting points.
        Cr1 = Spawn(MonsterKind.SteamoCopter, Player.ComputerAlly);
        Patrol(Cr1, MeetingPoint, MeetingPoint1);
    }

    void Patrol2()
    {
        Cr2 = Spawn(MonsterKind.SteamoCopter, Player.ComputerAlly);
        Patrol(Cr2, MeetingPoint1, MeetingPoint);
    }

    IEnumerator Creep()
    {
        Sp = Spawn(MonsterKind.SawMachineBoss, Player.ComputerAlly, SpawnPoint1);

        // Second way the Ape turns HumanAlly: the saw boss reaching MeetingPoint2 (argument 9),
        // provided the Ape is still alive.
        yield return StartCoroutine(WaitForUnitAppearsAt(Sp, MeetingPoint2, 9));
        if (Ape.IsAlive())
        {
            if (Ape.attackable.player != The.Players.GetPlayer(Player.HumanAlly))
            {
                Ape.SetPlayer(The.Players.GetPlayer(Player.HumanAlly));
            }
        }

    }

}
