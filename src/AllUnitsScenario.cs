/*
 * Builds a showcase scene that spawns one of every monster kind in a row along the edge from the
 * graph's left node to its right node, freezes them, and spins them in place. Tier-four units for
 * the three playable races go first, then every remaining kind grouped by race, and the added set
 * stops any kind from being spawned twice. Two custom spell buttons for the local player start a
 * cast or walk animation on every spawned monster at once. A coroutine then turns all of them
 * around the vertical axis without end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AllUnitsScenario : NativeScenario
{

	public Texture2D PlayIccon;
	/// <summary>
	/// Kinds already spawned; checked by both Add methods so a tier unit is not spawned again in
	/// its race group.
	/// </summary>
	HashSet<MonsterKind> added = new HashSet<MonsterKind>();
	/// <summary>
	/// Running position along the edge as a fraction of its length; Add advances it before and
	/// after each unit.
	/// </summary>
	float lastPos = 0;
	List<Monster> monsters = new List<Monster>();
	const float RotationSpeed = 60;

	protected override void StartScenario()
	{
		The.Players.Local.Vision.DisableFog();

		The.Players.Local.AddCustomSpell(CastAnimation, null, PlayIccon);
		The.Players.Local.AddCustomSpell(RunAnimation, null, PlayIccon);

		// Tier passes run before the race passes, so tier-four units sit first in the row.
		AddTierUnits(Race.Human);
		AddTierUnits(Race.Nature);
		AddTierUnits(Race.Aliens);

		AddRaceUnits(Race.Human);
		AddRaceUnits(Race.Nature);
		AddRaceUnits(Race.Aliens);
		AddRaceUnits(Race.Neutral);
		AddRaceUnits(Race.Effects);

		StartCoroutine(Rotate());
	}

	private void AddRaceUnits(Race race)
	{
		foreach (MonsterKind monsterKind in System.Enum.GetValues(typeof(MonsterKind)))
		{
			// MonsterKind.None is skipped because it names no unit.
			if (monsterKind != MonsterKind.None && !added.Contains(monsterKind))
			{
				MonsterConfig config = MonstersSetup.GetMonsterConfig(monsterKind);
				if (config.UnitConfig.Race == race)
					Add(monsterKind);
			}
		}
	}

	private void AddTierUnits(Race race)
	{
		foreach (MonsterKind monsterKind in TiersSetup.GetMonsters(race, 4)) 
		{
			if (!added.Contains(monsterKind))
			{
				MonsterConfig config = MonstersSetup.GetMonsterConfig(monsterKind);
				if (config.UnitConfig.Race == race)
					Add(monsterKind);
			}
		}
	}

	void CastAnimation()
	{
		foreach (Monster monster in monsters)
			if (monster.SpellContainer.DefaultSpell != null)
				StartCoroutine(CastAnimationCoroutine(monster, monster.SpellContainer.DefaultSpell));
	}

	IEnumerator CastAnimationCoroutine(Monster monster, Spell spell)
	{
			// Casting plays for the spell's CastTime, then shooting for its GlobalCooldown, then
			// both flags are cleared.
			monster.animator.Casting(spell.animatorSpellKind, true);
			yield return new WaitForSeconds(spell.config.CastTime);

			monster.animator.Casting(spell.animatorSpellKind, false);
			monster.animator.Shooting(spell.animatorSpellKind, true);
			yield return new WaitForSeconds(spell.config.GlobalCooldown);

			monster.animator.Shooting(spell.animatorSpellKind, false);
	}

	void RunAnimation()
	{
		foreach (Monster monster in monsters)
			StartCoroutine(RunAnimationCoroutine(monster));
	}

	IEnumerator RunAnimationCoroutine(Monster monster)
	{
		monster.animator.Walking = true;
		monster.animator.Idle = false;

		yield return new WaitForSeconds(5);

		monster.animator.Walking = false;
		monster.animator.Idle = true;
	}

	void Add(MonsterKind monsterKind)
	{
		added.Add(monsterKind);
		var m = Spawn(monsterKind, Player.Computer, The.AllGraph.Left, true, 1);
		monsters.Add(m);
		Edge e = The.AllGraph.Left.GetEdge(The.AllGraph.Right);

		// Half a slot is added before placing and half after, so each unit sits at the centre of
		// its own slot: an edge of length 100 and HalfWidth 0.75 gives 0.01 each side.
		lastPos += (0.25f + m.config.UnitLevelConfig.HalfWidth)/e.Length;
		m.graphTraveler.SetGraphPosition(new GraphPosition(e, The.AllGraph.Left, lastPos));

		if (m.ai != null)
			m.ai.Disable();
		// Units stay as static displays: AI, behaviour, movement and attackability are all
		// switched off.
		m.enabled = false;
		m.graphTraveler.enabled = false;
		m.attackable.enabled = false;
		lastPos += (0.25f + m.config.UnitLevelConfig.HalfWidth)/e.Length;
	}

	IEnumerator Rotate()
	{
		float angle = 0;
		foreach (Monster m in monsters)
			m.graphTraveler.enabled = false;
		while (true)
		{
			yield return null;
			// At 60 degrees per second a full turn takes six seconds, and every monster shares the
			// same angle.
			angle += Time.deltaTime * RotationSpeed;
			foreach (Monster m in monsters)
				m.transform.rotation = Quaternion.Euler(0, angle, 0);
		}
	}
}
