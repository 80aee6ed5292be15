/*
 * Sets up a level with a Scorpion, ten ScorpionSmall units at SpawnPoint1 through SpawnPoint10,
 * and a patrolling group: an ElfArcherBoss held in Cr1, with three ElfArchers following it. Cr1's
 * AI is off while a four-step, string-named coroutine chain moves it back and forth between
 * MeetingPoint and MeetingPoint1. Either a WaitForHeroAppearsAt wait or a health wait on Cr1 turns
 * its AI on. Win and lose are awaited by separate coroutines started with the rest.
 */
using System.Collections;
using UnityEngine;

class Nature21Scenario : NativeScenario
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

    public Node MeetingPoint;

    public Node MeetingPoint1;

    public Node MeetingPoint2;

    public AudioClip helloSound;
	private Monster Cr1;

    protected override void StartScenario() {
        hero = SpawnHero(Player.Human, HeroSpawn);

        StartCoroutine(MainScenario());
        StartCoroutine(Creep1());

        StartCoroutine(LoseCondition());
        StartCoroutine(WinCondition());

    }

    IEnumerator MainScenario() {
        yield break;
    }
		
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
			Spawn(MonsterKind.Scorpion, Player.Computer, SpawnPoint);
			Spawn(MonsterKind.ScorpionSmall, Player.Computer, SpawnPoint1);
			Spawn(MonsterKind.ScorpionSmall, Player.Computer, SpawnPoint2);
			Spawn(MonsterKind.ScorpionSmall, Player.Computer, SpawnPoint3);
			Spawn(MonsterKind.ScorpionSmall, Player.Computer, SpawnPoint4);
			Spawn(MonsterKind.ScorpionSmall, Player.Computer, SpawnPoint5);
			Spawn(MonsterKind.ScorpionSmall, Player.Computer, SpawnPoint6);
			Spawn(MonsterKind.ScorpionSmall, Player.Computer, SpawnPoint7);
			Spawn(MonsterKind.ScorpionSmall, Player.Computer, SpawnPoint8);
			Spawn(MonsterKind.ScorpionSmall, Player.Computer, SpawnPoint9);
			Spawn(MonsterKind.ScorpionSmall, Player.Computer, SpawnPoint10);
			// Cr1 is kept in a field because CR1HP and the patrol steps read it. The followers are
			// locals that are never touched again, so their AI is left as spawned.
			Cr1 = Spawn(MonsterKind.ElfArcherBoss, Player.Computer, null, false);
			Monster eS1 = Spawn(MonsterKind.ElfArcher, Player.Computer);
			eS1.Follow(Cr1.graphTraveler, 2f);
			Monster eS2 = Spawn(MonsterKind.ElfArcher, Player.Computer);
			eS2.Follow(Cr1.graphTraveler, 3f);
			Monster eS3 = Spawn(MonsterKind.ElfArcher, Player.Computer);	
			eS3.Follow(Cr1.graphTraveler, 4.5f);
			// The AI is turned off after the followers attach, and the patrol starts before any
			// wait, so Cr1 heads for MeetingPoint at once.
			Cr1.ai.Disable();
			Cr1.SetTargetNode(MeetingPoint);
			StartCoroutine("PatroleStep1");
			StartCoroutine(CR1HP());
			// Whichever ends first, this wait (argument 6) or CR1HP, enables the AI, and the other
			// repeats Enable later. The patrol chain keeps calling SetTargetNode until Cr1 dies.
			yield return StartCoroutine(WaitForHeroAppearsAt(Cr1, 6));
			Cr1.ai.Enable();
		}
		
		IEnumerator CR1HP () {
			yield return StartCoroutine(WaitForUnitHpLessPercent(Cr1.attackable, 0.99f));
			Cr1.ai.Enable();
		}

		/// <summary>
		/// Loop: arrive at MeetingPoint, pause 3 seconds, target MeetingPoint1, arrive, pause,
		/// target MeetingPoint, repeat. Each step checks Cr1.IsAlive only when it starts, and a
		/// step that finds Cr1 dead starts no next step.
		/// </summary>
		IEnumerator PatroleStep1 () {
			if (Cr1.IsAlive())
			{
				yield return StartCoroutine(WaitForUnitAppearsAt(Cr1, MeetingPoint, 3.0f));
				yield return new WaitForSeconds(3);
				StartCoroutine("PatroleStep2");
			}
			else
			{StopCoroutine("PatroleStep1");}
		}

		IEnumerator PatroleStep2 ()	{
			if (Cr1.IsAlive())
			{
				Cr1.SetTargetNode(MeetingPoint1);
				StartCoroutine("PatroleStep3");
				yield break;
			}
			else
			{StopCoroutine("PatroleStep2");}
		}

		IEnumerator PatroleStep3 () {
			if (Cr1.IsAlive())
			{
				yield return StartCoroutine(WaitForUnitAppearsAt(Cr1, MeetingPoint1, 3.0f));
				yield return new WaitForSeconds(3);
				StartCoroutine("PatroleStep4");}
			else
			{StopCoroutine("PatroleStep3");}
		}

		IEnumerator PatroleStep4 () {
			if (Cr1.IsAlive())
			{
				Cr1.SetTargetNode(MeetingPoint);
				StartCoroutine("PatroleStep1");
				yield break;
			}
			else
			{StopCoroutine("PatroleStep4");}
		}
		
}
