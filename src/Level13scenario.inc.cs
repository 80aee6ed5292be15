/*
 * Runs a short mission that sets its enemy camp, tells the story, and waits for the win or loss.
 * StartScenario spawns the hero and then starts the intro, the creep setup, the lose watcher and
 * the win watcher, all running side by side. The intro plays two hero lines in cinematic mode and
 * then sets the goal. The creep setup places a group of computer-owned Ents. The win watcher and
 * the lose watcher each wait on their default condition before ending the level.
 */
using System;
using UnityEngine;
using Random = System.Random;
using System.Collections.Generic;

// NOTE: Do not add namespaces.
// NOTE: Do not change name of the scenario classes.


class Level13scenario : NativeScenario
{
    public Node HeroSpawn;
	public Node CreepP1;
    public Node CreepP2;
    public Node CreepP3;
    public Node CreepP4;
    public Node CreepP5;

    public Node MeetingPoint;
    public Node MeetingPoint1;
    public Node MeetingPoint2;
    
    public Node MonsterSpawn;
    public Node MonsterSpawn1;
    public Node MonsterSpawn2;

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

        // The 1.5 s pause lets the scene settle before the first line. Yielding on ShowDialogsList
        // keeps the goal hidden until both lines have finished.
        yield return new WaitForSeconds(1.5f);

        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "hum_mis_13_in_01_vince", 3.0f, null, "start"),
            new DialogConfig(hero, "hum_mis_13_in_02_vince", 2.0f, null, "start")
        ));

        yield return new WaitForSeconds(0.5f);

        The.ui.SetCinematicMode(false);

        The.ui.SetGoal("tut_step_07R_goa_02");

    }

    System.Collections.IEnumerator LoseCondition()
    {
        // Unlike the win path, the loss leaves cinematic mode unchanged and only waits 3 s before
        // calling Lose.
        yield return StartCoroutine(DefaultLoseCondition());

        yield return new WaitForSeconds(3);
        Lose();
    }

    System.Collections.IEnumerator WinCondition()
    {
        yield return DefaultWinCondition();

        PreWin();

        The.ui.SetCinematicMode(true);

        // Monsters are moved right before the outro line, and a further 1.5 s pause separates that
        // line from Win.
        MoveAllMonstersToRight();
        yield return new WaitForSeconds(1.5f);

        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "hum_mis_13_ou_01_vince", 3.5f, null, "end")
        ));

        yield return new WaitForSeconds(1.5f);

        Win();
        
    }

    /// <summary>
    /// Five computer Ents are placed, one large and four small. The small ones at CreepP3 and
    /// CreepP5 face the large Ent at CreepP4. StartCoroutine runs the body up to the yield break
    /// immediately, so all five units exist before StartScenario returns.
    /// </summary>
    System.Collections.IEnumerator Creep1()
    {
		this.Spawn(MonsterKind.EntSmall, Player.Computer, CreepP1);
        this.Spawn(MonsterKind.EntSmall, Player.Computer, CreepP2);
        Monster CR = this.Spawn(MonsterKind.Ent, Player.Computer, CreepP4);
        Monster CR1 = this.Spawn(MonsterKind.EntSmall, Player.Computer, CreepP3);
        Monster CR2 = this.Spawn(MonsterKind.EntSmall, Player.Computer, CreepP5);
        
        CR1.StartLookAtTarget(CR.attackable);
        CR2.StartLookAtTarget(CR.attackable);

        yield break;
    }


}
