/*
 * Runs the intro and outro lines and the lose and win checks. It also sets up computer-allied
 * enemies: two SteamoCopters patrolling between MeetingPoint and MeetingPoint1, and a squad led by
 * a Hammer. The first copter is spawned at the end of StartScenario, after the coroutines have
 * started. The second joins the same route five seconds later, so the two run the loop out of
 * step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class Nature10Scenario : NativeScenario
{
    public Node HeroSpawn;
    public Node SpawnPoint;
    public Node SpawnPoint1;
    public Node SpawnPoint2;
    public Node MeetingPoint;
    public Node MeetingPoint1;
    public Node MeetingPoint2;
    public AudioClip helloSound;

    private Monster patrolingCopter1;
    private Monster patrolingCopter2;

    protected override void StartScenario()
    {
        hero = SpawnHero(Player.Human, HeroSpawn);
        StartCoroutine(MainScenario());
        StartCoroutine(Creep2Start());
        StartCoroutine(Creep3());
        StartCoroutine(LoseCondition());
        StartCoroutine(WinCondition());
        // Spawned with no node given; Patrol then sends it back and forth between the two meeting
        // points.
        patrolingCopter1=Spawn(MonsterKind.SteamoCopter, Player.ComputerAlly, null, true);

        Patrol(patrolingCopter1, MeetingPoint, MeetingPoint1);
    }

    IEnumerator MainScenario()
    {
        The.ui.SetCinematicMode(true);

        yield return new WaitForSeconds(1.5f);

        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "nature_mis_10_in_1_atara", 3.5f, null, "start"),
            new DialogConfig(hero, "nature_mis_10_in_2_atara", 4.5f, null, "start")));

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
            new DialogConfig(hero, "nature_mis_10_ou_1_atara", 4f, null, "end")));

        yield return new WaitForSeconds(2f);

        Win();
    }

    IEnumerator Creep2Start()
    {
        yield return new WaitForSeconds(5f);
        patrolingCopter2 = Spawn(MonsterKind.SteamoCopter, Player.ComputerAlly, null, true);

        Patrol(patrolingCopter2, MeetingPoint, MeetingPoint1);
    }

    IEnumerator Creep3()
    {
        // Only the leader and the SawMachine are spawned with the true flag; the four followers
        // start at SpawnPoint1 and are then tied to the leader's graphTraveler.
        Monster SL=Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint,true);

        Monster SM1 = Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint1);
        Monster SM2 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint1);
        Monster SM3 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint1);
        Monster SM4 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint1);
        Monster SM5 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint1);
        Monster SM6 = Spawn(MonsterKind.SawMachine, Player.ComputerAlly, SpawnPoint2, true);
            // Follow offsets are 1, 2, 3, 4 and 2.5, so SM5 falls between SM2 and SM3 in the
            // column; SM6 is not tied to the leader.
            SM1.Follow(SL.graphTraveler, 1);
            SM2.Follow(SL.graphTraveler, 2);
            SM3.Follow(SL.graphTraveler,3);
            SM4.Follow(SL.graphTraveler, 4);
            SM5.Follow(SL.graphTraveler,2.5f);
        yield break;
    }
}
