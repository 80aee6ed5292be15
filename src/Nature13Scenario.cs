/*
 * Sets up a mission with the human hero and a fixed set of ComputerAlly units, then runs five
 * coroutines side by side. One is an intro cutscene that ends by setting the goal, two are spawn
 * routines, and two are watchers that each wait on an inherited condition and then end the
 * mission. The spawn routines have no wait before their yield break, so both finish inside
 * StartScenario in the order they are started.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class Nature13Scenario : NativeScenario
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
    public Node SpawnPoint14;
    public Node SpawnPoint15;
    public Node SpawnPoint16;
    public Node SpawnPoint17;
    public Node MeetingPoint;
    public Node MeetingPoint1;
    public Node MeetingPoint2;
    public AudioClip helloSound;

    protected override void StartScenario()
    {
        // The hero is assigned before any coroutine starts because MainScenario and WinCondition
        // pass hero into their dialog configs, and StartCoroutine runs each routine up to its
        // first yield straight away.
        hero = SpawnHero(Player.Human, HeroSpawn);
        StartCoroutine(MainScenario());
        StartCoroutine(Creep1());
        StartCoroutine(Creep2());
        StartCoroutine(LoseCondition());
        StartCoroutine(WinCondition());
    }
    
    private IEnumerator MainScenario()
    {
        // Cinematic mode covers the whole intro and is turned off only after the single dialog
        // line and a further 0.5 seconds, so the goal is set after the cutscene ends.
        The.ui.SetCinematicMode(true, false);
        yield return new WaitForSeconds(1.5f);
        yield return StartCoroutine(ShowDialogsList(0.5f, new DialogConfig[] {
            new DialogConfig(hero, "nature_mis_13_in_1_atara", 4.5f, null, "start")
        }));
        yield return new WaitForSeconds(0.5f);
        The.ui.SetCinematicMode(false, false);
        The.ui.SetGoal("tut_step_07R_goa_02");
    }

    private IEnumerator LoseCondition()
    {
        yield return StartCoroutine(DefaultLoseCondition());
        // Once the inherited lose condition completes, cinematic mode comes back on and Lose is
        // called three seconds later.
        The.ui.SetCinematicMode(true, false);
        yield return new WaitForSeconds(3f);
        Lose();
    }
    
    private IEnumerator WinCondition()
    {
        yield return DefaultWinCondition();
        // The outro runs only after the win condition yields. PreWin, cinematic mode, resource
        // collection and moving monsters right all happen in the same frame, followed by a
        // 1.5-second pause, one 4-second line, a 2-second pause and then Win.
        PreWin();
        The.ui.SetCinematicMode(true, false);
        GameLogic.CollectAllResources();
        MoveAllMonstersToRight();
        yield return new WaitForSeconds(1.5f);
        yield return StartCoroutine(ShowDialogsList(0.5f, new DialogConfig[] {
            new DialogConfig(hero, "nature_mis_13_ou_1_atara", 4f, null, "end")
        }));
        yield return new WaitForSeconds(2f);
        Win();
    }
    
    private IEnumerator Creep1()
    {
        var Katjusha1 = Spawn(MonsterKind.CannonSmall, Player.ComputerAlly, SpawnPoint);
        var Katjusha2 = Spawn(MonsterKind.CannonSmall, Player.ComputerAlly, SpawnPoint1);
        var Katjusha3 = Spawn(MonsterKind.CannonSmall, Player.ComputerAlly, SpawnPoint2);
        var Katjusha4 = Spawn(MonsterKind.CannonSmall, Player.ComputerAlly, SpawnPoint3);
        var Katjusha5 = Spawn(MonsterKind.CannonSmall, Player.ComputerAlly, SpawnPoint4);
        // Each cannon gets SetSimpleAi before its ai member is touched, and AllowMove is cleared
        // before Enable, so the AI is already barred from moving when it starts; the five cannons
        // stand on SpawnPoint through SpawnPoint4.
        Katjusha1.SetSimpleAi();
        Katjusha1.ai.AllowMove = false;
        Katjusha1.ai.Enable();
        Katjusha2.SetSimpleAi();
        Katjusha2.ai.AllowMove = false;
        Katjusha2.ai.Enable();
        Katjusha3.SetSimpleAi();
        Katjusha3.ai.AllowMove = false;
        Katjusha3.ai.Enable();
        Katjusha4.SetSimpleAi();
        Katjusha4.ai.AllowMove = false;
        Katjusha4.ai.Enable();
        Katjusha5.SetSimpleAi();
        Katjusha5.ai.AllowMove = false;
        Katjusha5.ai.Enable();
        yield break;
    }

    private IEnumerator Creep2()
    {
        // Ten Hammers and ten RevoGirls: SpawnPoint and SpawnPoint1 take two Hammers each,
        // SpawnPoint2 to SpawnPoint7 take one each, and SpawnPoint8 to SpawnPoint17 take one
        // RevoGirl each. The first five nodes also hold the cannons placed by Creep1, which runs
        // first.
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint, true);
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint, true);
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint1, true);
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint1, true);
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint2, true);
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint5, true);
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint3, true);
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint6, true);
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint4, true);
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint7, true);
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint8, true);
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint9, true);
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint10, true);
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint11, true);
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint12, true);
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint13, true);
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint14, true);
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint15, true);
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint16, true);
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint17, true);
        yield break;
    }
}
