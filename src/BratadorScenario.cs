/*
 * Sets up a scripted scene: research is completed automatically and a hero is spawned. Two
 * coroutines then run side by side. MainScenario spawns a computer Eagle with one hit point and
 * then three very sturdy human Hammers, one second apart. RessurectHero loops for the rest of the
 * scene, bringing the hero back after each loss with a scripted cinematic.
 */
using System.Collections;
using UnityEngine;

public class BratadorScenario : NativeScenario
{
	public Node weaponDrop;
	public Transform weaponPrefab;
	protected override void StartScenario()
	{
		DevSetup.AutoResearch();
		var hero = SpawnHero(Player.Human);
		StartCoroutine(MainScenario());
		StartCoroutine(RessurectHero(hero));
	}

	/// <summary>
	/// Each pass waits for the default lose condition, then runs a cinematic: a respawn, a grenade,
	/// a steam shot, five seconds walking right and five walking left. Only then does it give
	/// control back and clear the hero's invulnerability.
	/// </summary>
	IEnumerator RessurectHero(Monster hero)
	{
		while (true)
		{
			yield return StartCoroutine(DefaultLoseCondition());

			The.ui.SetCinematicMode(true);

			yield return new WaitForSeconds(5);

			hero = SpawnHero(Player.Human);

			The.ui.CameraFollowHero(hero, 1f, 2);
			yield return StartCoroutine(CastSpellByHero(hero, SpellKind.Grenade));
			yield return new WaitForSeconds(3);
			yield return StartCoroutine(CastSpellByHero(hero, SpellKind.SteamShot));
			yield return new WaitForSeconds(2);

			// A fresh Timer bounds each walk; the hero gets one move command per frame until the
			// timer ends.
			var timer = new Timer(5);
			while (!timer.IsEnded())
			{
				The.Players.Local.MoveHero(GraphDirection.Right);

				yield return null;
			}
			timer = new Timer(5);
			while (!timer.IsEnded())
			{
				The.Players.Local.MoveHero(GraphDirection.Left);
				yield return null;
			}

			yield return new WaitForSeconds(5);

			The.ui.SetCinematicMode(false);

            hero.attackable.ClearInvul();
		}
	}

	IEnumerator MainScenario()
	{
        // With a single hit point the Eagle dies to any hit, while the Hammers below get 200000.
        Spawn(MonsterKind.Eagle, Player.Computer, null, false, null, true).attackable.SetMaxHpCinematic(1f);

        yield return new WaitForSeconds(1);

        Spawn(MonsterKind.Hammer, Player.Human, null, false, null, true).attackable.SetMaxHpCinematic(200000);
        yield return new WaitForSeconds(1);
        Spawn(MonsterKind.Hammer, Player.Human, null, false, null, true).attackable.SetMaxHpCinematic(200000);
        yield return new WaitForSeconds(1);
        Spawn(MonsterKind.Hammer, Player.Human, null, false, null, true).attackable.SetMaxHpCinematic(200000);
        yield return new WaitForSeconds(1);
	}
}
