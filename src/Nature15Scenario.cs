/*
 * Spawns the hero and three ComputerAlly groups: a SteamTankSmall held in Cr1 that walks a loop
 * between MeetingPoint and MeetingPoint1, a six-unit squad that follows Cr1, and seven units on
 * fixed nodes. The loop is a chain of four string-started coroutines, each starting the next.
 * Cr1's AI is switched on by whichever of two waits completes first: one on the hero relative to
 * Cr1, one on Cr1's health. Creep2 reads Cr1, so Creep1 must be started before it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class Nature15Scenario : NativeScenario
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
    public AudioClip helloSound;
    private Monster Cr1;

    protected override void StartScenario()
    {
        hero = SpawnHero(Player.Human, HeroSpawn);
        StartCoroutine(MainScenario());
        StartCoroutine(Creep1());
        StartCoroutine(Creep2());
        StartCoroutine(Creep3());
        StartCoroutine(LoseCondition());
        StartCoroutine(WinCondition());
    }
    
    private IEnumerator MainScenario()
    {
        The.ui.SetCinematicMode(true, false);
        yield return new WaitForSeconds(1.5f);
        yield return StartCoroutine(ShowDialogsList(0.5f, new DialogConfig[] {
            new DialogConfig(hero, "nature_mis_15_in_1_atara", 5.0f, null, "start")
        }));
        yield return new WaitForSeconds(0.5f);
        The.ui.SetCinematicMode(false, false);
        The.ui.SetGoal("tut_step_07R_goa_02");
    }

    private IEnumerator LoseCondition()
    {
        yield return StartCoroutine(DefaultLoseCondition());
        The.ui.SetCinematicMode(true, false);
        yield return new WaitForSeconds(3f);
        Lose();
    }
    
    private IEnumerator WinCondition()
    {
        yield return DefaultWinCondition();
        PreWin();
        The.ui.SetCinematicMode(true, false);
        GameLogic.CollectAllResources();
        MoveAllMonstersToRight();
        yield return new WaitForSeconds(1.5f);
        yield return StartCoroutine(ShowDialogsList(0.5f, new DialogConfig[] {
            new DialogConfig(hero, "nature_mis_15_ou_1_atara", 3f, null, "end"),
            new DialogConfig(hero, "nature_mis_15_ou_2_atara", 3f, null, "end")
        }));
        yield return new WaitForSeconds(2f);
        Win();
    }
    
    private IEnumerator Creep1()
    {
        Cr1 = Spawn(MonsterKind.SteamTankSmall, Player.ComputerAlly);            
        // The tank starts with its AI off and is moved only through the target nodes the patrol
        // chain sets. The AI is switched back on after WaitForHeroAppearsAt below, or in CR1HP.
        Cr1.ai.Disable();
        Cr1.SetTargetNode(MeetingPoint);       
        // Started by name so that the string StopCoroutine calls in the steps can match it;
        // Unity's StopCoroutine(string) only affects coroutines started with the string overload.
        StartCoroutine("PatroleStep1"); 
        StartCoroutine(CR1HP()); 
        yield return StartCoroutine(WaitForHeroAppearsAt(Cr1, 5f));
        Cr1.ai.Enable();
    }
     
    private IEnumerator CR1HP()
    {
        // Completes once Cr1 falls below 99% health, so a loss of just over 1% enables its AI even
        // if the hero's wait in Creep1 has not finished.
        yield return StartCoroutine(WaitForUnitHpLessPercent(Cr1.attackable, 0.99f));
        Cr1.ai.Enable();
    }

    private IEnumerator PatroleStep1()
    {
        // Each step checks IsAlive only on entry, and the chain ends at the first step that finds
        // Cr1 dead, because that step starts no successor. One lap: Step1 waits for arrival at
        // MeetingPoint and pauses 3 seconds; Step2 retargets to MeetingPoint1; Step3 waits and
        // pauses the same way; Step4 retargets to MeetingPoint and restarts Step1.
        if (Cr1.IsAlive())
        {
            yield return StartCoroutine(WaitForUnitAppearsAt(Cr1, MeetingPoint, 3f));
            yield return new WaitForSeconds(3f);
            StartCoroutine("PatroleStep2");
        }
        else
            StopCoroutine("PatroleStep1");
    }
    
    private IEnumerator PatroleStep2()
    {
        if (Cr1.IsAlive())
        {
            Cr1.SetTargetNode(MeetingPoint1);
            StartCoroutine("PatroleStep3");
            yield break;
        }
        StopCoroutine("PatroleStep2");
    }
    
    private IEnumerator PatroleStep3()
    {
        if (Cr1.IsAlive())
        {
            yield return StartCoroutine(WaitForUnitAppearsAt(Cr1, MeetingPoint1, 3f));
            yield return new WaitForSeconds(3f);
            StartCoroutine("PatroleStep4");
        }
        else
            StopCoroutine("PatroleStep3");
    }

    private IEnumerator PatroleStep4()
    {
        if (Cr1.IsAlive())
        {
            Cr1.SetTargetNode(MeetingPoint);
            StartCoroutine("PatroleStep1");
            yield break;
        }
        StopCoroutine("PatroleStep4");
    }

    private IEnumerator Creep2()
    {
        var SL = Spawn(MonsterKind.Hammer, Player.ComputerAlly);
        var SM1 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly);
        var SM2 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly);
        var SM3 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly);
        var SM4 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly);
        var SM5 = Spawn(MonsterKind.SawMachine, Player.ComputerAlly);
        // SL follows Cr1 at 5 units and the other five follow SL at 1.5 to 4.5, so the squad
        // trails the tank around its loop. Cr1 is non-null here only because Creep1 is started
        // first and assigns it before its first yield.
        SL.Follow(Cr1.graphTraveler, 5f);
        SM1.Follow(SL.graphTraveler, 1.5f);
        SM2.Follow(SL.graphTraveler, 2.5f);
        SM3.Follow(SL.graphTraveler, 3.5f);
        SM4.Follow(SL.graphTraveler, 4.5f);
        SM5.Follow(SL.graphTraveler, 3f);
        yield break;
    }

    private IEnumerator Creep3()
    {
        // Seven units, one on each node from SpawnPoint to SpawnPoint6.
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint, true);
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint1, true);
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint2, true);
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint3, true);
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint4, true);
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint5, true);
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint6, true);
        yield break;
    }
}
