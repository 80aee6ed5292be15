/*
 * Runs a tutorial level with two one-way roads. After the hero reaches the crossroad, Way1 and
 * Way2 wait in parallel, and the first road the hero enters stops the other. In cinematic mode the
 * hero is then walked right to that road's exit while a helper teleports him from TeleportIn to
 * TeleportOut. A matching BackTop coroutine walks him left and teleports him back, then restarts
 * both Way coroutines. The level is won 300 seconds after the crossroad is reached.
 */
using System.Collections;
using UnityEngine;

class special_levelscenario : Tutorial
{
	public Node HeroSpawn;

	public Node CrossRoad1;
	public Node Road1;
	public Node TeleportIn1;
	public Node TeleportOut1;
	public Node Exit1;
	public Node BackToTop1;
	public Node Back1;

	public Node Road2;
	public Node TeleportIn2;
	public Node TeleportOut2;
	public Node Exit2;
	public Node BackToTop2;
	public Node Back2;

	public AudioClip helloSound;

	Monster girl;
	public bool GirlRun;

	protected override void StartScenario()
	{
		hero = SpawnHero(Player.Human, HeroSpawn);
		StartCoroutine(MainScenario());
	}

	IEnumerator MainScenario()
	{
		yield return StartCoroutine(WaitForHeroAppearsAt(CrossRoad1, 2f));
		// Starting by name lets the other branches stop these with StopCoroutine(string), which in
		// Unity reaches only coroutines started by their string name.
		StartCoroutine("Way1");
		StartCoroutine("Way2");
		yield return new WaitForSeconds(300);
		Win();
	}

	IEnumerator Way1()
	{
		yield return StartCoroutine(WaitForHeroAppearsAt(Road1, 2f));
		The.ui.SetCinematicMode(true);
		StartCoroutine("Road1Use");
		StopCoroutine("Way2");
		// Moves the hero one step per frame until he is within 2 units of the exit.
		while (Vector3.Distance(Exit1.transform.position, hero.transform.position) > 2)
		{
			The.Players.Local.MoveHero(GraphDirection.Right);

			yield return null;
		}
		The.ui.SetCinematicMode(false);

		// Stops the teleport watcher in case the hero reached the exit without passing
		// TeleportIn1.
		StopCoroutine("Road1Use");
		StartCoroutine("BackTop1");
	}

	IEnumerator Road1Use()
	{
		yield return StartCoroutine(WaitForHeroAppearsAt(TeleportIn1, 2f));
		// Moves the hero straight to a graph position at the paired node.
		hero.graphTraveler.SetGraphPosition(TeleportOut1.GetAnyGraphPosition());
	}

	IEnumerator Way2()
	{
		yield return StartCoroutine(WaitForHeroAppearsAt(Road2, 2f));
		The.ui.SetCinematicMode(true);
		StartCoroutine("Road2Use");
		StopCoroutine("Way1");
		while (Vector3.Distance(Exit2.transform.position, hero.transform.position) > 2)
		{
			The.Players.Local.MoveHero(GraphDirection.Right);

			yield return null;
		}
		The.ui.SetCinematicMode(false);

		StopCoroutine("Road2Use");
		StartCoroutine("BackTop2");
	}

	IEnumerator Road2Use()
	{
		yield return StartCoroutine(WaitForHeroAppearsAt(TeleportIn2, 2f));
		hero.graphTraveler.SetGraphPosition(TeleportOut2.GetAnyGraphPosition());
	}

	IEnumerator BackTop1()
	{
		StopCoroutine("Wa1");
		yield return StartCoroutine(WaitForHeroAppearsAt(BackToTop1, 2f));
		The.ui.SetCinematicMode(true);
		StartCoroutine("BackRoad1Use");
		while (Vector3.Distance(Back1.transform.position, hero.transform.position) > 2)
		{
			The.Players.Local.MoveHero(GraphDirection.Left);

			yield return null;
		}
		The.ui.SetCinematicMode(false);
		StopCoroutine("BackRoad1Use");
		// Restarting both branches lets the hero choose a road again on the next visit.
		StartCoroutine("Way1");
		StartCoroutine("Way2");
	}

	IEnumerator BackRoad1Use()
	{
		yield return StartCoroutine(WaitForHeroAppearsAt(TeleportOut1, 2f));
		hero.graphTraveler.SetGraphPosition(TeleportIn1.GetAnyGraphPosition());
	}

	IEnumerator BackTop2()
	{
		StopCoroutine("Wa2");
		yield return StartCoroutine(WaitForHeroAppearsAt(BackToTop2, 2f));
		The.ui.SetCinematicMode(true);
		StartCoroutine("BackRoad2Use");
		while (Vector3.Distance(Back2.transform.position, hero.transform.position) > 2)
		{
			The.Players.Local.MoveHero(GraphDirection.Left);

			yield return null;
		}
		The.ui.SetCinematicMode(false);
		StopCoroutine("BackRoad2Use");
		StartCoroutine("Way1");
		StartCoroutine("Way2");
	}

	IEnumerator BackRoad2Use()
	{
		yield return StartCoroutine(WaitForHeroAppearsAt(TeleportOut2, 2f));
		// Sends the hero back the other way through the same teleport pair.
		hero.graphTraveler.SetGraphPosition(TeleportIn2.GetAnyGraphPosition());
	}
}
