/*
 * Sets up a SteamTankSmall patrolling between two meeting points with a Hammer-led squad trailing
 * it. An idle Hammer stands at SpawnPoint4 beside an allied Ent with very high HP. The Hammer's AI
 * wakes when the hero comes near or when it takes damage. The Ent is removed at that moment or
 * after 50 s, whichever comes first. Intro, outro, lose and win run as parallel coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class Nature11Scenario : NativeScenario
{
    public Node HeroSpawn;
    public Node SpawnPoint;
    public Node SpawnPoint1;
    public Node SpawnPoint2;
    public Node SpawnPoint3;
    public Node SpawnPoint4;
    public Node MeetingPoint;
    public Node MeetingPoint1;
    public Node MeetingPoint2;
    public AudioClip helloSound;

    private Monster Cr1;
	private Monster Tree;
	private Monster Ham;

    protected override void StartScenario()
    {
        hero = SpawnHero(Player.Human, HeroSpawn);
        StartCoroutine(MainScenario());
        // Creep1 must start before Creep2: it has no yield before setting Cr1, so Cr1 exists by
        // the time Creep2 reads Cr1.graphTraveler.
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
            new DialogConfig(hero, "nature_mis_11_in_1_atara", 4f, null, "start"),
            new DialogConfig(hero, "nature_mis_11_in_2_atara", 4f, null, "start")));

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
            new DialogConfig(hero, "nature_mis_11_ou_1_atara", 4f, null, "end")));

        yield return new WaitForSeconds(2f);

        Win();
    }

    IEnumerator Creep1()
    {
        Cr1 = Spawn(MonsterKind.SteamTankSmall, Player.ComputerAlly, null, true);
		Patrol(Cr1, MeetingPoint, MeetingPoint1);
        yield break;
    }

    IEnumerator Creep2()
    {
        Monster SL=Spawn(MonsterKind.Hammer, Player.ComputerAlly);
        Monster SM1 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly);
        Monster SM2 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly);
        Monster SM3 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly);
        Monster SM4 = Spawn(MonsterKind.RevoGirl, Player.ComputerAlly);
        Monster SM5 = Spawn(MonsterKind.SawMachine, Player.ComputerAlly);
		// The leader trails the tank at 2, and the five others trail the leader at offsets from
		// 1.5 to 4.5.
		SL.Follow(Cr1.graphTraveler, 2);
            SM1.Follow(SL.graphTraveler, 1.5f);
            SM2.Follow(SL.graphTraveler, 2.5f);
            SM3.Follow(SL.graphTraveler,3.5f);
            SM4.Follow(SL.graphTraveler, 4.5f);
            SM5.Follow(SL.graphTraveler,3f);

        // Allied Ent with 100000 HP, HideForced on its attackable and AI off. TreeLife, HamHP or
        // the proximity wait below removes it, whichever fires first; each checks IsAlive, so a
        // second Destroy is skipped.
        Tree = Spawn(MonsterKind.Ent, Player.HumanAlly, SpawnPoint, true);
        Tree.attackable.SetMaxHpCinematic(100000);
        Tree.attackable.HideForced();
        Tree.ai.Disable();

        StartCoroutine(TreeLife());
    
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint1);
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint2);
        Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint3);
		// Ham starts with AI off; HamHP and the proximity wait both enable it, so either damage or
		// the hero's approach wakes it.
		Ham = Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint4);
		Ham.ai.Disable();
		StartCoroutine(HamHP());
		StartCoroutine(HamTalk());
        yield return StartCoroutine(WaitForHeroAppearsAt(Ham, 6));
        Ham.ai.Enable();
        if (Tree.IsAlive())
        {
            Tree.Destroy();
        }
        yield break;
    }
	    IEnumerator TreeLife()
    {
        yield return new WaitForSeconds(50f);
        if (Tree.IsAlive())
        {
            Tree.Destroy();
        }
    }
	
	IEnumerator HamHP()
	{
		// Fires on the first real damage: for example, with 100 max HP, dropping to 98 is below
		// 0.99 of max.
		yield return StartCoroutine(WaitForUnitHpLessPercent(Ham.attackable, 0.99f));
		Ham.ai.Enable();
         if (Tree.IsAlive())
         {
             Tree.Destroy();
         }

	}
	
	IEnumerator HamTalk()
	{
		// Runs apart from Ham's AI wake-up, passing 15 where Creep2 passes 6; the line plays once
		// and the coroutine ends.
		yield return StartCoroutine(WaitForHeroAppearsAt(Ham, 15));
		yield return ShowDialog(new DialogConfig(Ham, "nature_mis_11_ig_1_hamm", 2.5f));
	}
}
