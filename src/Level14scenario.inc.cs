/*
 * Runs a mission where the hero faces a computer-owned eagle flock. StartScenario spawns the hero,
 * then starts the intro, the eagle placement, the lose watcher and the win watcher, which run side
 * by side. The intro plays two hero lines in cinematic mode, then hands back control and sets the
 * same goal key used by the previous mission. The win watcher waits for the default win condition,
 * moves monsters right and plays two outro lines before calling Win. The lose watcher calls Lose 3
 * s after the default lose condition.
 */
using System;
using UnityEngine;
using Random = System.Random;
using System.Collections.Generic;

// NOTE: Do not add namespaces.
// NOTE: Do not change name of the scenario classes.


class Level14scenario : NativeScenario
{
    public Node HeroSpawn;

    public Node MeetingPoint;
    public Node MeetingPoint1;
    public Node MeetingPoint2;
    
    public Node MonsterSpawn;
    public Node MonsterSpawn1;
    public Node MonsterSpawn2;

    public Node EagleBig1;
    public Node EagleSmall1;
    public Node EagleSmall2;
    public Node EagleSmall3;

    public Node EagleBig2;
    public Node EagleSmall4;
    public Node EagleSmall5;

    public Node EagleSmall6;
    public Node EagleSmall7;
    public Node EagleSmall8;

    public AudioClip helloSound;

	protected override void StartScenario ()
    {

        hero = SpawnHero(Player.Human, HeroSpawn);
        StartCoroutine(MainScenario());
        StartCoroutine(Creep1());
        StartCoroutine(LoseCondition());
        StartCoroutine(WinCondition());
	}

    System.Collections.IEnumerator MainScenario()
    {
        The.ui.SetCinematicMode(true);

        yield return new WaitForSeconds(1.5f);

        // The two intro lines are 0.5 s apart. The goal appears only after they finish and a
        // further 0.5 s passes.
        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "hum_mis_14_in_01_vince", 3.0f, null, "start"),
            new DialogConfig(hero, "hum_mis_14_in_02_vince", 3.0f, null, "start")
        ));

        yield return new WaitForSeconds(0.5f);

        The.ui.SetCinematicMode(false);

        The.ui.SetGoal("tut_step_07R_goa_02");

    }

    System.Collections.IEnumerator LoseCondition()
    {
        yield return StartCoroutine(DefaultLoseCondition());

        yield return new WaitForSeconds(3);
        Lose();
    }

    System.Collections.IEnumerator WinCondition()
    {
        yield return DefaultWinCondition();

        PreWin();

        The.ui.SetCinematicMode(true);

        MoveAllMonstersToRight();
        yield return new WaitForSeconds(1.5f);

        // Both outro lines must finish, followed by a 1.5 s pause, before Win is called.
        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "hum_mis_14_ou_01_vince", 2.5f, null, "end"),
            new DialogConfig(hero, "hum_mis_14_ou_02_vince", 3.5f, null, "end")
        ));

        yield return new WaitForSeconds(1.5f);

        Win();
        
    }

    /// <summary>
    /// Ten eagles are placed in three groups. The first group is one large Eagle with three small
    /// ones, the second is one large with two small, and the third is three small with no large
    /// one. The body runs straight through to the yield break when StartCoroutine is called, so
    /// every eagle is placed before StartScenario returns.
    /// </summary>
    System.Collections.IEnumerator Creep1()
    {
		this.Spawn(MonsterKind.Eagle, Player.Computer, EagleBig1);
        this.Spawn(MonsterKind.EagleSmall, Player.Computer, EagleSmall1);
        this.Spawn(MonsterKind.EagleSmall, Player.Computer, EagleSmall2);
        this.Spawn(MonsterKind.EagleSmall, Player.Computer, EagleSmall3);


        this.Spawn(MonsterKind.Eagle, Player.Computer, EagleBig2);
        this.Spawn(MonsterKind.EagleSmall, Player.Computer, EagleSmall4);
        this.Spawn(MonsterKind.EagleSmall, Player.Computer, EagleSmall5);

        this.Spawn(MonsterKind.EagleSmall, Player.Computer, EagleSmall6);
        this.Spawn(MonsterKind.EagleSmall, Player.Computer, EagleSmall7);
        this.Spawn(MonsterKind.EagleSmall, Player.Computer, EagleSmall8);

        yield break;
    }


}
