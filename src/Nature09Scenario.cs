/*
 * Plays two intro lines from the hero under cinematic mode, then gives control back and sets the
 * goal, while a fixed group of computer-allied units is placed at six spawn nodes. StartScenario
 * runs the intro, the spawning, and the lose and win checks as parallel coroutines. On a win it
 * collects resources, moves all monsters right, plays two closing lines and calls Win.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class Nature09Scenario : NativeScenario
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
    public AudioClip helloSound;

    protected override void StartScenario()
    {
        hero = SpawnHero(Player.Human, HeroSpawn);
        StartCoroutine(MainScenario());
        StartCoroutine(Creep1());
        StartCoroutine(LoseCondition());
        StartCoroutine(WinCondition());
    }

    IEnumerator MainScenario()
    {
        The.ui.SetCinematicMode(true);

        yield return new WaitForSeconds(1.5f);

        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "nature_mis_9_in_1_atara", 3.5f, null, "start"),
            new DialogConfig(hero, "nature_mis_9_in_2_atara", 4.5f, null, "start")));

        yield return new WaitForSeconds(0.5f);

        The.ui.SetCinematicMode(false);

        The.ui.SetGoal("tut_step_07R_goa_02");
    }

    IEnumerator LoseCondition()
    {
        // After a loss there is a 3 s pause in cinematic mode before Lose is called.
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

        // The closing lines play only after the 1.5 s pause that follows MoveAllMonstersToRight.
        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "nature_mis_9_ou_1_atara", 4f, null, "end"),
            new DialogConfig(hero, "nature_mis_9_ou_2_atara", 2.5f, null, "end")));

        yield return new WaitForSeconds(2f);

        Win();
    }

    /// <summary>
    /// No yield comes before the spawns, so all ten units appear while StartScenario is still
    /// running, before the first frame passes.
    /// </summary>
    IEnumerator Creep1()
    {
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint, true);
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint, true);

        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint1, true);
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint1, true);

        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint2, true);
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint2, true);

        // SpawnPoint3 receives two units: this RevoGirl and the SawMachine below.
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint3, true);
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint4, true);
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint5, true);
        Spawn(MonsterKind.SawMachine, Player.ComputerAlly, SpawnPoint3, true);
        yield break;
    }
}
