/*
 * Runs one level as coroutines started from StartScenario: an intro in which two ElfArchers join
 * the hero, three Player.ComputerAlly groups, and lose and win watchers. Cr1, Cr2 and SL live in
 * fields because their patrol coroutines are started by name with no arguments, so each step reads
 * its unit from the field. Each patrol is a ring of four coroutines, each starting the next. The
 * ring moves one unit back and forth between two nodes with a 3 s pause at each end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class Nature18Scenario : NativeScenario {
    public Node HeroSpawn;
    public Node ArcherPoint1;
    public Node ArcherPoint2;
    public Node SpawnPoint;
    public Node SpawnPoint1;
    public Node SpawnPoint2;
    public Node MeetingPoint;
    public Node MeetingPoint1;
    public Node MeetingPoint2;
    public Node MeetingPoint3;
    public Node MeetingPoint4;
    public Node MeetingPoint5;
    
    Monster Cr1;
    Monster Cr2;
    Monster SL;
    
    public AudioClip helloSound;
    
    protected override void StartScenario() {
        hero = SpawnHero (Player.Human, HeroSpawn);
        StartCoroutine (MainScenario());

        StartCoroutine(Creep1());
        StartCoroutine(Creep2());
        StartCoroutine(Creep3());
        
        StartCoroutine(LoseCondition());
        StartCoroutine(WinCondition());
    }
    
    /// <summary>
    /// The archers are Player.Neutral during the cutscene and switch to HumanAlly only after the
    /// dialog, just before control returns to the player.
    /// </summary>
    IEnumerator MainScenario()
    {
        The.ui.SetCinematicMode(true);
        var Arch1 = Spawn(MonsterKind.ElfArcher, Player.Neutral, ArcherPoint1, true);
        var Arch2 = Spawn(MonsterKind.ElfArcher, Player.Neutral, ArcherPoint2, true);

        yield return new WaitForSeconds(1.5f);

        Arch1.animator.Running = true;
        // Follow distances of 5 and 6.5 keep the two archers at different spacing from the hero.
        // After the dialog, Arch2 is moved in to 4.
        Arch1.Follow(hero.graphTraveler, 5f);
        Arch1.graphTraveler.SetSpeed(3f);
        
        Arch2.animator.Running = true;
        Arch2.Follow(hero.graphTraveler, 6.5f);
        Arch2.graphTraveler.SetSpeed(3f);
        
        yield return StartCoroutine (
			ShowDialogsList(0.5f,
				new DialogConfig(hero, "nature_mis_18_in_1_atara", 4f),
                new DialogConfig(Arch1, "nature_mis_18_in_2_arch", 4f),
                new DialogConfig(hero, "nature_mis_18_in_3_atara", 4f)
            ));
        yield return new WaitForSeconds(0.5f);
        Arch2.Follow(hero.graphTraveler, 4f);
        Arch1.SetPlayer(The.Players.GetPlayer(Player.HumanAlly));
        Arch2.SetPlayer(The.Players.GetPlayer(Player.HumanAlly));
        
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
        
        // There is no walk-to-point step here: the closing line plays 1.5 s after the monsters are
        // sent right, and Win comes 2 s after it.
        yield return new WaitForSeconds(1.5f);
        
        yield return StartCoroutine (
            ShowDialogsList(0.5f, 
            new DialogConfig (hero, "nature_mis_18_ou_1_atara",2.5f,null,session:"end")
            ));
        
        yield return new WaitForSeconds(2.0f);

		Win();
    }
    
    /// <summary>
    /// Cr1's AI is disabled so that the scripted patrol alone moves it. Two waits can re-enable it:
    /// CR1HP on damage, and WaitForHeroAppearsAt with 2.0f. The patrol ring is started before both.
    /// </summary>
    IEnumerator Creep1() // патрульные машинки SteamoCopter
    {
        Cr1 = Spawn(MonsterKind.SteamoCopter, Player.ComputerAlly, null, false);
        Cr1.ai.Disable();
        Cr1.SetTargetNode(MeetingPoint);
        // Unity resolves a string StartCoroutine to a method of that name at run time. Renaming
        // any Patrole method therefore breaks the ring without a compile error.
        StartCoroutine("PatroleStep1");
        StartCoroutine(CR1HP());
        yield return StartCoroutine(WaitForHeroAppearsAt(Cr1, 2.0f));
        Cr1.ai.Enable();
    }
    
    IEnumerator CR1HP()
    {
        // With a threshold of 0.99f, nearly the first hit wakes the AI.
        yield return StartCoroutine(WaitForUnitHpLessPercent(Cr1.attackable, 0.99f));
        Cr1.ai.Enable();
    }
    
    /// <summary>
    /// Step1 waits for arrival at MeetingPoint, passing 3.0f, and pauses 3 s. Step2 retargets to
    /// MeetingPoint1, Step3 waits and pauses there, and Step4 retargets to MeetingPoint and
    /// restarts Step1. IsAlive is tested only when a step begins, so after Cr1 dies the ring ends
    /// at the next step.
    /// </summary>
    IEnumerator PatroleStep1()
    {
        if (Cr1.IsAlive())
        {
            yield return StartCoroutine(WaitForUnitAppearsAt(Cr1, MeetingPoint, 3.0f));
            yield return new WaitForSeconds(3);
            StartCoroutine("PatroleStep2");
        }
        else
        {
            StopCoroutine("PatroleStep1");
        }
    }
    
    /// <summary>
    /// Steps 2 and 4 only set a target and hand over at once; travel time is absorbed by the
    /// arrival wait in the step after.
    /// </summary>
    IEnumerator PatroleStep2()
    {
        if (Cr1.IsAlive())
        {
            Cr1.SetTargetNode(MeetingPoint1);
            StartCoroutine("PatroleStep3");
        }
        else
        {
            StopCoroutine("PatroleStep2");
        }
        yield break;
    }
    
    IEnumerator PatroleStep3()
    {
        if (Cr1.IsAlive())
        {
            yield return StartCoroutine(WaitForUnitAppearsAt(Cr1, MeetingPoint1, 3.0f));
            yield return new WaitForSeconds(3);
            StartCoroutine("PatroleStep4");
        }
        else
        {
            StopCoroutine("PatroleStep3");
        }
    }
    
    IEnumerator PatroleStep4()
    {
        if (Cr1.IsAlive())
        {
            Cr1.SetTargetNode(MeetingPoint);
            StartCoroutine("PatroleStep1");
        }
        else
        {
            StopCoroutine("PatroleStep4");
        }
        yield break;
    }
    
    /// <summary>
    /// Same scheme for a SteamTank patrolling MeetingPoint2 and MeetingPoint3. It is woken by
    /// damage through Cr2HP, or by WaitForHeroAppearsAt with the larger 6.0f.
    /// </summary>
    IEnumerator Creep2() // патрулики с больших машин SteamTank
    {
        Cr2 = Spawn(MonsterKind.SteamTank, Player.ComputerAlly, null, false);
        Cr2.ai.Disable();
        Cr2.SetTargetNode(MeetingPoint2);
        StartCoroutine("Patrole2Step1");
        StartCoroutine(Cr2HP());
        yield return StartCoroutine(WaitForHeroAppearsAt(Cr2, 6.0f));
        Cr2.ai.Enable();
    }
    
    IEnumerator Cr2HP()
    {
        yield return StartCoroutine(WaitForUnitHpLessPercent(Cr2.attackable, 0.99f));
        Cr2.ai.Enable();
    }
    
    IEnumerator Patrole2Step1()
    {
        if (Cr2.IsAlive())
        {
            yield return StartCoroutine(WaitForUnitAppearsAt(Cr2, MeetingPoint2, 3.0f));
            yield return new WaitForSeconds(3);
            StartCoroutine("Patrole2Step2");
        }
        else
        {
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
            yield return StartCoroutine(WaitForUnitAppearsAt(Cr2, MeetingPoint3, 3.0f));
            yield return new WaitForSeconds(3);
            StartCoroutine("Patrole2Step4");
        }
        else
        {
            StopCoroutine("Patrole2Step3");
        }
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
    
    /// <summary>
    /// SM1 to SM5 spawn on SpawnPoint1 and follow SL at 1, 2, 3, 4 and 2.5, so they move with it as
    /// it patrols between MeetingPoint4 and MeetingPoint5. P7 gets no orders. SL's AI is not
    /// disabled here.
    /// </summary>
    IEnumerator Creep3()
    {
        SL = Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint, true); // Самый слабый вожак!
        Monster SM1 = Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint1, false);
        Monster SM2 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint1, false);
        Monster SM3 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint1, false);
        Monster SM4 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint1, false);
        Monster SM5 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint1, false);
        Monster P7 = Spawn(MonsterKind.SawMachine, Player.ComputerAlly, SpawnPoint2, true);
        SM1.Follow(SL.graphTraveler, 1);
        SM2.Follow(SL.graphTraveler, 2);
        SM3.Follow(SL.graphTraveler, 3);
        SM4.Follow(SL.graphTraveler, 4);
        SM5.Follow(SL.graphTraveler, 2.5f);
        SL.SetTargetNode(MeetingPoint4);
        StartCoroutine("PatroleSLStep1");
        yield break;
    }
    
    /// <summary>
    /// Only SL is tested by IsAlive, so its death stops the ring whatever state its followers are
    /// in.
    /// </summary>
    IEnumerator PatroleSLStep1()
    {
        if (SL.IsAlive())
        {
            yield return StartCoroutine(WaitForUnitAppearsAt(SL, MeetingPoint4, 3.0f));
            yield return new WaitForSeconds(3);
            StartCoroutine("PatroleSLStep2");
        }
        else
        {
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
            yield return StartCoroutine(WaitForUnitAppearsAt(SL, MeetingPoint5, 3.0f));
            yield return new WaitForSeconds(3);
            StartCoroutine("PatroleSLStep4");
        }
        else
        {
            StopCoroutine("PatroleSLStep3");
        }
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
