/*
 * Declares the Nature race's spell configurations as one static list of SpellConfig objects built
 * with object initializers. SpellsSetup's static constructor adds each entry to its
 * SpellKind-keyed map, so each SpellKind here is the key GetSpellConfig later looks up. Entries
 * name their prerequisites through Reqs, forming a research chain: Lightning and ChainLightning
 * need nothing, BallLightning and Tornado each need both of those at level 1, Blizzard and
 * Earthquake each need BallLightning and Tornado, and VolcanoEruption needs Blizzard and
 * Earthquake. Any field an initializer leaves out keeps SpellConfig's default.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Has no instance members, so everything is reached through the static Spells list. All three hero
/// lists end up in one map keyed by SpellKind, so a new entry needs a SpellKind not already used
/// here or in the other two lists.
/// </summary>
public class ElfSpells
{
	#region spell list
	/// <summary>
	/// Built once when the type is first used, and kept as mutable public static state. SpellConfig
	/// is a class, so SpellsSetup.Spells holds these same objects, and a change made through either
	/// reference shows in both. On the path to VolcanoEruption, the listed ResearchCost values add
	/// up to 950 stone and 675 wood (ChainLightning 100/0, BallLightning 75/75, Tornado 100/50,
	/// Blizzard 175/50, Earthquake 250/250, VolcanoEruption 250/250). The ResearchTime values on
	/// that path add up to 105 (10+15+15+20+20+25).
	/// </summary>
	public static List<SpellConfig> Spells=new List<SpellConfig>()
		{
			#region Global lightning
			new SpellConfig ()
			{
				// GlobalLightning sets no Reqs, CastCost or ResearchCost, so all three keep
				// SpellConfig's defaults, while Lightning sets all three. Its AttackRange of 1000
				// and damage of 190 compare with 8 and 40 on Lightning, the default attack, though
				// both bind ShortKey L. Earthquake also has a range of 1000. It is the only entry
				// in this list with FriendlyFire, DisablePrediction and a DamageKoef, which pairs
				// Hero with 0.5.
				SpellKind = SpellKind.GlobalLightning,
				Race=Race.Nature,
				SpellRange = SpellRange.Ranged,
				ShortKey = KeyCode.L,
				ShowInUI = true,
				MaxFireAngle=90,
				DamageEffects = DamageEffect.Blood|DamageEffect.Sparks,
				AttackDamage = 190,
				CooldownDelay = 10,
				AttackRange = 1000,
				CastTime = 0,
				GlobalCooldown = 0.1f,
				EffectDuration = 0.25f,
				IncludeCategory = new List<UnitCategory>(),
			},
			#endregion	

			#region Lightning
			new SpellConfig ()
			{
				SpellKind = SpellKind.Lightning,
				Race=Race.Nature,
				SpellRange = SpellRange.Ranged,
				RequiredTouchPhase = TouchPhase.Stationary,
				ShortKey = KeyCode.L,
				ShowInUI = true,
				CanWalkAndCast = true,
				DefaultAttack = true,
				MaxFireAngle=20,
				DamageEffects = DamageEffect.Blood|DamageEffect.Sparks,
				AttackDamage = 40,
				AttackDamageByHeroLevel = new lfloat (0, 0, 0),
				CooldownDelay = new lfloat(0.15f, -0.0025f, 0),
				GlobalCooldown = new lfloat(0.075f, -0.0025f, 0),
				AttackRange = 8,
				CastCost = new GameResources (mana: 6),
				CastTime = 0,
				EffectDuration = 0.3f,
				IncludeCategory = new List<UnitCategory>(),
				ResearchCost = new GameResources(),
				Reqs = new Requirements(),
			},
			#endregion

			#region Chain Lightning
			new SpellConfig ()
			{
				SpellKind = SpellKind.ChainLightning,
				Race=Race.Nature,
				SpellRange = SpellRange.Ranged,
				ShortKey = KeyCode.C,
				Reqs = new Requirements(),
				ShowInUI = true,
				CanWalkAndCast = true,
				MaxFireAngle=90,
				DamageEffects = DamageEffect.Blood,
				RequiredTouchPhase = TouchPhase.Moved,
				ResearchTime = 10,
				CastCost = new GameResources (mana: 25),
				ResearchCost = new GameResources (stone: 100),
				AttackDamage = 250,
				CooldownDelay = 15,
				AttackRange = 10,
				CastTime = 0,
				GlobalCooldown = 0.1f,
				SplashMaxMonsterCount = 5,
				Special1 = 0.8f,
				SplashAttackRadius = 4,
				IncludeCategory = new List<UnitCategory>(),
			},			
			#endregion

			#region Ball Lighting
			new SpellConfig ()
			{
				SpellKind = SpellKind.BallLightning,
				Race=Race.Nature,
				SpellRange = SpellRange.Ranged,
				ShowInUI = true,
				Reqs = new Requirements()
				{
					new SpellRequirement(SpellKind.Lightning, level: 1),
					new SpellRequirement(SpellKind.ChainLightning, level: 1),
				},
				CanWalkAndCast = true,
				MaxFireAngle=90,
				DamageEffects = DamageEffect.Blood,
				ResearchTime = 15,
				CastCost = new GameResources (mana: 50),
				ResearchCost = new GameResources (stone: 75, wood:75),
				CooldownDelay = 20,
				AttackRange = 1,
				CastTime = 0,
				GlobalCooldown = 0.1f,
				AttackDamage = 100,
				EffectDuration = 10,
				Special1 = 0,
				AttackRange2 = 10,
				IncludeCategory = new List<UnitCategory>(),
			},			
			#endregion

			#region Tornado
			new SpellConfig ()
			{
				SpellKind = SpellKind.Tornado,
				Race=Race.Nature,
				SpellRange = SpellRange.Melee,
				RequiredTouchPhase = TouchPhase.Moved,
				ShowInUI = true,
				Reqs = new Requirements()
				{
					new SpellRequirement(SpellKind.Lightning, level: 1),
					new SpellRequirement(SpellKind.ChainLightning, level: 1),
				},
				CanWalkAndCast = true,
				MaxFireAngle=180,											
				DamageEffects = DamageEffect.Blood,
				ResearchTime = 15,
				CastCost = new GameResources (mana: 50),
				ResearchCost = new GameResources (stone: 100, wood: 50),
				CastTime = 0,
				Duration = 5,
				CooldownDelay = 20,
				GlobalCooldown = 0.1f,
				ExcludeCategory = new List<UnitCategory>(){ UnitCategory.Hero, UnitCategory.Massive, UnitCategory.Building, UnitCategory.Invul },
				IncludeCategory = new List<UnitCategory>(){ UnitCategory.Ground, UnitCategory.Flying },
				AttackRange = 10,
				AttackRange2 = 2,
			},			
			#endregion

			#region Blizzard
			new SpellConfig ()
			{
				SpellKind = SpellKind.Blizzard,
				Race=Race.Nature,
				SpellRange = SpellRange.Ranged,
				ShowInUI = true,
				Reqs = new Requirements()
				{
					new SpellRequirement(SpellKind.BallLightning, level: 1),
					new SpellRequirement(SpellKind.Tornado, level: 1),
				},						
				CanWalkAndCast = true,
				MaxFireAngle=45,												
				ResearchTime = 20,
				RequiredTouchPhase = TouchPhase.Moved,
				DamageEffects = DamageEffect.Sparks,
				CastCost = new GameResources (mana: 75),
				ResearchCost = new GameResources (stone: 175, wood: 50),
				CastTime = 0.5f,
				Duration = 100,
				EffectPower = 0,
				EffectDuration = 10,
				CooldownDelay = 25,
				AttackRange = 9,
				AttackRange2 = 8,
				AttackDamage=100,
				GlobalCooldown = 0.1f,
				IncludeCategory = new List<UnitCategory>(){ UnitCategory.Ground },
				ExcludeCategory = new List<UnitCategory>(){ UnitCategory.Building, UnitCategory.Hero, UnitCategory.Invul },
			},			
			#endregion
			#region Earthquake
			new SpellConfig ()
			{
				SpellKind = SpellKind.Earthquake,
				Race=Race.Nature,
				SpellRange = SpellRange.Ranged,
				ShowInUI = true,
				Reqs = new Requirements()
				{
					new SpellRequirement(SpellKind.BallLightning, level: 1),
					new SpellRequirement(SpellKind.Tornado, level: 1),
				},
				DamageKoef = new DamageBonus()
				{
					{ UnitCategory.Hero, 0.5f },
				},
				CanWalkAndCast = true,
				DisablePrediction = true,
				FriendlyFire = true,
				ResearchTime = 20,
				RequiredTouchPhase = TouchPhase.Moved,
				CastCost = new GameResources (mana: 75),
				ResearchCost = new GameResources (stone: 250, wood: 250),
				CastTime = 1f,
				Duration = 5,
				MaxFireAngle=20,												
				CooldownDelay = 25,
				AttackRange = 1000,
				AttackDamage=100,
				GlobalCooldown = 0.1f,
				ExcludeCategory = new List<UnitCategory>(){ UnitCategory.MainBuilding, UnitCategory.Invul },
				IncludeCategory = new List<UnitCategory>(){ UnitCategory.Ground },				
			},						
			#endregion
			#region VolcanoEruption
			new SpellConfig ()
			{
				SpellKind = SpellKind.VolcanoEruption,
				Race=Race.Nature,
				SpellRange = SpellRange.Ranged,
				ShowInUI = true,
				Reqs = new Requirements()
				{
					new SpellRequirement(SpellKind.Blizzard, level: 1),
					new SpellRequirement(SpellKind.Earthquake, level: 1),
				},						
				CanWalkAndCast = true,
				ResearchTime = 25,
				RequiredTouchPhase = TouchPhase.Moved,
				DamageEffects = DamageEffect.Blood,
				CastCost = new GameResources (mana: 100),
				ResearchCost = new GameResources (stone: 250, wood: 250),
				CastTime = 0f,
				Duration = 1f,
				CooldownDelay = 30,
				AttackRange = 8,
				AttackRange2= 2,
				AttackDamage=500,
				GlobalCooldown = 0.1f,
				IncludeCategory = new List<UnitCategory>(){ UnitCategory.Ground },
			},			
			#endregion
		};
	#endregion
}
