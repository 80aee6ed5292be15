/*
 * Runs a level scenario that spawns only the hero and watches the default lose and win conditions.
 * Losing waits three seconds in cinematic mode before Lose; winning collects all resources, moves
 * monsters right and calls Win without delay.
 */
using System.Collections;
using UnityEngine;

internal class Nature24Scenario : NativeScenario {
	public Node HeroSpawn;

	public Node SpawnPoint;

	public Node SpawnPoint1;

	public Node SpawnPoint2;

	public Node MeetingPoint;

	public Node MeetingPoint1;

	public Node MeetingPoint2;

	public AudioClip helloSound;

	protected override void StartScenario() {
		hero = SpawnHero(Player.Human, HeroSpawn);
		StartCoroutine(MainScenario());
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
}
