/*
 * Sets up three computer-allied groups alongside the intro, outro, lose and win coroutines. A
 * SteamoCopter runs on Patrol, a SteamTankSmall shuttles between MeetingPoint2 and MeetingPoint3,
 * and a Hammer-led squad's leader shuttles between MeetingPoint4 and MeetingPoint5. Each shuttle
 * is a ring of four coroutines started by name, each step starting the next. The ring ends when a
 * step finds its unit dead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class Nature12Scenario : NativeScenario
{
    public Node HeroSpawn;
    public Node SpawnPoint;
    public Node SpawnPoint1;
    public Node SpawnPoint2;
    public Node MeetingPoint;
    public Node MeetingPoint1;
    public Node MeetingPoint2;
    public Node MeetingPoint3;
    public Node MeetingPoint4;
    public Node MeetingPoint5;
    public AudioClip helloSound;

    /// <summary>
    /// Cr2 and SL are read by the patrol step coroutines, so each is set before its ring starts.
    /// </summary>
    private Monster Cr1;
	private Monster Cr2;
	private Monster SL;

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


    /// <summary>
    /// Диалогомы.
    /// </summary>
    IEnumerator MainScenario()
    {
        The.ui.SetCinematicMode(true);

        yield return new WaitForSeconds(1.5f);

        yield return StartCoroutine(ShowDialogsList(0.5f,
            new DialogConfig(hero, "nature_mis_12_in_1_atara", 4.5f, null, "start")));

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
            new DialogConfig(hero, "nature_mis_12_ou_1_atara", 4.5f, null, "end")));

        yield return new WaitForSeconds(2f);

        Win();
    }

    IEnumerator Creep1()
    {
        Cr1 = Spawn(MonsterKind.SteamoCopter, Player.ComputerAlly, null, true);
        Patrol(Cr1, MeetingPoint, MeetingPoint1);
        // Patrol is set first; the copter's AI is enabled once this wait finishes.
        yield return StartCoroutine(WaitForHeroAppearsAt(Cr1 , 2));
        Cr1.ai.Enable();
    }

    IEnumerator Creep2()
    {
        Cr2 = Spawn(MonsterKind.SteamTankSmall, Player.ComputerAlly);
        Cr2.ai.Disable();
		// With AI off, the tank's only movement orders come from this target and the ring steps
		// until it is woken.
		Cr2.SetTargetNode(MeetingPoint2);
        // Started by name because Unity's StopCoroutine(string) only matches coroutines started by
        // name.
        StartCoroutine("Patrole2Step1");
        StartCoroutine(Cr2HP());
        yield return StartCoroutine(WaitForHeroAppearsAt(Cr2, 6));
        Cr2.ai.Enable();
    }

    /// <summary>
    /// Wakes the tank on the first damage, for example 100 max HP falling to 98; Creep2's proximity
    /// wait can also wake it, whichever comes first.
    /// </summary>
    IEnumerator Cr2HP()
    {
        yield return StartCoroutine(WaitForUnitHpLessPercent(Cr2.attackable, 0.99f));
        Cr2.ai.Enable();
    }

    /// <summary>
    /// One lap works like this. Step1 waits for MeetingPoint2 (3f passed to WaitForUnitAppearsAt)
    /// and pauses 3 s, and Step2 targets MeetingPoint3. Step3 waits there and pauses 3 s, and Step4
    /// targets MeetingPoint2 and restarts Step1. Each step checks IsAlive only when it starts.
    /// </summary>
    IEnumerator Patrole2Step1()
    {
        if (Cr2.IsAlive())
        {
            yield return StartCoroutine(WaitForUnitAppearsAt(Cr2, MeetingPoint2, 3f));
            yield return new WaitForSeconds(3);
            StartCoroutine("Patrole2Step2");
        }
        else
        {
            // A dead unit starts no further step, so the ring ends here.
            StopCoroutine("Patrole2Step1");
        }
    }
    IEnumerator Patrole2Step2()
    {
        if (Cr2.IsAlive())
        {
            Cr2.SetTargetNode(MeetingPoint3);
            StartCoroutine("Patrole2Step3");
        }
        else
        {
            StopCoroutine("Patrole2Step2");
        }
        yield break;
    }
    IEnumerator Patrole2Step3()
    {
        if (Cr2.IsAlive())
        {
            yield return StartCoroutine(WaitForUnitAppearsAt(Cr2, MeetingPoint3, 3f));
            yield return new WaitForSeconds(3);
            StartCoroutine("Patrole2Step4");
        }
        else
        {
            StopCoroutine("Patrole2Step3");
        }
        yield break;
    }
    IEnumerator Patrole2Step4()
    {
        if (Cr2.IsAlive())
        {
            Cr2.SetTargetNode(MeetingPoint2);
            StartCoroutine("Patrole2Step1");
        }
        else
        {
            StopCoroutine("Patrole2Step4");
        }
        yield break;
    }
    IEnumerator Creep3()
    {
        SL = Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint, true);
		// Followers use offsets 1, 2, 3, 4 and 2.5; SM6 is not tied to SL.
		Monster SM1 = Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint1);
		Monster SM2 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint1);
		Monster SM3 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint1);
		Monster SM4 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint1);
		Monster SM5 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint1);
		Monster SM6 = Spawn(MonsterKind.SawMachine, Player.ComputerAlly, SpawnPoint2, true);
            SM1.Follow(SL.graphTraveler, 1);
			SM2.Follow(SL.graphTraveler, 2);
			SM3.Follow(SL.graphTraveler,3);
			SM4.Follow(SL.graphTraveler, 4);
			SM5.Follow(SL.graphTraveler,2.5f);
        // The leader is sent to MeetingPoint4 before the ring starts, which is the point
        // PatroleSLStep1 waits for.
        SL.SetTargetNode(MeetingPoint4);
        StartCoroutine("PatroleSLStep1");
        yield break;
    }
    /// <summary>
    /// Same four-step ring as the tank's, between MeetingPoint4 and MeetingPoint5, with 3f and 3 s
    /// pauses.
    /// </summary>
    IEnumerator PatroleSLStep1()
    {
        if (SL.IsAlive())
        {
            yield return StartCoroutine(WaitForUnitAppearsAt(SL, MeetingPoint4, 3f));
            yield return new WaitForSeconds(3);
            StartCoroutine("PatroleSLStep2");
        }
        else
        {
            // Ends the leader's ring once SL is found dead.
            StopCoroutine("PatroleSLStep1");
        }
    }
    IEnumerator PatroleSLStep2()
    {
        if (SL.IsAlive())
        {
            SL.SetTargetNode(MeetingPoint5);
            StartCoroutine("PatroleSLStep3");
        }
        else
        {
            StopCoroutine("PatroleSLStep2");
        }
        yield break;
    }
    IEnumerator PatroleSLStep3()
    {
        if (SL.IsAlive())
        {
            yield return StartCoroutine(WaitForUnitAppearsAt(SL, MeetingPoint5, 3f));
            yield return new WaitForSeconds(3);
            StartCoroutine("PatroleSLStep4");
        }
        else
        {
            StopCoroutine("PatroleSLStep3");
        }
        yield break;
    }
    IEnumerator PatroleSLStep4()
    {
        if (SL.IsAlive())
        {
            SL.SetTargetNode(MeetingPoint4);
            StartCoroutine("PatroleSLStep1");
        }
        else
        {
            StopCoroutine("PatroleSLStep4");
        }
        yield break;
    }
}
