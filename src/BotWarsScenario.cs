/*
 * Runs a resource-unlimited battle where both sides spawn random units from fixed lists up to a
 * cap and cast their spell lists without pause. Destroyed buildings are rebuilt from their spawn
 * points every ten seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BotWarsScenario : NativeScenario
{
	protected override void StartScenario()
	{
		// 100000 of each resource is given up front to both players.
		The.Players.Human.Increase(ResourceType.Wood, 100000);
		The.Players.Human.Increase(ResourceType.Crystal, 100000);
		The.Players.Computer.Increase(ResourceType.Wood, 100000);
		The.Players.Computer.Increase(ResourceType.Crystal, 100000);
		
		StartCoroutine(AutoSpawn(30, Player.Human, new List<MonsterKind>{
			MonsterKind.RevoGirl,
			MonsterKind.SawMachine,
			MonsterKind.Hammer,
			MonsterKind.SteamoCopter,
			MonsterKind.Cannon,
			MonsterKind.SteamTank,
			MonsterKind.Airship,
		}));
		StartCoroutine(AutoSpawn(30, Player.Computer, new List<MonsterKind>{
			MonsterKind.Mastadont,
			MonsterKind.ElfArcher,
			MonsterKind.Scorpion,
			MonsterKind.Eagle,
			MonsterKind.Ent,
			MonsterKind.Druid,
			MonsterKind.Dragon,
		}));
		StartCoroutine(AutoCast(Player.Computer, new List<SpellKind>()
		{
			SpellKind.GlobalLightning,
			SpellKind.ChainLightning,
			SpellKind.BallLightning,
			SpellKind.Tornado,
			SpellKind.Blizzard,
			SpellKind.Earthquake,
			SpellKind.VolcanoEruption
		}));
		StartCoroutine(AutoCast(Player.Human, new List<SpellKind>()
		{
			SpellKind.CallTheBomb
		}));
		StartCoroutine(RespawnBuildings());
	}

	IEnumerator RespawnBuildings()
	{
		while (true)
		{
			foreach (BuildingSpawn spawn in The.gameLogic.buildingSpawns)
			{
				if (spawn.building == null)
				{
					spawn.ImmediateBuild(spawn.InitialBuilding, The.Players.GetPlayer(spawn.InitialPlayer));
				}
			}
			yield return new WaitForSeconds(10);
		}
	}

	IEnumerator ResGen(Player player)
	{
		while (true)
		{
			The.Players.GetPlayer(player).Increase(ResourceType.Wood, 100);
			The.Players.GetPlayer(player).Increase(ResourceType.Crystal, 100);
			yield return new WaitForSeconds(1);
		}
	}
	
	IEnumerator AutoCast(Player player, List<SpellKind> spells)
	{
		foreach (SpellKind spell in spells)
		{
			// Each spell is unlocked at level one and researched once before the cast loop begins.
			The.Players.GetPlayer(player).UnlockSpellForScene(spell, 1);
			The.Players.GetPlayer(player).ResearchSpell(spell, false);
		}
		while (true)
		{
			// Every spell is tried once per frame with a null target.
			foreach (SpellKind spell in spells)
			{
				Cast(spell, player, null);
			}
			yield return null;
		}
	}

	IEnumerator AutoSpawn(int count, Player player, List<MonsterKind> allowed)
	{
		int i = 0;
		while (true)
		{
			// Random.Range with integers excludes the upper bound, so any index into allowed can
			// be picked.
			MonsterKind next = allowed[Random.Range(0, allowed.Count)];
			MonsterConfig config = MonstersSetup.GetMonsterConfig(next);
			// With ten units or fewer the build-time and cooldown waits are skipped, so spawning
			// runs about one unit per frame until eleven exist.
			if (GetUnitCount(player) > 10)
				yield return new WaitForSeconds(config.BuildTime);
			// Holds at the cap: with count 30, nothing spawns while the player has 30 or more
			// units.
			while (GetUnitCount(player) >= count)
				yield return null;
			i++;
			Spawn(next, player);
			if (GetUnitCount(player) > 10)
				yield return new WaitForSeconds(config.BuildCooldown);
		}
	}
}
