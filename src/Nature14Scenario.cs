/*
 * Sets up a mission with the human hero, three stationary ComputerAlly cannons, nine ComputerAlly
 * infantry and two SteamoCopter units on a two-node patrol, all driven by five coroutines started
 * together. The intro, win and lose coroutines follow the same cinematic, dialog, result pattern.
 * Creep1 is the only spawn routine that waits: its cannons and first SteamoCopter appear inside
 * StartScenario, and the second appears five seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class Nature14Scenario : NativeScenario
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
    /// <summary>
    /// Assigned in Creep1, with Cr2 set five seconds after Cr1.
    /// </summary>
    private Monster Cr1;
    private Monster Cr2;

    protected override void StartScenario()
    {
        hero = SpawnHero(Player.Human, HeroSpawn);
        StartCoroutine(MainScenario());
        StartCoroutine(Creep1());
        StartCoroutine(Creep2());
        StartCoroutine(LoseCondition());
        StartCoroutine(WinCondition());
    }
    
    private IEnumerator MainScenario()
    {
        The.ui.SetCinematicMode(true, false);
        yield return new WaitForSeconds(1.5f);
        yield return StartCoroutine(ShowDialogsList(0.5f, new DialogConfig[] {
            new DialogConfig(hero, "nature_mis_14_in_1_atara", 4.5f, null, "start")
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
        // After the win condition yields, the outro pauses 1.5 seconds, plays one 3-second line,
        // pauses 2 seconds and calls Win.
        yield return DefaultWinCondition();
        PreWin();
        The.ui.SetCinematicMode(true, false);
        GameLogic.CollectAllResources();
        MoveAllMonstersToRight();
        yield return new WaitForSeconds(1.5f);
        yield return StartCoroutine(ShowDialogsList(0.5f, new DialogConfig[] {
            new DialogConfig(hero, "nature_mis_14_ou_1_atara", 3f, null, "end")
        }));
        yield return new WaitForSeconds(2f);
        Win();
    }
    
    private IEnumerator Creep1()
    {
        var Katjusha1 = Spawn(MonsterKind.CannonSmall, Player.ComputerAlly, SpawnPoint);
        var Katjusha2 = Spawn(MonsterKind.CannonSmall, Player.ComputerAlly, SpawnPoint1);
        var Katjusha3 = Spawn(MonsterKind.CannonSmall, Player.ComputerAlly, SpawnPoint2);
        // SetSimpleAi comes before the ai member is used, and AllowMove is cleared before Enable,
        // so these three cannons start with movement barred.
        Katjusha1.SetSimpleAi();
        Katjusha1.ai.AllowMove = false;
        Katjusha1.ai.Enable();
        Katjusha2.SetSimpleAi();
        Katjusha2.ai.AllowMove = false;
        Katjusha2.ai.Enable();
        Katjusha3.SetSimpleAi();
        Katjusha3.ai.AllowMove = false;
        Katjusha3.ai.Enable();
        // Spawned with a null node and put on a patrol between MeetingPoint and MeetingPoint1. Cr2
        // is given the same route after the 5-second wait, so it starts five seconds behind.
        Cr1 = Spawn(MonsterKind.SteamoCopter, Player.ComputerAlly, null, true);
        Patrol(Cr1, MeetingPoint, MeetingPoint1);
        yield return new WaitForSeconds(5f);
        Cr2 = Spawn(MonsterKind.SteamoCopter, Player.ComputerAlly, null, true);
        Patrol(Cr2, MeetingPoint, MeetingPoint1);
    }

    private IEnumerator Creep2()
    {
        // Six Hammers, two each on SpawnPoint, SpawnPoint1 and SpawnPoint2, which also hold the
        // cannons, plus one RevoGirl each on SpawnPoint3 to SpawnPoint5.
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint, true);
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint, true);
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint1, true);
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint1, true);
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint2, true);
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint2, true);
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint3, true);
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint4, true);
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint5, true);
        yield break;
    }
}
