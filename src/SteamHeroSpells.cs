/*
 * Declares the Human hero's spell configurations as a static list, which SpellsSetup's static
 * constructor adds to its SpellKind-keyed map after the alien and elf lists. The Reqs entries form
 * a research tree: SteamShot, SteamReload, JetPack and Healing need nothing, and Grenade and
 * SmokeGrenade each need SteamShot and JetPack at level 1. FlameThrower and Follow each need
 * Grenade and SmokeGrenade, CallTheBomb needs FlameThrower and Follow, and UltimateShot needs only
 * SteamShot. Healing and UltimateShot set no Race, so they keep SpellConfig's default, as does any
 * other field an initializer leaves out.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds only static data, reached through the Spells field. NotImplementedSpellConfig below is a
/// separate type with no entry in this list.
/// </summary>
public class SteamHeroSpells
{
	#region spell list
	/// <summary>
	/// Mutable public static state, built on first use of the type. SpellConfig is a class, so
	/// SpellsSetup.Spells shares these objects, and a change made through one reference shows
	/// through the other. On the path to CallTheBomb, the listed ResearchCost values add up to 750
	/// stone and 550 wood (JetPack 100/0, Grenade 100/50, SmokeGrenade 75/25, FlameThrower 125/125,
	/// Follow 50/50, CallTheBomb 300/300), and the ResearchTime values add up to 105
	/// (10+15+15+20+20+25). Grenade and CallTheBomb set AttackDamage to 0 and put their damage in
	/// SplashAttackDamage instead: 600 over radius 4, and 5000 over radius 8.
	/// </summary>
	public static List<SpellConfig> Spells=new List<SpellConfig>()
		{
			#region SteamShot
			new SpellConfig ()
			{
				// SteamShot is this list's DefaultAttack and costs 1 mana per cast. Its
				// CooldownDelay lfloat matches the elf Lightning entry, but its GlobalCooldown
				// lfloat has a second argument of -0.00125 where Lightning's has -0.0025.
				// SteamShot and SteamReload are the only entries with CanCancelCast. SteamReload
				// is the only entry marked Automatic; it targets friends, has an AttackRange of
				// 999 and leaves ShowInUI unset. Healing's CastCost uses the four-argument
				// positional GameResources constructor rather than named resources, and its
				// AttackDamage is 1000000.
				SpellKind = SpellKind.SteamShot,
				Race=Race.Human,
				SpellRange = SpellRange.Ranged,
				ShowInUI = true,
				CanCancelCast = true,
				CanWalkAndCast = true,
				RequiredTouchPhase = TouchPhase.Stationary,
				DefaultAttack = true,
				MaxFireAngle=50,
				DamageEffects = DamageEffect.Blood|DamageEffect.Sparks,
				CastCost = new GameResources (mana: 1),
				ResearchCost = new GameResources (mana: 0),
				Reqs = new Requirements(),
				AttackRange = 7,
				AttackDamage = 40,
				CooldownDelay = new lfloat(0.15f, -0.0025f, 0),
				GlobalCooldown = new lfloat(0.075f, -0.00125f, 0),
				IncludeCategory = new List<UnitCategory>(),
			},
			#endregion

			#region SteamReload
			new SpellConfig ()
			{
				SpellKind = SpellKind.SteamReload,
				Race = Race.Human,
				CanCancelCast = true,
				CanWalkAndCast = true,
				Kind = SpellTarget.OnFriend,
				Automatic = true,				
				MaxFireAngle = 360,
				CastCost = new GameResources (mana: 0),
				CastTime = 0.1f,
				ResearchCost = new GameResources(mana: 0),
				Reqs = new Requirements(),
				AttackRange = 999,
				CooldownDelay = 3,
				IncludeCategory = new List<UnitCategory> (),
			},
			#endregion
			#region JetPack
			new SpellConfig ()
			{
				SpellKind = SpellKind.JetPack,
				Race=Race.Human,
				SpellRange = SpellRange.Melee,
				ShowInUI = true,
				CanWalkAndCast = true,
				Kind = SpellTarget.OnFriend,
				MaxFireAngle=360,
				ResearchTime = 10,
				CastCost = new GameResources (mana: 0),
				ResearchCost = new GameResources (stone: 100),
				Reqs = new Requirements(), 
				AttackDamage = 40,
				AttackRange = 0,
				CastTime = 0,
				Duration = 7.5f,
				EffectDuration = 3,
				CooldownDelay = 15,
				GlobalCooldown = 0,
				Special1 = new lfloat(2, 0.1f, 0),
				IncludeCategory = new List<UnitCategory>()
				{
					UnitCategory.Ground
				},
			},	
			#endregion
			#region Grenade
			new SpellConfig ()
			{
				SpellKind = SpellKind.Grenade,
				Race=Race.Human,
				SpellRange = SpellRange.Ranged,
				ShowInUI = true,
				CanWalkAndCast = true,
				MaxFireAngle=45,
				ResearchTime = 15,
				RequiredTouchPhase = TouchPhase.Moved,
				DamageEffects = DamageEffect.Blood,
				ShortKey = KeyCode.G,
				CastCost = new GameResources (mana: 0),
				ResearchCost = new GameResources (stone: 100, wood:50),
				Reqs = new Requirements()
				{
					new SpellRequirement(SpellKind.SteamShot, level: 1),
					new SpellRequirement(SpellKind.JetPack, level: 1),
				},
				CastTime = 0,
				Duration = 2.5f,
				CooldownDelay = 20,
				AttackRange = 9,
				AttackRange2 = 9,
				SplashAttackRadius = 4,
				AttackDamage = 0,
				MinDamage = -1,
				SplashAttackDamage = 600,
				SplashMaxMonsterCount = 5,
				PunchSpeed = 13,
				PunchOffset = new Vector3(0, -3, 0),
				GlobalCooldown = 0.1f,
				IncludeCategory = new List<UnitCategory>()
				{
					UnitCategory.Ground
				},
			},	
			#endregion
			#region SmokeGrenade
			new SpellConfig ()
			{
				SpellKind = SpellKind.SmokeGrenade,
				Race=Race.Human,
				SpellRange = SpellRange.Ranged,
				ShowInUI = true,
				CanWalkAndCast = true,
				MaxFireAngle=45,								
				RequiredTouchPhase = TouchPhase.Moved,
				ShortKey = KeyCode.S,
				ResearchTime = 15,
				CastCost = new GameResources (mana: 0),
				ResearchCost = new GameResources (stone: 75, wood:25),
				Reqs = new Requirements()
				{
					new SpellRequirement(SpellKind.SteamShot, level: 1),
					new SpellRequirement(SpellKind.JetPack, level: 1),
				},
				CastTime = 0.1f,
				Duration = 5,
				CooldownDelay = 15,
				GlobalCooldown = 0.1f,
				EffectPower = 3,
				EffectDuration = 10,
				Special1 = 2,
				AttackRange = 7,
				IncludeCategory = new List<UnitCategory>()
				{
				},
				DisablePrediction = true,
			},	
			#endregion
			#region FlameThrower
			new SpellConfig ()
			{
				SpellKind = SpellKind.FlameThrower,
				Race=Race.Human,
				SpellRange = SpellRange.Ranged,
				ShortKey = KeyCode.C,
				ShowInUI = true,
				CanWalkAndCast = true,
				MaxFireAngle=30,
				ResearchTime = 20,
				RequiredTouchPhase = TouchPhase.Stationary,
				DamageEffects = DamageEffect.Blood,
				DamageKoef = new DamageBonus()
				{ 
					{ UnitCategory.Wooden, 2},
				},
				CastCost = new GameResources (mana: 0),
				ResearchCost = new GameResources (stone: 125, wood: 125),
				Reqs = new Requirements()
				{
					new SpellRequirement(SpellKind.Grenade, level: 1),
					new SpellRequirement(SpellKind.SmokeGrenade, level: 1),
				},
				AttackDamage = 200,
				EffectPower = 200,
				EffectDuration = 3,
				Duration = 5,
				CooldownDelay = 25,
				AttackRange = 10,
				CastTime = 0.2f,
				GlobalCooldown = 0.1f,
				SplashMaxMonsterCount = 99,
				IncludeCategory = new List<UnitCategory>()
				{
					UnitCategory.Ground
				},
			},			
			#endregion
			#region Follow
			new SpellConfig ()
			{
				SpellKind = SpellKind.Follow,
				Race=Race.Human,
				SpellRange = SpellRange.Ranged,
				ShowInUI = true,
				CanWalkAndCast = true,
				Kind = SpellTarget.OnFriend,
				ResearchTime = 20,
				CooldownDelay = 25,
				Duration = 10,
				CastCost = new GameResources (mana: 0),
				ResearchCost = new GameResources (stone: 50, wood: 50),
				Reqs = new Requirements()
				{
					new SpellRequirement(SpellKind.Grenade, level: 1),
					new SpellRequirement(SpellKind.SmokeGrenade, level: 1),
				},
				AttackRange = 15,
				AttackRange2 = 15,
				EffectPower = 2,
				Special1 = 2,
				IncludeCategory = new List<UnitCategory>()
				{ UnitCategory.Ground, UnitCategory.Flying},
			},			
			#endregion
			#region Call The Bomb
			new SpellConfig ()
			{
				SpellKind = SpellKind.CallTheBomb,
				Race=Race.Human,
				SpellRange = SpellRange.Melee,
				RequiredTouchPhase = TouchPhase.Moved,
				ShowInUI = true,
				CanWalkAndCast = true,
				MaxFireAngle=360,						
				ResearchTime = 25,
				DamageEffects = DamageEffect.Blood,
				CastCost = new GameResources (mana: 0),
				ResearchCost = new GameResources (stone: 300, wood: 300),
				Reqs = new Requirements()
				{
					new SpellRequirement(SpellKind.FlameThrower, level: 1),
					new SpellRequirement(SpellKind.Follow, level: 1),
				},
				CastTime = 0.1f,
				Duration = 0.5f,
				EffectDuration = 3,
				CooldownDelay = 30,
				AttackDamage = 0,
				AttackRange = 10,
				AttackRange2 = 0.1f,
				SplashAttackRadius = 8,
				SplashAttackDamage = 5000,
				PunchSpeed = 25,
				PunchOffset = new Vector3(0, -3, 0),
				GlobalCooldown = 0.1f,
				IncludeCategory = new List<UnitCategory>(),
			},			
			#endregion
			#region Healing
			new SpellConfig ()
			{
				SpellKind = SpellKind.Healing,
				SpellRange = SpellRange.Ranged,
				Reqs = new Requirements(),
				CanWalkAndCast = true,
				Kind = SpellTarget.OnFriend,
				MaxFireAngle=90,
				CastCost = new GameResources (0, 0, 100, 0),
				AttackDamage = 1000000,
				CooldownDelay = 2,
				Duration = 0.5f,
				CastTime = 0,
				EffectDuration = 0,
				EffectPower = 0,
			},			
			#endregion
			#region Ultimate shot
			new SpellConfig ()
			{
				SpellKind = SpellKind.UltimateShot,
				SpellRange = SpellRange.Ranged,
				ShowInUI = true,
				MaxFireAngle=90,
				DamageEffects = DamageEffect.Blood,
				CastCost = new GameResources (stone: 75),
				ResearchCost = new GameResources (stone: 75),
				Reqs = new Requirements()
				{
					new SpellRequirement(SpellKind.SteamShot, level: 1),
				},
				ResearchTime = 5,
				AttackDamage = 150,
				CooldownDelay = 4,
				AttackRange = 10,
				CastTime = 0.1f,
				SplashAttackRadius = 1,
				SplashMaxMonsterCount = 3,
				GlobalCooldown = 0.3f,
				IncludeCategory = new List<UnitCategory>()
			},			
			#endregion
		};
	#endregion
}

/// <summary>
/// Adds no members, so an instance carries only SpellConfig's defaults and differs from a plain
/// SpellConfig only in its type.
/// </summary>
public class NotImplementedSpellConfig:SpellConfig
{
}
