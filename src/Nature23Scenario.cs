/*
 * Runs a level scenario. It spawns the hero, hostile scorpions, two allied hammers, an allied
 * cannon that does not move and an allied steam tank, then watches the lose and win conditions.
 * The tank starts with its AI off and shuttles between MeetingPoint and MeetingPoint1 through four
 * coroutines, each started by name from the one before. Its AI switches on when
 * WaitForHeroAppearsAt finishes or when its health falls below 99 percent. Losing waits three
 * seconds in cinematic mode before Lose; winning collects resources, moves monsters right and
 * calls Win at once.
 */
using System.Collections;
using UnityEngine;

internal class Nature23Scenario : NativeScenario {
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

	private IEnumerator MainScenario() {
		yield break;
	}

	private IEnumerator LoseCondition() {
		yield return StartCoroutine(DefaultLoseCondition());
		The.ui.SetCinematicMode(true);
		yield return new WaitForSeconds(3f);
		Lose();
	}

	private IEnumerator WinCondition() {
		yield return DefaultWinCondition();
		The.ui.SetCinematicMode(true);
		GameLogic.CollectAllResources();
		The.ui.SetGoal("Good game!");
		MoveAllMonstersToRight();
		Win();
	}

	private IEnumerator Creep1() {
		Spawn(MonsterKind.ScorpionSmall, Player.AgainstAll, SpawnPoint);
		Spawn(MonsterKind.ScorpionSmall, Player.AgainstAll, SpawnPoint1);
		Spawn(MonsterKind.ScorpionSmall, Player.AgainstAll, SpawnPoint2);
		Spawn(MonsterKind.ScorpionSmall, Player.AgainstAll, SpawnPoint3);
		Spawn(MonsterKind.ScorpionSmall, Player.AgainstAll, SpawnPoint4);
		Spawn(MonsterKind.ScorpionSmall, Player.AgainstAll, SpawnPoint5);
		Spawn(MonsterKind.ScorpionSmall, Player.AgainstAll, SpawnPoint6);
		Spawn(MonsterKind.ScorpionSmall, Player.AgainstAll, SpawnPoint7);
		Spawn(MonsterKind.ScorpionSmall, Player.AgainstAll, SpawnPoint8);
		Spawn(MonsterKind.ScorpionSmall, Player.AgainstAll, SpawnPoint9);
		Spawn(MonsterKind.Scorpion, Player.AgainstAll, SpawnPoint9);
		Spawn(MonsterKind.Scorpion, Player.AgainstAll, SpawnPoint7);
		Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint10);
		Spawn(MonsterKind.Hammer, Player.ComputerAlly, SpawnPoint11);
		// Spawned with the extra false argument and given simple AI with AllowMove off, so the
		// cannon stays at SpawnPoint12.
		Monster katjusha = Spawn(MonsterKind.CannonSmall, Player.ComputerAlly, SpawnPoint12, false);
		katjusha.SetSimpleAi();
		katjusha.ai.AllowMove = false;
		katjusha.ai.Enable();
		// Spawned with no node and its AI disabled, so only SetTargetNode steers it toward
		// MeetingPoint until one of the triggers below enables the AI.
		Cr1 = Spawn(MonsterKind.SteamTankSmall, Player.ComputerAlly, null, false);
		Cr1.ai.Disable();
		Cr1.SetTargetNode(MeetingPoint);
		// Started by name so each step can be stopped by the same name. Steps 1 and 3 wait for
		// arrival plus 3 s, and steps 2 and 4 switch the target, so while alive the tank cycles
		// MeetingPoint, MeetingPoint1, MeetingPoint.
		StartCoroutine("PatroleStep1");
		StartCoroutine(CR1HP());
		// This wait and CR1HP can each enable the AI; whichever finishes later just calls Enable
		// again.
		yield return base.StartCoroutine(WaitForHeroAppearsAt(Cr1, 5f));
		Cr1.ai.Enable();
	}

	private IEnumerator CR1HP() {
		yield return StartCoroutine(WaitForUnitHpLessPercent(Cr1.attackable, 0.99f));
		Cr1.ai.Enable();
	}

	private IEnumerator PatroleStep1() {
		// When the tank is dead, the chain ends here and no further step starts.
		if (Cr1.IsAlive()) {
			yield return StartCoroutine(WaitForUnitAppearsAt(Cr1, MeetingPoint, 3f));
			yield return new WaitForSeconds(3f);
			StartCoroutine("PatroleStep2");
		} else {
			StopCoroutine("PatroleStep1");
		}
	}

	private IEnumerator PatroleStep2() {
		if (Cr1.IsAlive()) {
			Cr1.SetTargetNode(MeetingPoint1);
			StartCoroutine("PatroleStep3");
			yield break;
		}
		else
		{
			StopCoroutine("PatroleStep2");
		}
	}

	private IEnumerator PatroleStep3() {
		if (Cr1.IsAlive()) {
			yield return StartCoroutine(WaitForUnitAppearsAt(Cr1, MeetingPoint1, 3f));
			yield return new WaitForSeconds(3f);
			StartCoroutine("PatroleStep4");
		} else {
			StopCoroutine("PatroleStep3");
		}
	}

	private IEnumerator PatroleStep4() {
		if (Cr1.IsAlive()) {
			Cr1.SetTargetNode(MeetingPoint);
			StartCoroutine("PatroleStep1");
			yield break;
		}
		else
		{
			StopCoroutine("PatroleStep4");
		}
    }
}
