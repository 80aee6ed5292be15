/*
 * Runs an escort mission in which a RevoGirl on the human side follows the hero. The mission is
 * lost if she dies as well as on the inherited lose condition. GirlHP and GirlFollow each restart
 * themselves without end and share the GirlRun flag: while GirlHP has her fleeing and recovering,
 * GirlFollow leaves her player and speed alone. The ComputerAlly setup is a SteamoCopter patrol
 * trailed by a six-unit squad, plus static infantry and cannons.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

class Nature16Scenario : NativeScenario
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
    public Node GirlPoint;
    public Node EscapePoint;
    public Node MeetingPoint;
    public Node MeetingPoint1;
    public Node MeetingPoint2;
    public AudioClip helloSound;
    /// <summary>
    /// Raised by GirlHP while the girl flees and recovers, and cleared once she is back above 65%.
    /// While it is true, GirlFollow skips both of its branches.
    /// </summary>
    public bool GirlRun;
    private Monster girl;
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
        yield return new WaitForSeconds(0.5f);
        // The girl exists only from here, 0.5 seconds in, so LoseCondition2, GirlHP and GirlFollow
        // are started after this spawn because each reads girl.
        girl = Spawn(MonsterKind.RevoGirl, Player.Human, GirlPoint, true);
        StartCoroutine(LoseCondition2());
        girl.attackable.SetMaxHpCinematic(1500f);
        girl.attackable.AutoHealSpeed = 20f;
        girl.graphTraveler.SetSpeed(2.5f);
        StartCoroutine(GirlHP());
        StartCoroutine(GirlFollow());
        girl.Follow(hero.graphTraveler, 3f);
        The.Players.Local.MoveHero(GraphDirection.Right);
        yield return new WaitForSeconds(1.5f);
        yield return StartCoroutine(ShowDialogsList(0.5f, new DialogConfig[] {
            new DialogConfig(girl, "nature_mis_16_in_1_revi", 5.0f, null, "start"),
            new DialogConfig(hero, "nature_mis_16_in_2_atara", 5.0f, null, "start"),
            new DialogConfig(girl, "nature_mis_16_in_3_revi", 5.0f, null, "start")
        })) ;
        yield return new WaitForSeconds(0.5f);
        The.ui.SetCinematicMode(false, false);
        The.ui.SetGoal("nature_mis_16_goa_1");
    }
    
    private IEnumerator GirlHP()
    {
        yield return new WaitForSeconds(0.05f);
        // If the fractions are taken of the 1500 maximum set in MainScenario, the 0.5 and 0.25
        // thresholds fall at 750 and 375 health, and the later 0.55 and 0.65 thresholds at 825 and
        // 975.
        yield return StartCoroutine(WaitForUnitHpLessPercent(girl.attackable, 0.5f));
        ShowDialog(new DialogConfig(girl, "gir_hp_dia_02", 3.0f), false);
        yield return StartCoroutine(WaitForUnitHpLessPercent(girl.attackable, 0.25f));
        // Below 25% she switches to the Neutral player, drops the follow and runs at speed 4
        // toward EscapePoint with AI on. GirlRun is raised so that GirlFollow stops resetting her
        // player and speed every 5 seconds.
        GirlRun = true;
        girl.SetPlayer(The.Players.GetPlayer(Player.Neutral));
        girl.Unfollow();
        girl.graphTraveler.SetSpeed(4f);
        girl.animator.Running = true;
        girl.SetTargetNode(EscapePoint);
        girl.ai.Enable();
        ShowDialog(new DialogConfig(girl, "gir_hp_dia_03", 2.5f), false);
        yield return new WaitForSeconds(8f);
        // After 8 seconds the routine ends for good if she has died; otherwise she stops, returns
        // to speed 2.5 and faces the hero while her health rises.
        if (girl.IsAlive())
            girl.ai.Disable();
        else
            yield break;
        girl.StopMove();
        girl.graphTraveler.SetSpeed(2.5f);
        girl.animator.Running = false;
        girl.StartLookAtTarget(hero.attackable);
        yield return StartCoroutine(WaitForUnitHpMorePercent(girl.attackable, 0.55f));
        // Above 55% she follows the hero again but stays on the Neutral player. Only above 65% is
        // she returned to HumanAlly and GirlRun cleared.
        girl.ClearTargetNode();
        girl.Follow(hero.graphTraveler, 3f);
        girl.ai.Enable();
        ShowDialog(new DialogConfig(girl, "gir_hp_dia_04v2", 3.5f), false);
        yield return StartCoroutine(WaitForUnitHpMorePercent(girl.attackable, 0.65f));
        girl.SetPlayer(The.Players.GetPlayer(Player.HumanAlly));
        girl.ai.Enable();
        GirlRun = false;
        // A fresh GirlHP starts again from the 0.05-second wait, so the flee-and-recover cycle can
        // repeat any number of times.
        StartCoroutine(GirlHP());
    }
    
    private IEnumerator GirlFollow()
    {
        // If the hero exists, she is alive, more than 10 units away and not fleeing, she becomes
        // Neutral and runs at speed 4, and GirlFollowTalk may add a line. Otherwise, unless she is
        // fleeing, she walks at 2.5 as HumanAlly; that branch also covers a missing hero or a dead
        // girl.
        if (The.Players.Local.Hero != null && girl.IsAlive() && Vector3.Distance(The.Players.Local.Hero.transform.position, girl.transform.position) > 10f && !GirlRun)
        {
            girl.SetPlayer(The.Players.GetPlayer(Player.Neutral));
            girl.graphTraveler.SetSpeed(4f);
            girl.animator.Running = true;
            girl.ai.Enable();
            StartCoroutine(GirlFollowTalk());
        }     
        else if (!GirlRun)
        {
            girl.graphTraveler.SetSpeed(2.5f);
            girl.animator.Running = false;
            girl.SetPlayer(The.Players.GetPlayer(Player.HumanAlly));
            girl.ai.Enable();
        }
        yield return new WaitForSeconds(5f);
        // Each pass starts a new GirlFollow after its 5-second wait and then ends, so one instance
        // runs at a time and the loop never stops.
        StartCoroutine(GirlFollow());
    }
    
    private IEnumerator GirlFollowTalk()
    {
        // Random.Range with int arguments excludes the upper bound, so each call returns 0 or 1.
        // She speaks half the time, and each of the two lines has a 1 in 4 chance per call.
        if (UnityEngine.Random.Range(0, 2) == 1)
        {
            if (UnityEngine.Random.Range(0, 2) == 1)
                yield return ShowDialog(new DialogConfig(girl, "gir_fol_dia_03", 3.5f), false);
            else
                yield return ShowDialog(new DialogConfig(girl, "gir_fol_dia_04", 3.5f), false);
        }
        yield return null;
    }
    
    private IEnumerator LoseCondition()
    {
        yield return StartCoroutine(DefaultLoseCondition());
        The.ui.SetCinematicMode(true, false);
        yield return new WaitForSeconds(3f);
        Lose();
    }
    
    private IEnumerator LoseCondition2()
    {
        // Once the girl is dead, the hero gets SetInvul, cinematic mode starts, one line plays,
        // and Lose follows 1.5 seconds later.
        yield return StartCoroutine(WaitForDeath(girl));
        hero.attackable.SetInvul();
        The.ui.SetCinematicMode(true, false);
        yield return ShowDialog(new DialogConfig(hero, "los_dia_02", 2.5f), false);
        yield return new WaitForSeconds(1.5f);
        Lose();
    }
    
    private IEnumerator WinCondition()
    {
        yield return DefaultWinCondition();
        PreWin();
        The.ui.SetCinematicMode(true, false);
        GameLogic.CollectAllResources();
        MoveAllMonstersToRight();
        // The first loop walks the hero left until he is at least 8 units from MeetingPoint2.
        // The second pushes him right until he comes back within 8. Together they bring him up to
        // the point from its left, into range of it.
        while (Vector3.Distance(MeetingPoint2.transform.position, hero.transform.position) < 8f)
        {
            The.Players.Local.MoveHero(GraphDirection.Left);
            yield return null;
        }
        while (Vector3.Distance(MeetingPoint2.transform.position, hero.transform.position) > 8f)
        {
            The.Players.Local.MoveHero(GraphDirection.Right);
            yield return null;
        }
        // The outro starts 1.5 seconds after the hero ends up within 8 units of MeetingPoint2, and
        // its lines alternate girl, hero, girl.
        yield return new WaitForSeconds(1.5f);
        yield return StartCoroutine(ShowDialogsList(0.5f, new DialogConfig[] {
            new DialogConfig(girl, "nature_mis_16_ou_1_revi", 3.5f, null, "end"),
            new DialogConfig(hero, "nature_mis_16_ou_2_atara", 5f, null, "end"),
            new DialogConfig(girl, "nature_mis_16_ou_3_revi", 5f, null, "end")
        })) ;
        yield return new WaitForSeconds(2f);
        Win();
    }

    private IEnumerator Creep1()
    {
        Cr1 = Spawn(MonsterKind.SteamoCopter, Player.ComputerAlly, null, true);
        Patrol(Cr1, MeetingPoint, MeetingPoint1);
        yield break;
    }

    private IEnumerator Creep2()
    {
        var SL = Spawn(MonsterKind.Hammer, Player.ComputerAlly);
        var SM1 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly);
        var SM2 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly);
        var SM3 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly);
        var SM4 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly);
        var SM5 = Spawn(MonsterKind.SawMachine, Player.ComputerAlly);
        // The squad trails Cr1 and needs it already assigned, which holds because Creep1 is
        // started first and sets it without waiting.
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
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint, true);
        Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint1, true);
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint2, true);
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint3, true);
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint4, true);
        // SpawnPoint4 takes two RevoGirls. The cannons on SpawnPoint5 to SpawnPoint7 get
        // SetSimpleAi, with AllowMove cleared before Enable.
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint4, true);
        var Katjusha1 = Spawn(MonsterKind.CannonSmall, Player.ComputerAlly, SpawnPoint5);
        var Katjusha2 = Spawn(MonsterKind.CannonSmall, Player.ComputerAlly, SpawnPoint6);
        var Katjusha3 = Spawn(MonsterKind.CannonSmall, Player.ComputerAlly, SpawnPoint7);
        Katjusha1.SetSimpleAi();
        Katjusha1.ai.AllowMove = false;
        Katjusha1.ai.Enable();
        Katjusha2.SetSimpleAi();
        Katjusha2.ai.AllowMove = false;
        Katjusha2.ai.Enable();
        Katjusha3.SetSimpleAi();
        Katjusha3.ai.AllowMove = false;
        Katjusha3.ai.Enable();
        yield break;
    }
}
