/*
 * Runs a mission that spawns the human hero, plays an opening dialog, sends in a small scorpion
 * wave and then waits on the base scenario's lose and win checks. StartScenario launches
 * MainScenario, LoseCondition and WinCondition as separate coroutines that run side by side and
 * share the hero field. On a win the code takes control of the hero and walks it right to
 * MeetingPoint, where it has a closing exchange with a neutral Atara.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class Level24scenario : NativeScenario
{
    public Node HeroSpawn;
    public Node MonsterSpawn;
    public Node MonsterSpawn1;
    public Node MonsterSpawn2;
    public Node MonsterSpawn3;
    public Node MonsterSpawn4;
    public Node MonsterSpawn5;
    public Node MonsterSpawn6;
    public Node MonsterSpawn7;
    public Node MonsterSpawn8;
    public Node MonsterSpawn9;
    public Node MeetingPoint;
    public Node MeetingPoint1;
    public Node MeetingPoint2;
    public AudioClip helloSound;

    /// <summary>
    /// The hero has to be assigned before the coroutines start, because the dialogs in MainScenario
    /// and WinCondition are attached to it.
    /// </summary>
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
            new DialogConfig(hero, "hum_mis_24_in_01_vince", 3.5f, null, "start"),
            new DialogConfig(hero, "hum_mis_24_in_02_vince", 6.5f, null, "start")));

        // Creep1 is started without waiting on it, so the cinematic still ends one second later.
        StartCoroutine(Creep1());

        yield return new WaitForSeconds(1f);

        The.ui.SetCinematicMode(false);

        The.ui.SetGoal("tut_step_07R_goa_02");
    }
    IEnumerator LoseCondition()
    {
        yield return StartCoroutine(DefaultLoseCondition());
        yield return new WaitForSeconds(3);

        Lose();
    }
    IEnumerator WinCondition()
    {
        yield return DefaultWinCondition();

        PreWin();
        MoveAllMonstersToRight();

        The.ui.SetCinematicMode(true);
        
        // Atara is spawned as Neutral at MeetingPoint2 so it can speak in the closing dialog.
        Monster Atara1 = Spawn(MonsterKind.Atara, Player.Neutral,  MeetingPoint2, false, null, false);

        GameLogic.CollectAllResources();

        yield return new WaitForSeconds(1.5f);

        // Steps the local hero right once per frame until it is within 5 world units of
        // MeetingPoint. The null check ends the loop if the hero is gone, so the closing dialog
        // still plays.
        while (The.Players.Local.Hero != null && (The.Players.Local.Hero.transform.position - MeetingPoint.transform.position).magnitude > 5)
        {
            The.Players.Local.MoveHero(GraphDirection.Right);
            yield return null;
        }

        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(Atara1, "hum_mis_24_ou_01_atara", 2.5f, null, "start"),
            new DialogConfig(hero, "hum_mis_24_ou_02_vince", 2.5f, null, "start")));

        yield return new WaitForSeconds(1f);

        Win();
    }

    IEnumerator Creep1()
    { 

        // Creep1 has no wait before its yield break, so all three computer scorpions appear in the
        // frame it is started.
        Spawn(MonsterKind.ScorpionSmall, Player.Computer, MonsterSpawn7);
        Spawn(MonsterKind.ScorpionSmall, Player.Computer, MonsterSpawn8);
        Spawn(MonsterKind.ScorpionSmall, Player.Computer, MonsterSpawn9);

        yield break;
    }
}
