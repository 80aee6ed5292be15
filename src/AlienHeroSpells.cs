/*
 * Holds the alien race's spell definitions as one public static list of SpellConfig objects built
 * with object initializers. Each entry sets only the properties it needs, so any it leaves out
 * keep SpellConfig's defaults. The list is mutable and shared by whatever reads it. Every
 * SpellKind here except EnergyWall also appears in MultiplayerSetup.AllowedSpells for the aliens,
 * and AlienShot is the aliens' single entry in MultiplayerSetup.InitialSpells.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds only the static list below, so nothing in it needs an instance.
/// </summary>
public class AlienHeroSpells
{
    /// <summary>
    /// After the first entry most spells share one shape: Ranged, TouchPhase.Ended, MaxFireAngle
    /// 360, CooldownDelay 3, CastTime 0, AttackRange 14 and Ground plus Flying categories.
    /// Replicate also targets OnFriend, costs 5 Energy and has GlobalCooldown 1. The next three
    /// cost 120 Wood with GlobalCooldown 0.3, and EnergyWall adds EffectDuration 10 and
    /// AttackRange2 15. StealUnit sets only damage 1, MinDamage 1, range 10 and its own
    /// DamageEffects. Plain numbers such as 3 or 0.3f are assigned to the same cooldown fields that
    /// the first entry fills with lfloat, so they convert implicitly.
    /// </summary>
    public static List<SpellConfig> Spells = new List<SpellConfig>
        {
            new SpellConfig
            {
                // This entry alone is flagged DefaultAttack and ShowInUI, may be cancelled and
                // cast while walking, and uses TouchPhase.Stationary. Its MaxFireAngle of 50 is
                // narrower than the 360 of the others. It costs 70 in the fourth GameResources
                // slot, and its cooldowns use the three-argument lfloat form. IncludeCategory is
                // an empty list rather than Ground and Flying.
                SpellKind       = SpellKind.AlienShot,
                SpellRange = SpellRange.Ranged,
                Race = Race.Aliens,
                ShowInUI        = true,

                CanCancelCast       = true,
                CanWalkAndCast  = true,
                RequiredTouchPhase = TouchPhase.Stationary,

                DefaultAttack = true,
                MaxFireAngle = 50,
                DamageEffects       = DamageEffect.Blood | DamageEffect.Sparks,

                CastCost        = new GameResources(0, 0, 0, 70),
                ResearchCost    = new GameResources(0, 0, 0, 0),

                Reqs = new Requirements(),

                AttackDamage  = 45,
                AttackRange   = 7,
                CooldownDelay = new lfloat(0.5f, -0.005f, 0),
                GlobalCooldown  = new lfloat(0.5f, -0.005f, 0),

                IncludeCategory = new List<UnitCategory>(){ }
            },

            new SpellConfig
            {
                SpellKind = SpellKind.StealUnit,
                Race = Race.Aliens,
                AttackDamage = 1,
                MinDamage = 1,
                AttackRange = 10,
                SpellRange = SpellRange.Ranged,
                DamageEffects = DamageEffect.StealUnitEffect
            },

            new SpellConfig
            {
                SpellKind = SpellKind.Replicate,
                Race = Race.Aliens,
                SpellRange = SpellRange.Ranged,
                Kind = SpellTarget.OnFriend,
                RequiredTouchPhase = TouchPhase.Ended,
                MaxFireAngle = 360,
                CastCost = new GameResources() { {ResourceType.Energy , 5 } },
                CooldownDelay = 3,
                CastTime = 0,
                GlobalCooldown = 1,
                AttackRange = 14,

                IncludeCategory = new List<UnitCategory>() {
                    UnitCategory.Ground, UnitCategory.Flying
                }
            },

            new SpellConfig
            {
                SpellKind = SpellKind.InstantReinforcements,
                Race = Race.Aliens,
                SpellRange = SpellRange.Ranged,
                RequiredTouchPhase = TouchPhase.Ended,
                MaxFireAngle = 360,
                CastCost = new GameResources() { {ResourceType.Wood , 120 } },
                CooldownDelay = 3,
                CastTime = 0,
                GlobalCooldown = 0.3f,
                AttackRange = 14,

                IncludeCategory = new List<UnitCategory>() {
                    UnitCategory.Ground, UnitCategory.Flying
                }
            },
            new SpellConfig
            {
                SpellKind = SpellKind.ReverseTeleportation,
                Race = Race.Aliens,
                SpellRange = SpellRange.Ranged,
                RequiredTouchPhase = TouchPhase.Ended,
                MaxFireAngle = 360,
                CastCost = new GameResources() { {ResourceType.Wood , 120 } },
                CooldownDelay = 3,
                CastTime = 0,
                GlobalCooldown = 0.3f,
                AttackRange = 14,

                IncludeCategory = new List<UnitCategory>() {
                    UnitCategory.Ground, UnitCategory.Flying
                }
            },
            new SpellConfig
            {
                SpellKind = SpellKind.EnergyWall,
                Race = Race.Aliens,
                SpellRange = SpellRange.Ranged,
                RequiredTouchPhase = TouchPhase.Ended,
                MaxFireAngle = 360,
                CastCost = new GameResources() { {ResourceType.Wood , 120 } },
                CooldownDelay = 3,
                EffectDuration = 10,
                AttackRange2 = 15,
                CastTime = 0,
                GlobalCooldown = 0.3f,
                AttackRange = 14,

                IncludeCategory = new List<UnitCategory>() {
                    UnitCategory.Ground, UnitCategory.Flying
                }
            }
        };
}
