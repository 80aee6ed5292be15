/*
 * Runs a level guarded by eight stationary RevoGirls and four Hammers, all on ComputerAlly.
 * StartScenario spawns the hero and starts the intro, both creep setups and the lose and win
 * watchers in parallel. Both creep coroutines finish inside StartScenario because they reach yield
 * break without waiting. The win sequence gathers resources, sends monsters right, plays two
 * closing lines and calls Win; the lose sequence waits 3 s in cinematic mode before Lose.
 */
using System.Collections;
using UnityEngine;

class Nature07Scenario : NativeScenario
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
    public Node MeetingPoint;
    public Node MeetingPoint1;
    public Node MeetingPoint2;

    public AudioClip helloSound;

    protected override void StartScenario()
    {
        hero = SpawnHero(Player.Human, HeroSpawn);

        StartCoroutine(MainScenario());
        StartCoroutine(Creep1());
        StartCoroutine(Creep2());
        StartCoroutine(LoseCondition());
        StartCoroutine(WinCondition());
    }

    IEnumerator MainScenario()
    {
        The.ui.SetCinematicMode(true);
        yield return new WaitForSeconds(1.5f);
        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "nature_mis_7_in_1_atara", 3f, null, "start"),
            new DialogConfig(hero, "nature_mis_7_in_2_atara", 3.5f, null, "start")
            ));
        yield return new WaitForSeconds(0.5f);
        The.ui.SetCinematicMode(false);

        The.ui.SetGoal("tut_step_07R_goa_02");
       
    }

    IEnumerator LoseCondition()
    {
        yield return StartCoroutine(DefaultLoseCondition());
        The.ui.SetCinematicMode(true);
        yield return new WaitForSeconds(3f);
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
            new DialogConfig(hero, "nature_mis_7_ou_1_atara", 5.5f, null, "end"),
            new DialogConfig(hero, "nature_mis_7_ou_2_atara", 4f, null, "end")
        ));
        yield return new WaitForSeconds(2f);
        Win();
    }

    IEnumerator Creep1()
    {
        // The RevoGirls are locals, not fields, so nothing else in the class can reach them after
        // setup.
        Monster Cr1 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint);
        // Each gets the simple AI with AllowMove false and is then enabled, so it acts in place
        // without leaving its spawn point. StartLookAtTarget keeps it facing the hero.
        Cr1.SetSimpleAi();
        Cr1.ai.AllowMove = false;
        Cr1.ai.Enable();
        Cr1.StartLookAtTarget(hero.attackable);
        Monster Cr2 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint1);
        Cr2.SetSimpleAi();
        Cr2.ai.AllowMove = false;
        Cr2.ai.Enable();
        Cr2.StartLookAtTarget(hero.attackable);
        Monster Cr3 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint2);
        Cr3.SetSimpleAi();
        Cr3.ai.AllowMove = false;
        Cr3.ai.Enable();
        Cr3.StartLookAtTarget(hero.attackable);
        Monster Cr4 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint3);
        Cr4.SetSimpleAi();
        Cr4.ai.AllowMove = false;
        Cr4.ai.Enable();
        Cr4.StartLookAtTarget(hero.attackable);
        Monster Cr5 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint4);
        Cr5.SetSimpleAi();
        Cr5.ai.AllowMove = false;
        Cr5.ai.Enable();
        Cr5.StartLookAtTarget(hero.attackable);
        Monster Cr6 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint5);
        Cr6.SetSimpleAi();
        Cr6.ai.AllowMove = false;
        Cr6.ai.Enable();
        Cr6.StartLookAtTarget(hero.attackable);
        Monster Cr7 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint6);
        Cr7.SetSimpleAi();
        Cr7.ai.AllowMove = false;
        Cr7.ai.Enable();
        Cr7.StartLookAtTarget(hero.attackable);
        Monster Cr8 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint7);
        Cr8.SetSimpleAi();
        Cr8.ai.AllowMove = false;
        Cr8.ai.Enable();
        Cr8.StartLookAtTarget(hero.attackable);
        // Nothing is awaited; the method is a coroutine only so it can be started like the others.
        yield break;
    }

    IEnumerator Creep2()
    {
        // Two Hammers share SpawnPoint8 and two share SpawnPoint9. Their AI is left in whatever
        // state Spawn gives it.
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint8);
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint8);
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint9);
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint9);
        yield break;
    }
}
