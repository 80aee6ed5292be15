/*
 * Merges the alien, elf and steam hero spell lists into one map keyed by SpellKind inside a static
 * constructor, which runs before any member is first used, and answers lookups from that map. On a
 * miss, GetSpellConfig logs a message and falls back to null, and GetMaxLevel logs and falls back
 * to 1. GetSpellLevelConfig indexes the map directly and hands the level work to
 * SpellConfig.MakeLevel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SpellsSetup
{
	#region spell list
	public static Dictionary<DifficultyLevel, Dictionary<SpellKind, Map<MonsterKind, Dictionary<int, SpellLevelConfig>>>>
		SpellLevelCache = new Dictionary<DifficultyLevel, Dictionary<SpellKind, Map<MonsterKind, Dictionary<int, SpellLevelConfig>>>>();

	public static Map<SpellKind, SpellConfig> Spells = new Map<SpellKind, SpellConfig>();

	static SpellsSetup()
	{
		// Entries go into the map in this order: alien first, elf second, steam last.
		AddSpells(AlienHeroSpells.Spells);
		AddSpells(ElfSpells.Spells);
		AddSpells(SteamHeroSpells.Spells);
	}

	public static SpellConfig GetSpellConfig(SpellKind spellKind)
	{
		SpellConfig result;
		if (Spells.TryGetValue(spellKind, out result))
		{
			return result;
		}

		Debug.Log(string.Format("Cannot find spell {0} config", spellKind));
		return null;
	}


	public static int GetMaxLevel(SpellKind spellKind)
	{
		SpellConfig v;
		if (Spells.TryGetValue(spellKind, out v))
			return v.MaxLevel;
		Debug.Log(string.Format("Cannot find spell {0} max level", spellKind));
		// A missing kind yields 1, not 0.
		return 1;
	}

	public static SpellLevelConfig GetSpellLevelConfig(SpellKind spellKind, MonsterKind monsterKind, int level, int? monsterLevel = null)
	{
		return GetSpellLevelConfig(spellKind, monsterKind, Spells[spellKind], level, monsterLevel);
	}


	public static SpellLevelConfig GetSpellLevelConfig(SpellKind spellKind, MonsterKind monsterKind, SpellConfig spellConfig, int spellLevel, int? monsterLevel = null)
	{
		return spellConfig.MakeLevel(spellLevel, monsterLevel);
	}

	private static void AddSpells(IEnumerable<SpellConfig> spells)
	{
		foreach (var spell in spells)
			Spells.Add(spell.SpellKind, spell);
	}

	/// <summary>
	/// Preset bases for other configs. Both target enemies, count as default attacks and use blood
	/// effects. They differ in range type and in MaxFireAngle, which is 10 for ranged and 45 for
	/// melee.
	/// </summary>
	[Serializable]
	public class DefaultRangedAttack : SpellConfig
	{
		public DefaultRangedAttack()
		{
			SpellRange = SpellRange.Ranged;
			Kind = SpellTarget.OnEnemy;
			DefaultAttack = true;
			MaxFireAngle = 10;
			DamageEffects = DamageEffect.Blood;
		}
	}

	[Serializable]
	public class DefaultMeleeAttack : SpellConfig
	{
		public DefaultMeleeAttack()
		{
			SpellRange = SpellRange.Melee;
			Kind = SpellTarget.OnEnemy;
			DefaultAttack = true;
			MaxFireAngle = 45;
			DamageEffects = DamageEffect.Blood;
		}
	}
	#endregion
}
