/*
 * Sets up a level where units owned by Player.ComputerAlly hold the field: two SteamoCopter squads
 * that patrol between pairs of meeting points, plus 26 ground units placed once. StartScenario
 * spawns the hero and starts every coroutine in the same call, so they run side by side. Each
 * squad is a leader with three followers kept in fields. The leader's AI stays off while a
 * string-named step chain moves it by SetTargetNode, and watcher coroutines turn AI on when a hero
 * wait or a health wait ends. Win and lose are awaited separately.
 */
using System.Collections;
using UnityEngine;

class Nature19Scenario : NativeScenario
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

    public Node MeetingPoint;

    public Node MeetingPoint1;

    public Node MeetingPoint2;

    public Node MeetingPoint3;

    public AudioClip helloSound;
	/// <summary>
	/// SL1 leads SM1–SM3 and SL2 leads SM4–SM6. Creep1 and Creep2 assign them before starting any
	/// coroutine that reads them, so those coroutines never see an unset field.
	/// </summary>
	private Monster SL1;
	private Monster SL2;
	private Monster SM1;
	private Monster SM2;
	private Monster SM3;
	private Monster SM4;
	private Monster SM5;
	private Monster SM6;

    protected override void StartScenario() {
        hero = SpawnHero(Player.Human, HeroSpawn);

        StartCoroutine(MainScenario());
        StartCoroutine(Creep1());
        StartCoroutine(Creep2());
        StartCoroutine(Creep3());

        StartCoroutine(LoseCondition());
        StartCoroutine(WinCondition());

    }

    IEnumerator MainScenario() {
        yield break;
    }
		
    /// <summary>
    /// Lose comes 3 seconds after cinematic mode turns on, whereas WinCondition calls Win in the
    /// same frame as its setup calls.
    /// </summary>
    IEnumerator LoseCondition() {
        yield return StartCoroutine(DefaultLoseCondition());
        The.ui.SetCinematicMode(true);
        yield return new WaitForSeconds(3);
        Lose();
    }

    IEnumerator WinCondition() {
        yield return DefaultWinCondition();
        The.ui.SetCinematicMode(true);
        GameLogic.CollectAllResources();
        The.ui.SetGoal("Good game!");
        MoveAllMonstersToRight();
        Win();
    }
	
		IEnumerator Creep1 () {
			// With AI off, the leader moves only to the node given by SetTargetNode, which the
			// patrol steps keep changing.
			SL1 = Spawn(MonsterKind.SteamoCopter, Player.ComputerAlly, null, false);
			SL1.ai.Disable();
			SL1.SetTargetNode(MeetingPoint);
			SM1 = Spawn(MonsterKind.SteamoCopter, Player.ComputerAlly, null, false);
			SM1.ai.Disable();
			// Followers trail the leader's graphTraveler at 2.5, 5 and 7.5. Each gets its own
			// health watcher, which can release it from the squad on its own.
			SM1.Follow(SL1.graphTraveler, 2.5f);
			StartCoroutine(SM1HP());
			SM2 = Spawn(MonsterKind.SteamoCopter, Player.ComputerAlly, null, false);
			SM2.ai.Disable();
			SM2.Follow(SL1.graphTraveler, 5f);
			StartCoroutine(SM2HP());
			SM3 = Spawn(MonsterKind.SteamoCopter, Player.ComputerAlly, null, false);
			SM3.ai.Disable();
			SM3.Follow(SL1.graphTraveler, 7.5f);
			StartCoroutine(SM3HP());
			// Started by name, so Unity finds the PatroleStep1 method by this string; renaming any
			// step method means updating every string that names it.
			StartCoroutine("PatroleStep1");
			StartCoroutine(SL1HP());
			// Either this wait or SL1HP wakes the squad, whichever ends first, and the IsAlive
			// checks skip dead followers. The patrol chain keeps calling SetTargetNode on SL1
			// after this, since only the leader's death stops it.
			yield return StartCoroutine(WaitForHeroAppearsAt(SL1, 5));
			SL1.ai.Enable();
			if (SM1.IsAlive())
			{SM1.ai.Enable();}
			if (SM2.IsAlive())
			{SM2.ai.Enable();}
			if (SM3.IsAlive())
			{SM3.ai.Enable();}
		}
		
		IEnumerator SM1HP () {
			yield return StartCoroutine(WaitForUnitHpLessPercent(SM1.attackable, 0.99f));
			// Only this follower is released. The leader and the other followers keep their AI off
			// until SL1HP or the hero wait in Creep1 ends.
			SM1.Unfollow();
			SM1.ai.Enable();
		}	
		
		IEnumerator SM2HP () {
			yield return StartCoroutine(WaitForUnitHpLessPercent(SM2.attackable, 0.99f));
			SM2.Unfollow();
			SM2.ai.Enable();
		}
		
		IEnumerator SM3HP () {
			yield return StartCoroutine(WaitForUnitHpLessPercent(SM3.attackable, 0.99f));
			SM3.Unfollow();
			SM3.ai.Enable();
		}
		
		IEnumerator SL1HP () {
			yield return StartCoroutine(WaitForUnitHpLessPercent(SL1.attackable, 0.99f));
			// A health drop on the leader wakes the whole squad, not just the leader.
			SL1.ai.Enable();
			if (SM1.IsAlive())
			{SM1.ai.Enable();}
			if (SM2.IsAlive())
			{SM2.ai.Enable();}
			if (SM3.IsAlive())
			{SM3.ai.Enable();}
		}
		
		/// <summary>
		/// Patrol loop: step 1 waits for SL1 at MeetingPoint, then 3 seconds; step 2 targets
		/// MeetingPoint1; step 3 waits there and pauses; step 4 targets MeetingPoint and starts
		/// step 1 again. Each step starts the next before it ends.
		/// </summary>
		IEnumerator PatroleStep1 () {
			// Liveness is checked only when a step starts; once SL1 is dead, the next step to
			// start launches no other, which ends the patrol.
			if (SL1.IsAlive())
			{
				yield return StartCoroutine(WaitForUnitAppearsAt(SL1, MeetingPoint, 3.0f));
				yield return new WaitForSeconds(3);
				StartCoroutine("PatroleStep2");
			}
			else
			{StopCoroutine("PatroleStep1");}
		}

		IEnumerator PatroleStep2 ()	{
			if (SL1.IsAlive())
			{
				SL1.SetTargetNode(MeetingPoint1);
				StartCoroutine("PatroleStep3");
				yield break;
			}
			else
			{StopCoroutine("PatroleStep2");}
		}

		IEnumerator PatroleStep3 () {
			if (SL1.IsAlive())
			{
				yield return StartCoroutine(WaitForUnitAppearsAt(SL1, MeetingPoint1, 3.0f));
				yield return new WaitForSeconds(3);
				StartCoroutine("PatroleStep4");}
			else
			{StopCoroutine("PatroleStep3");}
		}

		IEnumerator PatroleStep4 () {
			if (SL1.IsAlive())
			{
				SL1.SetTargetNode(MeetingPoint);
				StartCoroutine("PatroleStep1");
				yield break;
			}
			else
			{StopCoroutine("PatroleStep4");}
		}
		
		/// <summary>
		/// Repeats Creep1's pattern for SL2 and SM4–SM6, patrolling between MeetingPoint2 and
		/// MeetingPoint3; the middle follower trails at 4 rather than 5.
		/// </summary>
		IEnumerator Creep2 () {
			SL2 = Spawn(MonsterKind.SteamoCopter, Player.ComputerAlly, null, false);
			SL2.ai.Disable();
			SL2.SetTargetNode(MeetingPoint2);
			SM4 = Spawn(MonsterKind.SteamoCopter, Player.ComputerAlly, null, false);
			SM4.ai.Disable();
			SM4.Follow(SL2.graphTraveler, 2.5f);
			StartCoroutine(SM4HP());
			SM5 = Spawn(MonsterKind.SteamoCopter, Player.ComputerAlly, null, false);
			SM5.ai.Disable();
			SM5.Follow(SL2.graphTraveler, 4f);
			StartCoroutine(SM5HP());
			SM6 = Spawn(MonsterKind.SteamoCopter, Player.ComputerAlly, null, false);
			SM6.ai.Disable();
			SM6.Follow(SL2.graphTraveler, 7.5f);
			StartCoroutine(SM6HP());
			StartCoroutine("Patrole2Step1");
			StartCoroutine(SL2HP());
			yield return StartCoroutine(WaitForHeroAppearsAt(SL2, 5));
			SL2.ai.Enable();
			if (SM4.IsAlive())
			{SM4.ai.Enable();}
			if (SM5.IsAlive())
			{SM5.ai.Enable();}
			if (SM6.IsAlive())
			{SM6.ai.Enable();}
		}
		
		IEnumerator SM4HP () {
			yield return StartCoroutine(WaitForUnitHpLessPercent(SM4.attackable, 0.99f));
			SM4.Unfollow();
			SM4.ai.Enable();
		}
		
		IEnumerator SM5HP () {
			yield return StartCoroutine(WaitForUnitHpLessPercent(SM5.attackable, 0.99f));
			SM5.Unfollow();
			SM5.ai.Enable();
		}
		
		IEnumerator SM6HP () {
			yield return StartCoroutine(WaitForUnitHpLessPercent(SM6.attackable, 0.99f));
			SM6.Unfollow();
			SM6.ai.Enable();
		}
		
		IEnumerator SL2HP () {
			yield return StartCoroutine(WaitForUnitHpLessPercent(SL2.attackable, 0.99f));
			SL2.ai.Enable();
			if (SM4.IsAlive())
			{SM4.ai.Enable();}
			if (SM5.IsAlive())
			{SM5.ai.Enable();}
			if (SM6.IsAlive())
			{SM6.ai.Enable();}
		}
		
		IEnumerator Patrole2Step1 () {
			if (SL2.IsAlive())
			{
				yield return StartCoroutine(WaitForUnitAppearsAt(SL2, MeetingPoint2, 3.0f));
				yield return new WaitForSeconds(3);
				StartCoroutine("Patrole2Step2");
			}
			else
			{StopCoroutine("Patrole2Step1");}
		}

		IEnumerator Patrole2Step2 ()	{
			if (SL2.IsAlive())
			{
				SL2.SetTargetNode(MeetingPoint3);
				StartCoroutine("Patrole2Step3");
				yield break;
			}
			else
			{StopCoroutine("Patrole2Step2");}
		}

		IEnumerator Patrole2Step3 () {
			if (SL2.IsAlive())
			{
				yield return StartCoroutine(WaitForUnitAppearsAt(SL2, MeetingPoint3, 3.0f));
				yield return new WaitForSeconds(3);
				StartCoroutine("Patrole2Step4");}
			else
			{StopCoroutine("Patrole2Step3");}
		}

		IEnumerator Patrole2Step4 () {
			if (SL2.IsAlive())
			{
				SL2.SetTargetNode(MeetingPoint2);
				StartCoroutine("Patrole2Step1");
				yield break;
			}
			else
			{StopCoroutine("Patrole2Step4");}
		}
		
		/// <summary>
		/// All 26 units are placed in one frame: 18 RevoGirl in threes at SpawnPoint, SpawnPoint1,
		/// 2, 5, 6 and 7, and 8 Hammer in pairs at SpawnPoint3, 4, 8 and 9. No references are kept,
		/// so no other code here steers them.
		/// </summary>
		IEnumerator Creep3 () {		
			Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint);
			Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint);
			Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint);
			Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint1);
			Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint1);
			Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint1);		
			Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint2);
			Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint2);
			Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint2);
			Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint3);
			Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint3);
			Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint4);
			Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint4);
			Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint5);
			Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint5);
			Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint5);
			Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint6);
			Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint6);
			Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint6);
			Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint7);		
			Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint7);	
			Spawn(MonsterKind.RevoGirl, Player.ComputerAlly, SpawnPoint7);
			Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint8);
			Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint8);
			Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint9);
			Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint9);			
			yield break;
		}
}
