/*
 * Builds a fixed catalogue of unit definitions, one per MonsterKind configured here, and serves
 * lookups on it by kind. The static constructor creates each MonsterConfig with its UnitConfig,
 * its SpellConfig list, an optional DeathSpell and its Requirements. It adds them to a list in
 * declaration order and then indexes that list into the Monsters dictionary, which every public
 * method reads. GetMonsterConfig, GetOriginalMonsterConfig and GetMaxLevel return an entry or its
 * MaxLevel, and log through Unity's Debug.LogError when a kind is absent. Per-level data comes
 * from handing an entry and a level to MonsterConfig.MakeLevel. OverrideAggroMemory briefly
 * changes the shared entry's AggroMemory around that call and then restores it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Static, so the catalogue exists once for the whole process. MonsterConfig is a reference type,
/// since the lookups can return null, so the entries handed out are the stored objects themselves.
/// A change a caller makes to a returned MonsterConfig is therefore seen by every later caller of
/// any method here, which is why OverrideAggroMemory writes back what it changes.
/// </summary>
public static class MonstersSetup
{
    static Dictionary<DifficultyLevel, Dictionary<MonsterKind, Dictionary<int, MonsterLevelConfig>>>
        MonsterLevels = new Dictionary<DifficultyLevel, Dictionary<MonsterKind, Dictionary<int, MonsterLevelConfig>>>();
    
    /// <summary>
    /// Lookup keyed by MonsterKind, assigned once at the end of the static constructor; every
    /// public method reads only this field. Because ToDictionary builds it, each kind maps to
    /// exactly one entry, and its values are the same objects held in MonsterList.
    /// </summary>
    static Dictionary<MonsterKind, MonsterConfig> Monsters;
    /// <summary>
    /// The entries in the order they were added; within this class it is read only to build
    /// Monsters.
    /// </summary>
    static List<MonsterConfig> MonsterList;
    
    /// <summary>
    /// The C# runtime runs this once, before the first use of any member of the class, so every
    /// lookup sees the full catalogue. The body is almost entirely object construction. An
    /// exception thrown anywhere in it, including from the final ToDictionary, leaves the class
    /// unusable: every later access raises TypeInitializationException.
    /// </summary>
    static MonstersSetup()
    {
        // Local list filled in order and published to the static fields only after the last entry
        // is added, so neither field ever holds a partly built catalogue.
        var monsterList = new List<MonsterConfig>();
        // Relies entirely on AbstractSteamHero for its settings. Only MonsterKind is assigned, so
        // unit stats, spells, costs and requirements are whatever that type initialises.
        monsterList.Add(new AbstractSteamHero { MonsterKind = MonsterKind.SteamHero });
        // Same type as the previous entry under another kind. An object initializer runs after the
        // constructor, so assigning SpellConfig here replaces whatever spell list
        // AbstractSteamHero sets up with this one-spell list, while every other member keeps that
        // type's values.
        monsterList.Add(new AbstractSteamHero { MonsterKind = MonsterKind.SteamHeroEnemy, SpellConfig = new List<SpellConfig>
        {
            new SpellConfig
            {
                // SteamReload is set with Kind OnFriend, Race Human, Automatic and CanCancelCast
                // both true, and CanWalkAndCast true. Its AttackRange of 999 is far beyond any
                // other AttackRange in this file, where the next largest is the 15 of the cannon
                // spells. CastCost and ResearchCost are all zeros, CooldownDelay is 3 and CastTime
                // 0.1. IncludeCategory is an empty list rather than a list of categories.
                SpellKind = SpellKind.SteamReload,
                Race = Race.Human,
                CanCancelCast = true,
                CanWalkAndCast = true,
                Kind = SpellTarget.OnFriend,
                Automatic = true,
                MaxFireAngle = 360,
                CastCost = new GameResources(0, 0, 0, 0),
                CastTime = 0.1f,
                ResearchCost = new GameResources(0, 0, 0, 0),
                Reqs = new Requirements(),
                AttackRange = 999f,
                CooldownDelay = 3f,
                IncludeCategory = new List<UnitCategory>()
            }
        }});


        // Entry-level Human unit with an empty Requirements list, BuildCooldown 5 and a BuyCost
        // equal to its ResearchCost of (60, 0, 0, 0). SteamoCopter, SawMachine, SawMachineSmall,
        // SawMachineBoss, SawMachineCrystal and SteamoCopterBoss all name it, with Hammer, in
        // their Requirements. RevoGirlSmall repeats every figure here except Race and the
        // MinZ/MaxZ pair.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.RevoGirl,
            BuildCooldown = 5,
            BuyCost = new GameResources(60, 0, 0, 0),
            ResearchCost = new GameResources(60, 0, 0, 0),
            Reqs = new Requirements(),
            UnitConfig = new UnitConfig
            {
                ResearchTime = 10f,
                MaxHP = 250,
                Armor = 0,
                Mass = 150,
                PunchResistance = 0.5f,
                RotationSpeed = 5f,
                Speed = 2f,
                Race = Race.Human,
                Category = UnitCategory.Ground | UnitCategory.Biological,
                DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,
                MinZ = 2,
                MaxZ = 2.5f,
                HalfWidth = 0.175f,
                HealthBarOffset = new Vector3(0f,2.1f,0f),
                AggroTime = 0.5f,
                AggroMemory = 4,
                AggroRangeFront = 10,
                AggroRangeBack = 7,
                VisionRange = 10,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellsSetup.DefaultRangedAttack
                {
                    // DefaultRangedAttack subtype. Only kind, damage, timings and target
                    // categories are assigned here, so fields such as SpellRange and DefaultAttack
                    // are whatever that type supplies. With AttackDamage 70 and CooldownDelay 1.8,
                    // the ratio is 70 / 1.8 ≈ 38.9 damage per unit of cooldown. IncludeCategory
                    // lists Flying and Ground as two separate entries rather than one combined
                    // flag.
                    SpellKind = SpellKind.DefaultRangedAttack,
                    AttackDamage = 70,
                    AttackRange = 7f,
                    CooldownDelay = 1.8f,
                    CastTime = 0.2f,
                    GlobalCooldown = 0.6f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Flying, UnitCategory.Ground},
                },
            }
        });

        // Second base Human unit, heavier than RevoGirl: 600 MaxHP against 250, Armor 10 and the
        // extra Armored flag, for a cost of (80, 0, 0, 0). HammerBoss repeats this entry with Race
        // Neutral, MaxHP 1500 and double the FuriousHit damage. Hammer and RevoGirl together form
        // the prerequisite pair for the second Human tier.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.Hammer,
            BuildCooldown = 5,
            BuyCost = new GameResources(80, 0, 0, 0),
            ResearchCost = new GameResources(80, 0, 0, 0),
            Reqs = new Requirements(),
            UnitConfig = new UnitConfig
            {
                ResearchTime = 10f,
                MaxHP = 600,
                Armor = 10,
                Mass = 250,
                PunchResistance = 0.5f,
                RotationSpeed = 7f,
                Speed = 2.5f,
                Race = Race.Human,
                Category = UnitCategory.Ground | UnitCategory.Biological | UnitCategory.Armored,
                DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,
                MinZ = 2f,
                MaxZ = 2.5f,
                HalfWidth = 0.225f,
                HealthBarOffset = new Vector3(0f,2.125f,0f),
                AggroTime = 0.5f,
                AggroMemory = 4f,
                AggroRangeFront = 10,
                AggroRangeBack = 7,
                VisionRange = 10,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // Melee DefaultAttack in cooldown group Hand2. PunchSpeed is written as 20 *
                    // 0.65f, which evaluates to 13, the same value most punching spells in this
                    // file use. PunchOffset is (0, -2, -1); the negative Z differs from the (0,
                    // -2, 2) of the BearAttack and Ent entries. Only Ground is listed in
                    // IncludeCategory, so unlike RevoGirl's attack it names no Flying target.
                    SpellKind = SpellKind.FuriousHit,
                    SpellRange = SpellRange.Melee,
                    DefaultAttack = true,
                    MaxFireAngle = 90f,
                    DamageEffects = DamageEffect.Blood,
                    ColldownGroup = SpellCooldownGroup.Hand2,
                    ResearchCost = new GameResources(0, 0, 0, 0),
                    AttackDamage = 100f,
                    CooldownDelay = 1.5f,
                    AttackRange = 0.5f,
                    CastTime = 0.5f,
                    PunchSpeed = 20 * 0.65f,
                    PunchOffset = new Vector3(0f, -2f, -1f),
                    GlobalCooldown = 0.8f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
                }
            }
        });

        // Second-tier Human flyer. Its Requirements name RevoGirl and Hammer, each paired with the
        // value 1. It costs (175, 100, 0, 0) with BuildCooldown 15. UnitConfig sets MaxAmmo 1
        // alongside the AmmoCount 1 of its DropTheBomb spell, PositionOffset (0, 3, 0), and a
        // negative health bar Y offset of -0.4. SteamoCopterBoss copies this entry with Race
        // Neutral, MaxHP 3000 against 750, and stronger spells.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.SteamoCopter,
            BuildCooldown = 15,
            BuyCost = new GameResources(175, 100, 0, 0),
            ResearchCost = new GameResources(175, 100, 0, 0),
            Reqs = new Requirements
            {
                new MonsterRequirement(MonsterKind.RevoGirl, 1),
                new MonsterRequirement(MonsterKind.Hammer, 1)
            },
            UnitConfig = new UnitConfig
            {
                ResearchTime = 15f,
                MaxHP = 750,
                Armor = 10,
                Mass = 1000,
                PunchResistance = 0.5f,
                RotationSpeed = 4,
                Speed = 6,
                Race = Race.Human,
                Category = UnitCategory.Flying | UnitCategory.Mechanical | UnitCategory.Armored,
                DamageEffects = DamageEffect.Sparks | DamageEffect.StealUnitEffect,
                MinZ = -1f,
                MaxZ = -1f,
                HalfWidth = 1.4f,
                HealthBarOffset = new Vector3(0f,-0.4f,0f),
                PositionOffset = new Vector3(0f,3f,0f),
                AlignHorizontally = true,
                AggroTime = 0.2f,
                AggroMemory = 4f,
                AggroRangeFront = 12,
                AggroRangeBack = 8,
                VisionRange = 15,
                MaxAmmo = 1,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // CopterShot is the DefaultAttack and lists only Flying targets. DropTheBomb
                    // lists only Ground and is shown in the UI; it sets DisableAggro and
                    // UsePrediction, RangeKind Center, and zero CastTime and CooldownDelay. Its
                    // SplashAttackDamage is written 1000 / 2: both operands are int, so integer
                    // division gives exactly 500, over SplashAttackRadius 4 with
                    // SplashMaxMonsterCount 5. AttackDamage is 0, so all of its damage figures sit
                    // in the splash fields. The AirCrash DeathSpell deals splash 100 over radius
                    // 2.
                    SpellKind = SpellKind.CopterShot,
                    SpellRange = SpellRange.Ranged,
                    DefaultAttack = true,
                    MaxFireAngle = 180,
                    DamageEffects = DamageEffect.Blood,
                    ResearchCost = new GameResources(0, 0, 0, 0),
                    AttackDamage = 100,
                    CooldownDelay = 1.5f,
                    AttackRange = 8f,
                    CastTime = 0.5f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Flying}
                },
                new SpellConfig
                {
                    DisableAggro = true,
                    SpellKind = SpellKind.DropTheBomb,
                    SpellRange = SpellRange.Ranged,
                    RangeKind = RangeKind.Center,
                    ShowInUI = true,
                    MaxFireAngle = 180,
                    DamageEffects = DamageEffect.Blood,
                    UsePrediction = true,
                    CastTime = 0,
                    CooldownDelay = 0,
                    AttackRange = 1.5f,
                    AttackRange2 = 1.5f,
                    SplashAttackRadius = 4f,
                    AttackDamage = 0f,
                    SplashAttackDamage = 1000 / 2,
                    SplashMaxMonsterCount = 5,
                    PunchSpeed = 32 * 0.5f,
                    PunchOffset = new Vector3(0f,-1f,0f),
                    GlobalCooldown = 0.5f,
                    AmmoCount = 1,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
                }
            },
            DeathSpell = new SpellConfig
            {
                SpellKind = SpellKind.AirCrash,
                AttackDamage = 0,
                SplashAttackDamage = 100,
                SplashAttackRadius = 2,
                CastTime = 0f,
                IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
            }
        });

        // Ground unit at the same tier as SteamoCopter, with the same RevoGirl and Hammer
        // prerequisites and a cost of (150, 50, 0, 0). PunchResistance is 15, against 0.5 for
        // RevoGirl and Hammer. MinZ and MaxZ are not set, so they keep UnitConfig's own initial
        // values. Its Destruction DeathSpell has SplashAttackDamage 100 over radius 2 and CastTime
        // 2. SawMachineSmall repeats this entry with only Race changed.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.SawMachine,
            BuildCooldown = 15,
            BuyCost = new GameResources(150, 50, 0, 0),
            ResearchCost = new GameResources(150, 50, 0, 0),
            Reqs = new Requirements
            {
                new MonsterRequirement(MonsterKind.RevoGirl, 1),
                new MonsterRequirement(MonsterKind.Hammer, 1)
            },
            UnitConfig = new UnitConfig
            {
                ResearchTime = 15f,
                MaxHP = 1500,
                Armor = 20,
                Mass = 1000,
                PunchResistance = 15f,
                RotationSpeed = 5f,
                Speed = 3f,
                Race = Race.Human,
                Category = UnitCategory.Ground | UnitCategory.Mechanical | UnitCategory.Armored,
                DamageEffects = DamageEffect.Sparks | DamageEffect.StealUnitEffect,
                HalfWidth = 1.5f,
                HealthBarOffset = new Vector3(0f, 2.125f, 0f),
                AlignHorizontally = true,
                AggroTime = 0.5f,
                AggroMemory = 4f,
                AggroRangeFront = 10,
                AggroRangeBack = 4,
                VisionRange = 10,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellsSetup.DefaultMeleeAttack
                {
                    // DefaultMeleeAttack subtype with AttackDamage 200 and a DamageKoef that maps
                    // Wooden to 2. Ent, EntSmall and EntBoss are the entries here whose Category
                    // includes Wooden. CastTime and CooldownDelay are both 1, GlobalCooldown 0 and
                    // AttackRange 0; the SawMachine variants below keep this DamageKoef.
                    SpellKind = SpellKind.DefaultMeleeAttack,
                    AttackDamage = 200f,
                    DamageKoef = new DamageBonus {{UnitCategory.Wooden,2f}},
                    CooldownDelay = 1f,
                    CastTime = 1f,
                    GlobalCooldown = 0f,
                    AttackRange = 0,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                },
            },
            DeathSpell = new SpellConfig
            {
                SpellKind = SpellKind.Destruction,
                AttackDamage = 0,
                SplashAttackDamage = 100,
                SplashAttackRadius = 2,
                CastTime = 2,
                IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
            }
        });

        // Third-tier Human unit requiring SawMachine and SteamoCopter, costing (300, 175, 0, 0)
        // with BuildCooldown 25. AggroRangeFront 15 is the largest among the Human entries, and
        // VisionRange 20 is shared only with Airship among them. Both of its spells use
        // AttackRange 15. Category adds Massive to Ground, Mechanical and Armored. CannonSmall and
        // CannonBoss reuse this layout under Race Neutral.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.Cannon,
            BuildCooldown = 25,
            BuyCost = new GameResources(300, 175, 0, 0),
            ResearchCost = new GameResources(300, 175, 0, 0),
            Reqs = new Requirements
            {
                new MonsterRequirement(MonsterKind.SawMachine, 1),
                new MonsterRequirement(MonsterKind.SteamoCopter, 1)
            },
            UnitConfig = new UnitConfig
            {
                ResearchTime = 20f,
                MaxHP = 1000,
                Armor = 30,
                Mass = 2000,
                PunchResistance = 0.5f,
                RotationSpeed = 15,
                Speed = 2.5f,
                Race = Race.Human,
                Category = UnitCategory.Ground | UnitCategory.Mechanical | UnitCategory.Massive | UnitCategory.Armored,
                DamageEffects = DamageEffect.Sparks | DamageEffect.StealUnitEffect,
                MinZ = -1.5f,
                MaxZ = -1.6f,
                HalfWidth = 1.5f,
                HealthBarOffset = new Vector3(0f,2.125f,0f),
                AlignHorizontally = true,
                AggroTime = 0.2f,
                AggroMemory = 4,
                AggroRangeFront = 15,
                AggroRangeBack = 4,
                VisionRange = 20,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // CannonSiege is the DefaultAttack but sets no damage field; it has
                    // DisableAggro, CastTime 2 equal to its CooldownDelay, and Special1 7.
                    // CannonShot holds the damage instead: SplashAttackDamage 750 over radius 5
                    // with SplashMaxMonsterCount 5, a narrower MaxFireAngle of 30, and the Barrel
                    // cooldown group also used by TankShot and Disenergize. Both spells list only
                    // Ground and pair AttackRange 15 with MinAttackRange 4.
                    SpellKind = SpellKind.CannonSiege,
                    SpellRange = SpellRange.Ranged,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                    DefaultAttack = true,
                    DisableAggro = true,
                    MaxFireAngle = 180f,             
                    CastTime = 2,
                    CooldownDelay = 2,
                    AttackRange = 15f,
                    MinAttackRange = 4f,
                    GlobalCooldown = 1f,
                    Special1 = 7f,
                },
                new SpellConfig
                {
                    SpellKind = SpellKind.CannonShot,
                    SpellRange = SpellRange.Ranged,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                    ColldownGroup = SpellCooldownGroup.Barrel,
                    DamageEffects = DamageEffect.Blood,
                    MaxFireAngle = 30,
                    DisableAggro = true,
                    CastTime = 0.8f,
                    CooldownDelay = 3f,
                    AttackRange = 15f,
                    MinAttackRange = 4,
                    SplashAttackDamage = 750,
                    SplashAttackRadius = 5f,
                    SplashMaxMonsterCount = 5,
                    PunchSpeed = 20 * 0.65f,
                    PunchOffset = new Vector3(0f,-3f,0f),
                    GlobalCooldown = 1f,
                },
            },
            DeathSpell = new SpellConfig
            {
                SpellKind = SpellKind.Destruction,
                AttackDamage = 0,
                SplashAttackDamage = 100,
                SplashAttackRadius = 2,
                CastTime = 2,
                IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
            }
        });

        // Third-tier Human tank with the same prerequisites as Cannon, MaxHP 2500 and Armor 40. It
        // is one of two Human entries with an energy pool, the other being Airship: MaxEnergy 100,
        // InitialEnergy 10, EnergyRegenSpeed 3. InitialEnergy 10 is half of WaveOfSteam's CastCost
        // of 20 Energy, so a newly made unit starts with half of one cast's cost. Interceptor,
        // SteamTankSmall and SteamTankBoss reuse this layout.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.SteamTank,
            BuildCooldown = 25,
            BuyCost = new GameResources(250, 200, 0, 0),
            ResearchCost = new GameResources(250, 200, 0, 0),
            Reqs = new Requirements
            {
                new MonsterRequirement(MonsterKind.SawMachine, 1),
                new MonsterRequirement(MonsterKind.SteamoCopter, 1)
            },
            UnitConfig = new UnitConfig
            {
                ResearchTime = 20f,
                MaxHP = 2500,
                Armor = 40,
                Mass = 1000,
                PunchResistance = 1.2f,
                RotationSpeed = 5,
                Speed = 2.5f,
                Race = Race.Human,
                Category = UnitCategory.Ground | UnitCategory.Mechanical | UnitCategory.Massive | UnitCategory.Armored,
                DamageEffects = DamageEffect.Sparks | DamageEffect.StealUnitEffect,
                MinZ = -1,
                MaxZ = -1,
                HalfWidth = 1f,
                HealthBarOffset = new Vector3(0f,2.125f,0f),
                AlignHorizontally = true,
                AggroTime = 0.5f,
                AggroMemory = 4f,
                AggroRangeBack = 4,
                AggroRangeFront = 10,
                VisionRange = 10,
                MaxEnergy = 100f,
                InitialEnergy = 10f,
                EnergyRegenSpeed = 3f,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // Three spells. TankShot uses the Barrel group, MaxFireAngle 15, and
                    // SplashAttackDamage 400 over radius 3, with MinAttackRange 2 against
                    // AttackRange 7. WaveOfSteam uses the Steam group, costs 20 Energy, has
                    // MaxFireAngle 360, and deals splash 1000 with MinSplashDamage 500 over radius
                    // 4. Of the three, only EmptySpell sets DefaultAttack. It has zero in every
                    // damage field and a CooldownDelay of 9999999, far above any other delay here,
                    // while sharing TankShot's AttackRange of 7.
                    SpellKind = SpellKind.TankShot,
                    SpellRange = SpellRange.Ranged,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                    ColldownGroup = SpellCooldownGroup.Barrel,
                    DamageEffects = DamageEffect.AnyDamage,
                    MaxFireAngle = 15,
                    CastTime = 0.5f,
                    CooldownDelay = 2.5f,
                    AttackRange = 7f,
                    MinAttackRange = 2,
                    SplashAttackDamage = 400,
                    SplashAttackRadius = 3f,
                    SplashMaxMonsterCount = 5,
                    PunchSpeed = 20 * 0.65f,
                    PunchOffset = new Vector3(0f,-3f,0f),
                    GlobalCooldown = 0.5f,
                },
                new SpellConfig
                {
                    SpellKind = SpellKind.WaveOfSteam,
                    CastCost = new GameResources {{ResourceType.Energy, 20}},
                    SpellRange = SpellRange.Ranged,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                    ColldownGroup = SpellCooldownGroup.Steam,
                    DamageEffects = DamageEffect.Blood,
                    MaxFireAngle = 360f,
                    Duration = 0.5f,
                    CastTime = .3f,
                    CooldownDelay = 2f,
                    AttackRange = 3f,
                    AttackDamage = 0,
                    SplashAttackRadius = 4f,
                    SplashAttackDamage = 1000,    
                    MinSplashDamage = 500,
                    GlobalCooldown = 0.5f,

                },
                new SpellConfig
                {
                    SpellKind = SpellKind.EmptySpell,
                    SpellRange = SpellRange.Ranged,
                    DefaultAttack = true,
                    MaxFireAngle = 180f,
                    CastTime = 0f,
                    CooldownDelay = 9999999f,
                    AttackRange = 7f,
                    SplashAttackRadius = 0,
                    AttackDamage = 0f,
                    SplashAttackDamage = 0f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
                },
            },
            DeathSpell = new SpellConfig
            {
                SpellKind = SpellKind.Destruction,
                AttackDamage = 0,
                SplashAttackDamage = 100,
                SplashAttackRadius = 2,
                CastTime = 2,
                IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
            }
        });

        // Top Human tier, requiring Cannon and SteamTank, costing (400, 400, 0, 0) with
        // BuildCooldown 35. MaxHP 5000 is twice SteamTank's 2500, and PunchResistance 999999 is
        // the largest in the file. MaxEnergy 100 with InitialEnergy 25 is set, though neither of
        // its spells has a CastCost. Its AirCrash DeathSpell deals splash 1000 over radius 4, ten
        // times SteamoCopter's 100.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.Airship,
            BuildCooldown = 35,
            BuyCost = new GameResources(400, 400, 0, 0),
            ResearchCost = new GameResources(400, 400, 0, 0),
            Reqs = new Requirements
            {
                new MonsterRequirement(MonsterKind.Cannon, 1),
                new MonsterRequirement(MonsterKind.SteamTank, 1)
            },
            UnitConfig = new UnitConfig
            {
                ResearchTime = 25f,
                MaxHP = 5000,
                Armor = 15,
                Mass = 1000,
                PunchResistance = 999999,
                RotationSpeed = 3,
                Speed = 2,
                Race = Race.Human,
                Category = UnitCategory.Flying | UnitCategory.Mechanical | UnitCategory.Massive | UnitCategory.Armored,
                DamageEffects = DamageEffect.Sparks | DamageEffect.StealUnitEffect,
                MinZ = -1.5f,
                MaxZ = -1.5f,
                HalfWidth = 2f,
                HealthBarOffset = new Vector3(0f,1.5f,0f),
                PositionOffset = new Vector3(0f,3f,0f),
                AggroTime = 0.5f,
                AggroMemory = 4f,
                AggroRangeBack = 8f,
                AggroRangeFront = 8f,
                VisionRange = 20,
                MaxEnergy = 100f,
                InitialEnergy = 25f,
                EnergyRegenSpeed = 4,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // AirShipShot is the DefaultAttack: 200 damage, CooldownDelay 6 and
                    // MaxFireAngle 45. It lists Flying and Building targets but not Ground.
                    // Explore sets only its kind, CooldownDelay 10, CastTime 0.1 and AttackRange
                    // 0, leaving every other field, including IncludeCategory, at SpellConfig's
                    // initial values.
                    SpellKind = SpellKind.AirShipShot,
                    SpellRange = SpellRange.Ranged,
                    DefaultAttack = true,
                    MaxFireAngle = 45,
                    DamageEffects = DamageEffect.Blood,
                    AttackDamage = 200,
                    CooldownDelay = 6,
                    AttackRange = 9,
                    CastTime = 0.3f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Flying, UnitCategory.Building}
                },
                new SpellConfig
                {
                    SpellKind = SpellKind.Explore,
                    CooldownDelay = 10,
                    CastTime = 0.1f,
                    AttackRange = 0,
                },
            },
            DeathSpell = new SpellConfig
            {
                SpellKind = SpellKind.AirCrash,
                AttackDamage = 0,
                SplashAttackDamage = 1000,
                SplashAttackRadius = 4,
                CastTime = 0f,
                IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
            }
        });

        // Nature hero entry with MaxLevel 85. Elf, AlienHero and Atara are the only entries here
        // that set MaxLevel. It has no BuyCost, ResearchCost or ResearchTime, and no SpellConfig
        // list, so its spells are whatever MonsterConfig initialises. Its Category includes Hero,
        // the flag that MindControl and TornadoAttack exclude and that several boss DamageKoef
        // entries map to 0.5. AutoHealSpeed is given as an lfloat constructed from three values
        // instead of a plain number.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.Elf,
            MaxLevel = 85,
            BuildCooldown = 5,
            Reqs = new Requirements(),
            UnitConfig = new UnitConfig
            {
                RotationSpeed = 13f,
                Speed = 4.75f,
                VisionRange = 14,
                MinZ = 1.5f,
                MaxZ = 1.5f,
                Race = Race.Nature,
                Mass = 300,
                MaxHP = 1000,
                AutoHealSpeed = new lfloat(30f, 1f, 0f),
                AutoHealDelay = 2f,
                HealthBarOffset = new Vector3(0f,2.3f,0f),
                HealthBarSizeScale = 1.25f,
                Category = UnitCategory.Ground | UnitCategory.Biological | UnitCategory.Armored | UnitCategory.Hero,
                DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,
                Armor = 20,
                PunchResistance = 99999,
                HalfWidth = 0.25f,
                AggroRangeFront = 15,
                AggroRangeBack = 15,
                MaxEnergy = 100,
                InitialEnergy = 20f,
                EnergyRegenSpeed = 10,
                EnergyRegenDelay = 0.25f,
                EnergyMult = 1,
                EnergyMaxMult = 2.5f
            },
        });
        
        // Entry-level Nature unit with empty Requirements, cost (50, 0, 0, 0), and AutoHealSpeed
        // 13.5 with AutoHealDelay 2. Eagle, Mastadont, EagleSmall and EagleBoss list it, together
        // with ElfArcher, as prerequisites. GiantAnt shares its MaxHP of 450 and its
        // AutoHealSpeed, but its HalfWidth is 1.9 against GiantAnt's 1.25.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.Scorpion,
            BuildCooldown = 5,
            BuyCost = new GameResources(50, 0, 0, 0),
            ResearchCost = new GameResources(50, 0, 0, 0),
            Reqs = new Requirements(),
            UnitConfig = new UnitConfig
            {
                ResearchTime = 10f,
                MaxHP = 450,
                AutoHealSpeed = 13.5f,
                AutoHealDelay = 2,
                Armor = 0f,
                Mass = 200f,
                PunchResistance = 0f,
                RotationSpeed = 6f,
                Speed = 2.5f,
                Race = Race.Nature,
                Category = UnitCategory.Ground | UnitCategory.Biological,
                DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,
                MinZ = 2f,
                MaxZ = 2.5f,
                HalfWidth = 1.9f,
                HealthBarOffset = new Vector3(0f,1.5f,0f),
                AlignHorizontally = true,
                AggroTime = 0.5f,
                AggroMemory = 2f,
                AggroRangeFront = 10,
                AggroRangeBack = 5,
                VisionRange = 10,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // Three spells, all flagged DefaultAttack and all in the AntAttack cooldown
                    // group. GiantAntPoison's IncludeCategory holds one value, Ground | Biological
                    // combined. DefaultMeleeAttack lists Ground and excludes Biological, so the
                    // two damaging entries are split on the Biological flag. EmptySpell follows
                    // with zero damage, a 9999999 CooldownDelay and Ground only. Both damaging
                    // entries deal 80 with CooldownDelay 2 and EffectPower 50; EffectDuration is 4
                    // on the poison and 5 on the melee hit.
                    SpellKind = SpellKind.GiantAntPoison,
                    SpellRange = SpellRange.Melee,
                    DefaultAttack = true,
                    MaxFireAngle = 90f,
                    AttackDamage = 80f,
                    CooldownDelay = 2f,
                    AttackRange = 0f,
                    EffectDuration = 4,
                    EffectPower = 50,
                    CastTime = 0.5f,
                    GlobalCooldown = 0f,
                    ColldownGroup = SpellCooldownGroup.AntAttack,
                    IncludeCategory = new List<UnitCategory>{UnitCategory.Ground | UnitCategory.Biological}
                },
                new SpellConfig
                {
                    SpellKind = SpellKind.DefaultMeleeAttack,
                    SpellRange = SpellRange.Melee,
                    DefaultAttack = true,
                    MaxFireAngle = 90f,
                    AttackDamage = 80f,
                    CooldownDelay = 2f,
                    AttackRange = 0.2f,
                    EffectDuration = 5f,
                    EffectPower = 50,
                    CastTime = 0.5f,
                    GlobalCooldown = 0f,
                    ColldownGroup = SpellCooldownGroup.AntAttack,
                    ExcludeCategory = new List<UnitCategory>{UnitCategory.Biological},
                    IncludeCategory = new List<UnitCategory>{UnitCategory.Ground},
                },
                new SpellConfig
                {
                    SpellKind = SpellKind.EmptySpell,
                    SpellRange = SpellRange.Melee,
                    DefaultAttack = true,
                    MaxFireAngle = 180f,
                    CastTime = 0.5f,
                    CooldownDelay = 9999999f,
                    AttackRange = 0f,
                    AttackDamage = 0f,
                    SplashAttackDamage = 0f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
                },
            }
        });
        
        // Second entry-level Nature unit, cost (80, 0, 0, 0), with no Requirements. Eagle,
        // Mastadont, EagleSmall, EagleBoss and MastadontBoss all list it as a prerequisite.
        // ElfArcherBoss repeats it with Race Neutral, MaxHP 350*2 = 700, Speed 2.5 and double the
        // ArcherAttack damage.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.ElfArcher,
            BuildCooldown = 5,
            BuyCost = new GameResources(80, 0, 0, 0),
            ResearchCost = new GameResources(80, 0, 0, 0),
            Reqs = new Requirements(),
            UnitConfig = new UnitConfig
            {
                ResearchTime = 10f,
                MaxHP = 350,
                AutoHealSpeed = 10.5f,
                AutoHealDelay = 2,
                Armor = 5f,
                Mass = 250f,
                PunchResistance = 0.5f,
                RotationSpeed = 7f,
                Speed = 2f,
                Race = Race.Nature,
                Category = UnitCategory.Ground | UnitCategory.Biological,
                DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,
                MinZ = 2f,
                MaxZ = 2.5f,
                HalfWidth = 0.175f,
                HealthBarOffset = new Vector3(0f,2.1f,0f),
                AggroTime = 0.5f,
                AggroMemory = 2,
                AggroRangeFront = 10,
                AggroRangeBack = 7,
                VisionRange = 10,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // Ranged DefaultAttack against Ground and Flying with AttackDamage 90 and
                    // CooldownDelay 2.4. That gives 90 / 2.4 = 37.5 damage per unit of cooldown,
                    // close to RevoGirl's 70 / 1.8 ≈ 38.9. GlobalCooldown and CastTime are both
                    // 0.1, and MaxFireAngle is 45.
                    SpellKind = SpellKind.ArcherAttack,
                    SpellRange = SpellRange.Ranged,
                    DefaultAttack = true,
                    MaxFireAngle = 45f,
                    AttackDamage = 90f,
                    CooldownDelay = 2.4f,
                    GlobalCooldown = 0.1f,
                    AttackRange = 7f,
                    CastTime = 0.1f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground, UnitCategory.Flying},
                },
            }
        });

        // Second-tier Nature flyer requiring Scorpion and ElfArcher, cost (150, 75, 0, 0).
        // AggroMemory 0.3 is well below the 2 to 4 used by the ground units. PositionOffset (0, 3,
        // 0) equals SteamoCopter's. EagleSmall and EagleBoss reuse this layout under Race Neutral
        // with MaxHP 200 and 500*2 = 1000. DeathBall follows it closely under Race Aliens.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.Eagle,
            BuildCooldown = 15,
            BuyCost = new GameResources(150, 75, 0, 0),
            ResearchCost = new GameResources(150, 75, 0, 0),
            Reqs = new Requirements
            {
                new MonsterRequirement(MonsterKind.Scorpion, 1),
                new MonsterRequirement(MonsterKind.ElfArcher, 1)
            },
            UnitConfig = new UnitConfig
            {
                ResearchTime = 20f,
                MaxHP = 500,
                AutoHealSpeed = 15,
                AutoHealDelay = 2,
                Armor = 0f,
                Mass = 500f,
                PunchResistance = 0.5f,
                RotationSpeed = 7f,
                Speed = 3f,
                Race = Race.Nature,
                Category = UnitCategory.Flying | UnitCategory.Biological,
                DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,
                MinZ = -1f,
                MaxZ = -1f,
                HalfWidth = 1f,
                HealthBarOffset = new Vector3(0f,0.2f,0f),
                AggroTime = 0.5f,
                AggroMemory = 0.3f,
                AggroRangeFront = 10,
                AggroRangeBack = 10,
                VisionRange = 20,
                PositionOffset = new Vector3(0f,3f,0f),
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // DefaultAttack with AttackDamage 100 and a DamageKoef mapping Massive to 1.5.
                    // It also sets SplashMaxMonsterCount 5, SplashAttackRadius 4, Special1 0.8,
                    // and CastTime and CooldownDelay both 1. IncludeCategory is an empty list,
                    // unlike the Ground and Flying lists most attacks carry. DeathBall,
                    // EagleSmall, EagleBoss and Disenergizer reuse ChainLightning with other
                    // numbers but the same empty list.
                    SpellKind = SpellKind.ChainLightning,
                    SpellRange = SpellRange.Ranged,
                    DefaultAttack = true,
                    MaxFireAngle = 90,
                    DamageEffects = DamageEffect.Blood | DamageEffect.Sparks,
                    AttackDamage = 100,
                    DamageKoef = new DamageBonus {
                        { UnitCategory.Massive, 1.5f },
                    },
                    AttackRange = 8,
                    CooldownDelay = 1f,
                    CastTime = 1f,
                    SplashMaxMonsterCount = 5,
                    Special1 = 0.8f,
                    SplashAttackRadius = 4,
                    IncludeCategory = new List<UnitCategory>{},                    
                },
            },
            DeathSpell = new SpellConfig
            {
                SpellKind = SpellKind.AirCrash,
                AttackDamage = 0,
                SplashAttackDamage = 100,
                SplashAttackRadius = 2,
                CastTime = 0,
                IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
            }
        });
        
        // Second-tier Nature ground unit with the same prerequisites as Eagle, MaxHP 2000,
        // AutoHealSpeed 45 and a cost of (200, 50, 0, 0). Ent, Druid, EntSmall and EntBoss name it
        // with Eagle as prerequisites. MastadontSmall and MastadontBoss reuse its Charge and
        // BearAttack pair.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.Mastadont,
            BuildCooldown = 15,
            BuyCost = new GameResources(200, 50, 0, 0),
            ResearchCost = new GameResources(200, 50, 0, 0),
            Reqs = new Requirements
            {
                new MonsterRequirement(MonsterKind.Scorpion, 1),
                new MonsterRequirement(MonsterKind.ElfArcher, 1)
            },
            UnitConfig = new UnitConfig
            {
                ResearchTime = 20f,
                MaxHP = 2000,
                AutoHealSpeed = 45,
                AutoHealDelay = 2,
                Armor = 10,
                Mass = 500,
                PunchResistance = 1f,
                RotationSpeed = 7f,
                Speed = 2.5f,
                Race = Race.Nature,
                Category = UnitCategory.Ground | UnitCategory.Biological | UnitCategory.Armored,
                DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,
                MinZ = -1f,
                MaxZ = -1f,
                HalfWidth = 1.5f,
                HealthBarOffset = new Vector3(0f,1.5f,0f),
                AlignHorizontally = true,
                AggroTime = 0.5f,
                AggroMemory = 4f,
                AggroRangeFront = 10,
                AggroRangeBack = 6,
                VisionRange = 10,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // Charge is not a DefaultAttack and sets no damage. It is shown in the UI and
                    // can be cast while walking, with CooldownDelay 10, Duration 4, EffectPower
                    // 2.5 and AttackRange 5. BearAttack is the DefaultAttack: AttackDamage 200
                    // every CooldownDelay 1.6 with GlobalCooldown 1, PunchSpeed 20 * 0.65f = 13,
                    // and the PunchOffset (0, -2, 2) that the Ent entries also use.
                    SpellKind = SpellKind.Charge,
                    SpellRange = SpellRange.Melee,
                    ShowInUI = true,
                    CanWalkAndCast = true,
                    MaxFireAngle = 360,
                    AttackRange = 5f,
                    CooldownDelay = 10,
                    EffectPower = 2.5f,
                    CastTime = 0.0f,
                    Duration = 4,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                },
                new SpellConfig
                {
                    SpellKind = SpellKind.BearAttack,
                    SpellRange = SpellRange.Melee,
                    CanWalkAndCast = true,
                    ShowInUI = true,
                    DefaultAttack = true,
                    MaxFireAngle = 180f,
                    AttackDamage = 200,
                    PunchOffset = new Vector3(0f,-2f,2f),
                    PunchSpeed = 20 * 0.65f,
                    AttackRange = 0.25f,
                    CooldownDelay = 1.6f,
                    GlobalCooldown = 1f,
                    CastTime = 0.4f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                },
            },
        });
        
        // Third-tier Nature unit requiring Mastadont and Eagle, with MaxHP 4000 and AutoHealSpeed
        // 105. Its Category carries both Ground and Flying, plus Wooden, the flag named by the
        // SawMachine family's DamageKoef. DamageEffects is StealUnitEffect alone, with no Blood or
        // Sparks flag. ResearchTime is 10, while its prerequisites use 20.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.Ent,
            BuildCooldown = 25,
            BuyCost = new GameResources(300, 150, 0, 0),
            ResearchCost = new GameResources(300, 150, 0, 0),
            Reqs = new Requirements
            {
                new MonsterRequirement(MonsterKind.Mastadont, 1),
                new MonsterRequirement(MonsterKind.Eagle, 1)
            },
            UnitConfig = new UnitConfig
            {
                ResearchTime = 10f,
                MaxHP = 4000,
                AutoHealSpeed = 105,
                AutoHealDelay = 2,
                Armor = 20,
                Mass = 2000,
                PunchResistance = 3f,
                RotationSpeed = 5f,
                Speed = 1.5f,
                Race = Race.Nature,
                Category = UnitCategory.Ground | UnitCategory.Flying | UnitCategory.Biological | UnitCategory.Massive | UnitCategory.Armored | UnitCategory.Wooden,
                DamageEffects = DamageEffect.StealUnitEffect,
                MinZ = -1f,
                MaxZ = -1f,
                HalfWidth = 1.25f,
                HealthBarOffset = new Vector3(0f,1.5f,0f),
                AggroTime = 0.5f,
                AggroMemory = 4f,
                AggroRangeFront = 10,
                AggroRangeBack = 5,
                VisionRange = 8,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // The only attack has no AttackDamage. Its damage is SplashAttackDamage
                    // written 250*2, which is 500, with SplashMaxMonsterCount 5 and
                    // SplashAttackRadius 1, AttackRange 0, CastTime 1 and CooldownDelay 2.
                    // EntSmall keeps this layout at 250, and EntBoss raises it to 500 * 2f = 1000.
                    SpellKind = SpellKind.DefaultMeleeAttack,
                    SpellRange = SpellRange.Melee,
                    DefaultAttack = true,
                    MaxFireAngle = 45,
                    SplashAttackDamage = 250*2,
                    SplashMaxMonsterCount = 5,
                    SplashAttackRadius = 1f,
                    PunchOffset = new Vector3(0f,-2f,2f),
                    PunchSpeed = 20 * 0.65f,
                    AttackRange = 0,
                    CooldownDelay = 2f,
                    CastTime = 1f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                },
            },
        });
        
        // Third-tier Nature support unit with the same prerequisites as Ent, but a cost weighted
        // the other way, (50, 150, 0, 0). MaxEnergy 100, InitialEnergy 25 and EnergyRegenSpeed 1
        // sit beside DruidHeal's CastCost of 8 Energy. The starting 25 holds 25 / 8 = 3 whole
        // casts' worth, with 1 left over. MindController shares its cost, MaxHP 600, AutoHealSpeed
        // 18 and energy settings.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.Druid,
            BuildCooldown = 25,
            BuyCost = new GameResources(50, 150, 0, 0),
            ResearchCost = new GameResources(50, 150, 0, 0),
            Reqs = new Requirements
            {
                new MonsterRequirement(MonsterKind.Mastadont, 1),
                new MonsterRequirement(MonsterKind.Eagle, 1)
            },
            UnitConfig = new UnitConfig
            {
                ResearchTime = 20f,
                MaxHP = 600,
                AutoHealSpeed = 18,
                AutoHealDelay = 2,
                Armor = 0f,
                Mass = 400,
                PunchResistance = 0.5f,
                RotationSpeed = 5f,
                Speed = 2f,
                Race = Race.Nature,
                Category = UnitCategory.Ground | UnitCategory.Biological,
                DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,
                MinZ = 2f,
                MaxZ = 2.5f,
                HalfWidth = 0.175f,
                HealthBarOffset = new Vector3(0f,2.125f,0f),
                AggroTime = 0.5f,
                AggroMemory = 4f,
                AggroRangeBack = 10,
                AggroRangeFront = 10,
                VisionRange = 10,
                MaxEnergy = 100,
                InitialEnergy = 25f,
                EnergyRegenSpeed = 1,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // Targets friends (Kind OnFriend, FriendlyFire true) with MaxFireAngle 360 and
                    // is the unit's DefaultAttack. IncludeCategory lists only Biological.
                    // AttackDamage is 0, while EffectPower 300 and EffectDuration 3 carry the
                    // effect, with SplashMaxMonsterCount 5, AttackRange 9, CastTime 1 and
                    // CooldownDelay 2.
                    SpellKind = SpellKind.DruidHeal,
                    SpellRange = SpellRange.Ranged,
                    Kind = SpellTarget.OnFriend,
                    DefaultAttack = true,
                    MaxFireAngle = 360f,
                    FriendlyFire = true,
                    CastCost = new GameResources {{ResourceType.Energy, 8}},
                    AttackDamage = 0,
                    EffectPower = 300,
                    EffectDuration = 3,
                    CooldownDelay = 2f,
                    CastTime = 1,
                    GlobalCooldown = 1f,
                    AttackRange = 9f,
                    SplashMaxMonsterCount = 5,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Biological}
                },
            },
        });
        
        // Top Nature tier requiring Druid and Ent, costing (500, 400, 0, 0) with BuildCooldown 35,
        // the same as Airship. MaxHP 5000 also matches Airship, and AutoHealSpeed 150 is the
        // highest in the file. Its AirCrash DeathSpell has zero splash damage and zero radius,
        // with CastTime 10.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.Dragon,
            BuildCooldown = 35,
            BuyCost = new GameResources(500, 400, 0, 0),
            ResearchCost = new GameResources(500, 400, 0, 0),
            Reqs = new Requirements
            {
                new MonsterRequirement(MonsterKind.Druid, 1),
                new MonsterRequirement(MonsterKind.Ent, 1)
            },
            UnitConfig = new UnitConfig
            {
                ResearchTime = 25f,
                MaxHP = 5000,
                AutoHealSpeed = 150,
                AutoHealDelay = 2,
                Armor = 10,
                Mass = 3000,
                PunchResistance = 0.5f,
                RotationSpeed = 5f,
                Speed = 3f,
                Race = Race.Nature,
                Category = UnitCategory.Flying | UnitCategory.Biological | UnitCategory.Massive,
                DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,
                MinZ = -1.5f,
                MaxZ = -1.5f,
                HalfWidth = 2.5f,
                HealthBarOffset = new Vector3(0f,-0.4f,0f),
                PositionOffset = new Vector3(0f,4f,0f),
                AggroTime = 0.5f,
                AggroMemory = 4f,
                AggroRangeBack = 4,
                AggroRangeFront = 10,
                VisionRange = 20,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // DefaultAttack in the MagicSpell cooldown group. Its DamageEffects is Fire,
                    // the only use of that flag here. It combines AttackDamage 200 with
                    // EffectPower 200 over EffectDuration 3, and SplashAttackRadius 10 with
                    // SplashMaxMonsterCount 3. Duration is 0.5 and DisablePrediction is true, and
                    // it lists both Flying and Ground.
                    SpellKind = SpellKind.FireWindAir,
                    SpellRange = SpellRange.Ranged,
                    DefaultAttack = true,
                    MaxFireAngle = 60f,
                    DamageEffects = DamageEffect.Fire,
                    ColldownGroup = SpellCooldownGroup.MagicSpell,
                    AttackDamage = 200,
                    EffectPower = 200,
                    EffectDuration = 3,
                    Duration = 0.5f,

                    AttackRange = 8f,
                    CastTime = 0.5f,
                    CooldownDelay = 2.5f,
                    GlobalCooldown = 0f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Flying, UnitCategory.Ground},
                    SplashAttackRadius = 10,
                    SplashMaxMonsterCount = 3,
                    DisablePrediction = true,
                },
            },
            DeathSpell = new SpellConfig
            {
                SpellKind = SpellKind.AirCrash,
                AttackDamage = 0,
                SplashAttackDamage = 0,
                SplashAttackRadius = 0,
                CastTime = 10,
                IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
            }
        });
        
        // Aliens hero with MaxLevel 85 like Elf, but MaxHP 500. Speed is written 2.5f * 1.8f,
        // which is 4.5. Its energy pool is ten times Elf's: MaxEnergy 1000 against 100.
        // EnergyRegenSpeed is 130 against Elf's 10. Its Category carries both Biological and
        // Mechanical, together with Hero, so it is named by include and exclude lists that use any
        // of those flags.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.AlienHero,
            MaxLevel = 85,
            BuildCooldown = 5,
            Reqs = new Requirements(),
            UnitConfig = new UnitConfig
            {
                RotationSpeed = 5,
                Speed = 2.5f * 1.8f,
                VisionRange = 14,
                MinZ = 1.5f,
                MaxZ = 1.5f,
                Race = Race.Aliens,
                Mass = 300,
                MaxHP = 500,
                AutoHealSpeed = 30,
                AutoHealDelay = 2f,
                HealthBarOffset = new Vector3(0f,2.3f,0f),
                HealthBarSizeScale = 1.25f,
                Category = UnitCategory.Ground | UnitCategory.Biological | UnitCategory.Mechanical | UnitCategory.Armored | UnitCategory.Hero,
                DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,
                Armor = 20,
                PunchResistance = 99999,
                HalfWidth = 0.25f,
                AggroRangeFront = 15,
                AggroRangeBack = 15,
                MaxEnergy = 1000,
                InitialEnergy = 20f,
                EnergyRegenSpeed = 130,
                EnergyRegenDelay = 0.25f,
                EnergyMult = 1,
                EnergyMaxMult = 2.5f
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // Friendly shield with Kind OnFriend, FriendlyFire, CanWalkAndCast, Automatic
                    // and DisableAggro all set. AttackRange is 3, CooldownDelay 3, EffectPower 10,
                    // CastTime 0, and both Duration and EffectDuration are 30. AlienWithGun
                    // carries the same spell with EffectPower 15 and without Automatic.
                    SpellKind = SpellKind.AlienShield,
                    SpellRange = SpellRange.Ranged,
                    ShowInUI = true,
                    Kind = SpellTarget.OnFriend,
                    FriendlyFire = true,
                    CanWalkAndCast = true,
                    MaxFireAngle = 360,
                    AttackRange = 3f,
                    CooldownDelay = 3,
                    EffectPower = 10,
                    EffectDuration = 30,
                    CastTime = 0,
                    Duration = 30,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                    DisableAggro = true,
                    Automatic = true,
                },
            },
        });
        
        // Entry-level Aliens ground unit costing (70, 0, 0, 0). Speed 5 is the highest among the
        // entries with an empty Requirements list, above the heroes' 4.75 and 4.5. VisionRange is
        // 7, and Category is Ground, Mechanical and Armored.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.WalkingMine,
            BuildCooldown = 5,
            BuyCost = new GameResources(70, 0, 0, 0),
            ResearchCost = new GameResources(70, 0, 0, 0),
            Reqs = new Requirements(),
            UnitConfig = new UnitConfig
            {
                ResearchTime = 10f,
                MaxHP = 300,
                Armor = 10,
                Mass = 500,
                PunchResistance = 0.5f,
                RotationSpeed = 7f,
                Speed = 5f,
                Race = Race.Aliens,
                Category = UnitCategory.Ground | UnitCategory.Mechanical | UnitCategory.Armored,
                DamageEffects = DamageEffect.Sparks | DamageEffect.StealUnitEffect,
                MinZ = 2f,
                MaxZ = 2.5f,
                HalfWidth = 1f,
                HealthBarOffset = new Vector3(0f,2.125f,0f),
                AggroTime = 0.5f,
                AggroMemory = 3f,
                AggroRangeFront = 10,
                AggroRangeBack = 7,
                VisionRange = 7,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // DefaultAttack with AttackRange 1 and MaxFireAngle 360 that does all its
                    // damage as splash: SplashAttackDamage 500 over radius 3 with
                    // SplashMaxMonsterCount 5. CooldownDelay and GlobalCooldown are both 999, the
                    // largest delays in the file after the 9999999 of the EmptySpell entries.
                    SpellKind = SpellKind.MineExplode,
                    SpellRange = SpellRange.Ranged,
                    DefaultAttack = true,
                    AttackRange = 1f,
                    MaxFireAngle = 360f,
                    CooldownDelay = 999,
                    SplashAttackRadius = 3f,
                    SplashAttackDamage = 500f,
                    SplashMaxMonsterCount = 5,
                    CastTime = 0f,
                    GlobalCooldown = 999f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
                }
            }
        });
        
        // Aliens basic ranged unit costing (90, 0, 0, 0), with MaxHP 250 like RevoGirl. It sets
        // MaxEnergy 1000, InitialEnergy 500 and EnergyRegenSpeed 10, though neither of its spells
        // sets a CastCost.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.AlienWithGun,
            BuildCooldown = 5,
            BuyCost = new GameResources(90, 0, 0, 0),
            ResearchCost = new GameResources(90, 0, 0, 0),
            Reqs = new Requirements(),
            UnitConfig = new UnitConfig
            {
                ResearchTime = 10f,
                MaxHP = 250,
                Armor = 0,
                Mass = 250,
                PunchResistance = 0.5f,
                RotationSpeed = 7f,
                Speed = 2f,
                Race = Race.Aliens,
                Category = UnitCategory.Ground | UnitCategory.Biological,
                DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,
                MinZ = 2f,
                MaxZ = 2.5f,
                HalfWidth = 0.225f,
                HealthBarOffset = new Vector3(0f,2.1f,0f),
                AggroTime = 0.5f,
                AggroMemory = 4,
                AggroRangeFront = 10,
                AggroRangeBack = 8,
                VisionRange = 9,
                MaxEnergy = 1000,
                InitialEnergy = 500f,
                EnergyRegenSpeed = 10,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellsSetup.DefaultRangedAttack
                {
                    // DefaultRangedAttack with DefaultAttack set explicitly, AttackDamage 100,
                    // AttackRange 8 and CooldownDelay 1.9. That gives 100 / 1.9 ≈ 52.6 damage per
                    // unit of cooldown, against RevoGirl's ≈ 38.9. The AlienShield after it
                    // matches AlienHero's except for EffectPower 15 and the absence of the
                    // Automatic flag.
                    SpellKind = SpellKind.DefaultRangedAttack,
                    DefaultAttack = true,
                    AttackDamage = 100,
                    AttackRange = 8f,
                    CooldownDelay = 1.9f,
                    CastTime = 0.1f,
                    GlobalCooldown = 0.6f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Flying, UnitCategory.Ground},
                },

                new SpellConfig
                {
                    SpellKind = SpellKind.AlienShield,
                    SpellRange = SpellRange.Ranged,
                    ShowInUI = true,
                    Kind = SpellTarget.OnFriend,
                    FriendlyFire = true,
                    CanWalkAndCast = true,
                    MaxFireAngle = 360,
                    AttackRange = 3f,
                    CooldownDelay = 3,
                    EffectPower = 15,
                    EffectDuration = 30,
                    CastTime = 0,
                    Duration = 30,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                    DisableAggro = true,
                },
            },
        });
        
        // Aliens flyer with Eagle's figures: MaxHP 500, AutoHealSpeed 15, AggroMemory 0.3,
        // PositionOffset (0, 3, 0) and cost (150, 75, 0, 0). Its Category is Flying | Mechanical,
        // and its Requirements list is empty instead of Eagle's prerequisites.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.DeathBall,
            BuildCooldown = 15,
            BuyCost = new GameResources(150, 75, 0, 0),
            ResearchCost = new GameResources(150, 75, 0, 0),
            Reqs = new Requirements(),
            UnitConfig = new UnitConfig
            {
                ResearchTime = 20f,
                MaxHP = 500,
                AutoHealSpeed = 15,
                AutoHealDelay = 2,
                Armor = 0f,
                Mass = 500,
                PunchResistance = 0.5f,
                RotationSpeed = 7f,
                Speed = 3f,
                Race = Race.Aliens,
                Category = UnitCategory.Flying | UnitCategory.Mechanical,
                DamageEffects = DamageEffect.Sparks | DamageEffect.StealUnitEffect,
                MinZ = -1f,
                MaxZ = -1f,
                HalfWidth = 1f,
                HealthBarOffset = new Vector3(0f,1.6f,0f),
                AlignHorizontally = true,
                AggroTime = 0.5f,
                AggroMemory = 0.3f,
                AggroRangeFront = 10,
                AggroRangeBack = 10,
                VisionRange = 20,
                PositionOffset = new Vector3(0f,3f,0f),
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // ChainLightning with AttackDamage 150, CooldownDelay 2.5 and CastTime 0. It
                    // sets AttackRange2 0.8 and EffectDuration 0.8 and has no DamageKoef, unlike
                    // Eagle's Massive bonus. It keeps SplashMaxMonsterCount 5, Special1 0.8,
                    // radius 4 and an empty IncludeCategory. Its AirCrash DeathSpell uses CastTime
                    // 2 instead of 0.
                    SpellKind = SpellKind.ChainLightning,
                    SpellRange = SpellRange.Ranged,
                    DefaultAttack = true,
                    MaxFireAngle = 90,
                    DamageEffects = DamageEffect.Blood | DamageEffect.Sparks,
                    AttackDamage = 150,
                    AttackRange = 8,
                    CooldownDelay = 2.5f,
                    CastTime = 0f,
                    AttackRange2 = 0.8f,
                    EffectDuration = 0.8f,                   
                    SplashMaxMonsterCount = 5,
                    Special1 = 0.8f,
                    SplashAttackRadius = 4,
                    IncludeCategory = new List<UnitCategory>{},                    
                },
            },
            DeathSpell = new SpellConfig
            {
                SpellKind = SpellKind.AirCrash,
                AttackDamage = 0,
                SplashAttackDamage = 100,
                SplashAttackRadius = 2,
                CastTime = 2,
                IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
            }
        });
        
        // Aliens tank built on SteamTank's figures: the same cost (250, 200, 0, 0), MaxHP 2500,
        // Armor 40 and energy settings. RotationSpeed is 1, the lowest here, with Speed 2 and
        // HalfWidth 1.5. Its Requirements name SawMachine and SteamoCopter, the same kinds
        // SteamTank lists.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.Interceptor,
            BuildCooldown = 25,
            BuyCost = new GameResources(250, 200, 0, 0),
            ResearchCost = new GameResources(250, 200, 0, 0),
            Reqs = new Requirements
            {
                new MonsterRequirement(MonsterKind.SawMachine, 1),
                new MonsterRequirement(MonsterKind.SteamoCopter, 1)
            },
            UnitConfig = new UnitConfig
            {
                ResearchTime = 20f,
                MaxHP = 2500,
                Armor = 40,
                Mass = 1000,
                PunchResistance = 1.2f,
                RotationSpeed = 1,
                Speed = 2f,           
                Race = Race.Aliens,
                Category = UnitCategory.Ground | UnitCategory.Mechanical | UnitCategory.Massive | UnitCategory.Armored,
                DamageEffects = DamageEffect.Sparks | DamageEffect.StealUnitEffect,
                MinZ = -1,
                MaxZ = -1,
                HalfWidth = 1.5f,
                HealthBarOffset = new Vector3(0f,2.125f,0f),
                AlignHorizontally = true,
                AggroTime = 0.5f,
                AggroMemory = 4f,
                AggroRangeBack = 4,
                AggroRangeFront = 10,
                VisionRange = 10,
                MaxEnergy = 100f,
                InitialEnergy = 10f,
                EnergyRegenSpeed = 3,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // Same three-spell set as SteamTank with changed numbers. TankShot has
                    // CastTime 0.8, CooldownDelay 2.2 and SplashAttackDamage 375. WaveOfSteam has
                    // AttackRange 1 and sets no MinSplashDamage. The EmptySpell is identical to
                    // SteamTank's, and EmptySpell is again the only DefaultAttack of the three.
                    SpellKind = SpellKind.TankShot,
                    SpellRange = SpellRange.Ranged,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                    ColldownGroup = SpellCooldownGroup.Barrel,
                    DamageEffects = DamageEffect.AnyDamage,
                    MaxFireAngle = 15,
                    CastTime = 0.8f,
                    CooldownDelay = 2.2f,
                    AttackRange = 7f,
                    MinAttackRange = 2,
                    SplashAttackDamage = 375,
                    SplashAttackRadius = 3f,
                    SplashMaxMonsterCount = 5,
                    PunchSpeed = 20 * 0.65f,
                    PunchOffset = new Vector3(0f,-3f,0f),
                    GlobalCooldown = 0.5f,
                },
                new SpellConfig
                {
                    SpellKind = SpellKind.WaveOfSteam,
                    CastCost = new GameResources {{ResourceType.Energy, 20}},
                    SpellRange = SpellRange.Ranged,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                    ColldownGroup = SpellCooldownGroup.Steam,
                    DamageEffects = DamageEffect.Blood,
                    MaxFireAngle = 360f,
                    Duration = 0.5f,
                    CastTime = .3f,
                    CooldownDelay = 2f,
                    AttackRange = 1f,
                    AttackDamage = 0,
                    SplashAttackRadius = 4f,
                    SplashAttackDamage = 1000, 
                    GlobalCooldown = 0.5f,
                },
                new SpellConfig
                {
                    SpellKind = SpellKind.EmptySpell,
                    SpellRange = SpellRange.Ranged,
                    DefaultAttack = true,
                    MaxFireAngle = 180f,
                    CastTime = 0f,
                    CooldownDelay = 9999999f,
                    AttackRange = 7f,
                    SplashAttackRadius = 0,
                    AttackDamage = 0f,
                    SplashAttackDamage = 0f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
                },
            },
            DeathSpell = new SpellConfig
            {
                SpellKind = SpellKind.Destruction,
                AttackDamage = 0,
                SplashAttackDamage = 100,
                SplashAttackRadius = 2,
                CastTime = 2,
                IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
            }
        });
        
        // Aliens ground unit that sets no BuildCooldown and no Reqs, so both are whatever
        // MonsterConfig initialises. Only part of UnitConfig is set: Armor, PunchResistance,
        // RotationSpeed, AggroMemory and the aggro ranges keep UnitConfig's initial values. Speed
        // is written 1.4f/2, which is 0.7.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.Disenergizer,
            BuyCost = new GameResources(250, 125, 0, 0),
            ResearchCost = new GameResources(250, 125, 0, 0),
            UnitConfig = new UnitConfig
            {
                Race = Race.Aliens,
                Mass = 250f,
                MinZ = -1.5f,
                MaxZ = -1.5f,
                AggroTime = 0.5f,
                MaxHP = 950,
                HealthBarOffset = new Vector3(0f, 2f, 0f),
                Category = UnitCategory.Ground | UnitCategory.Mechanical | UnitCategory.Massive,
                DamageEffects = DamageEffect.Sparks | DamageEffect.StealUnitEffect,
                HalfWidth = 1.5f,
                Speed = 1.4f/2,
                VisionRange = 15,
                AlignHorizontally = true,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // Both spells are DefaultAttack. Disenergize copies Interceptor's TankShot
                    // numbers: Barrel group, CastTime 0.8, CooldownDelay 2.2, and
                    // SplashAttackDamage 375 over radius 3 with MinAttackRange 2. Its
                    // DamageEffects is Any. The ChainLightning that follows matches Eagle's in
                    // every value except SplashMaxMonsterCount, which is 1 instead of 5.
                    SpellKind = SpellKind.Disenergize,
                    SpellRange = SpellRange.Ranged,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                    ColldownGroup = SpellCooldownGroup.Barrel,
                    DamageEffects = DamageEffect.Any,
                    DefaultAttack = true,
                    MaxFireAngle = 15,
                    CastTime = 0.8f,
                    CooldownDelay = 2.2f,
                    AttackRange = 7f,
                    MinAttackRange = 2,
                    SplashAttackDamage = 375,
                    SplashAttackRadius = 3f,
                    SplashMaxMonsterCount = 5,
                    PunchSpeed = 20 * 0.65f,
                    PunchOffset = new Vector3(0f,-3f,0f),
                    GlobalCooldown = 0.5f,
                },
                new SpellConfig
                {
                    SpellKind = SpellKind.ChainLightning,
                    SpellRange = SpellRange.Ranged,
                    DefaultAttack = true,
                    MaxFireAngle = 90,
                    DamageEffects = DamageEffect.Blood | DamageEffect.Sparks,
                    AttackDamage = 100,
                    DamageKoef = new DamageBonus {
                        { UnitCategory.Massive, 1.5f },
                    },
                    AttackRange = 8,
                    CooldownDelay = 1f,
                    CastTime = 1f,
                    SplashMaxMonsterCount = 1,
                    Special1 = 0.8f,
                    SplashAttackRadius = 4,
                    IncludeCategory = new List<UnitCategory>{},                    
                },
            }
        });
        
        // Aliens unit sharing Druid's cost (50, 150, 0, 0), MaxHP 600, AutoHealSpeed 18 and energy
        // settings. It differs in Speed 1.5, HalfWidth 1, Category Ground | Mechanical, and
        // DamageEffects Sparks. That DamageEffects is the only UnitConfig value in this file
        // without StealUnitEffect. Its Requirements list is empty.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.MindController,
            BuildCooldown = 25,
            BuyCost = new GameResources(50, 150, 0, 0),
            ResearchCost = new GameResources(50, 150, 0, 0),
            Reqs = new Requirements(),
            UnitConfig = new UnitConfig
            {
                ResearchTime = 20f,
                MaxHP = 600,
                AutoHealSpeed = 18,
                AutoHealDelay = 2,
                Armor = 0f,
                Mass = 400,
                PunchResistance = 0.5f,
                RotationSpeed = 5f,
                Speed = 1.5f,
                Race = Race.Aliens,
                Category = UnitCategory.Ground | UnitCategory.Mechanical,
                DamageEffects = DamageEffect.Sparks,
                MinZ = 2f,
                MaxZ = 2.5f,
                HalfWidth = 1f,
                HealthBarOffset = new Vector3(0f, 2.125f, 0f),
                AggroTime = 0.5f,
                AggroMemory = 4f,
                AggroRangeBack = 10,
                AggroRangeFront = 10,
                VisionRange = 10,
                MaxEnergy = 100,
                InitialEnergy = 25f,
                EnergyRegenSpeed = 1,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // DefaultAttack with zero AttackDamage and an empty GameResources as CastCost.
                    // It sets EffectDuration 2, CooldownDelay 5, CastTime 1, AttackRange 9 and
                    // AttackRange2 20. It lists Ground and Flying and excludes Hero, the flag
                    // carried by Elf, AlienHero and Atara.
                    SpellKind = SpellKind.MindControl,
                    SpellRange = SpellRange.Ranged,
                    DefaultAttack = true,
                    MaxFireAngle = 360f,
                    CastCost = new GameResources(),
                    AttackDamage = 0f,
                    EffectDuration = 2f,
                    CooldownDelay = 5f,
                    CastTime = 1f,
                    GlobalCooldown = 1f,
                    AttackRange = 9f,
                    AttackRange2 = 20,
                    ExcludeCategory = new List<UnitCategory> {UnitCategory.Hero},
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground, UnitCategory.Flying}
                },
            },
        });
        
        // Aliens top-tier flyer with the longest BuildCooldown and ResearchTime in the file, 45
        // each, and the largest VisionRange, 30, but with Speed 0.7. It sets no Reqs, so its
        // prerequisites are whatever MonsterConfig initialises. Its cost matches Dragon's (500,
        // 400, 0, 0).
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.Ufo,
            BuildCooldown = 45,
            BuyCost = new GameResources(500, 400, 0, 0),
            ResearchCost = new GameResources(500, 400, 0, 0),
            UnitConfig = new UnitConfig
            {
                ResearchTime = 45f,
                MaxHP = 2000,
                Armor = 0,
                Mass = 2500,
                PunchResistance = 0.5f,
                RotationSpeed = 5,
                Speed = 0.7f,
                Race = Race.Aliens,
                Category = UnitCategory.Flying | UnitCategory.Biological | UnitCategory.Massive | UnitCategory.Armored,
                DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,
                MinZ = -1.5f,
                MaxZ = -1.5f,
                HalfWidth = 2.5f,
                HealthBarOffset = new Vector3(0f, 2.125f, 0f),
                PositionOffset = new Vector3(0f,4f,0f),
                AggroTime = 0.5f,
                AggroMemory = 1,
                AggroRangeBack = 4,
                AggroRangeFront = 10,
                VisionRange = 30,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // Single DefaultAttack with no damage: AttackRange 5, CastTime 2,
                    // CooldownDelay 30, EffectDuration 2, AttackRange2 0.8, SplashMaxMonsterCount
                    // 1 and an empty IncludeCategory. Its DamageEffects is StealUnitEffect, the
                    // flag carried by every UnitConfig.DamageEffects in this file except
                    // MindController's.
                    SpellKind = SpellKind.StealUnit,
                    SpellRange = SpellRange.Ranged,
                    DefaultAttack = true,
                    MaxFireAngle = 90,
                    DamageEffects = DamageEffect.StealUnitEffect,
                    AttackDamage = 0,
                    AttackRange = 5,
                    CooldownDelay = 30,
                    CastTime = 2,             
                    AttackRange2 = 0.8f,
                    EffectDuration = 2f,
                    SplashMaxMonsterCount = 1,              
                    IncludeCategory = new List<UnitCategory>{},                    
                },
            },
        });
        
        // Neutral counterpart of Scorpion, with MaxHP 450, AutoHealSpeed 13.5 and cost (50, 0, 0,
        // 0). It uses Speed 2, HalfWidth 1.25 and VisionRange 7 instead of Scorpion's 2.5, 1.9 and
        // 10. MastadontBoss lists it as a prerequisite together with ElfArcher.
        monsterList.Add( new MonsterConfig
        {
            MonsterKind = MonsterKind.GiantAnt,
            BuildCooldown = 5,
            BuyCost = new GameResources(50, 0, 0, 0),
            ResearchCost = new GameResources(50, 0, 0, 0),
            Reqs = new Requirements(),
            UnitConfig = new UnitConfig
            {
                ResearchTime = 10f,
                MaxHP = 450,
                AutoHealSpeed = 13.5f,
                AutoHealDelay = 2,
                Armor = 0f,
                Mass = 200f,
                PunchResistance = 0f,
                RotationSpeed = 6,
                Speed = 2,
                Race = Race.Neutral,
                Category = UnitCategory.Ground | UnitCategory.Biological,
                DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,
                MinZ = 2f,
                MaxZ = 2.5f,
                HalfWidth = 1.25f,
                HealthBarOffset = new Vector3(0f,1.5f,0f),
                AlignHorizontally = true,
                AggroTime = 0.5f,
                AggroMemory = 2f,
                AggroRangeFront = 10,
                AggroRangeBack = 5,
                VisionRange = 7,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // Differs from Scorpion's set mainly in range. The poison entry is Ranged with
                    // AttackRange 1 and DisablePrediction. EmptySpell is Ranged with AttackRange
                    // 0.2, DisablePrediction and MinDamage -0.01. The split on Biological between
                    // the poison and DefaultMeleeAttack is the same as Scorpion's, and all three
                    // entries share the AntAttack group.
                    SpellKind = SpellKind.GiantAntPoison,
                    SpellRange = SpellRange.Ranged,
                    DefaultAttack = true,
                    MaxFireAngle = 90f,
                    AttackDamage = 80,
                    CooldownDelay = 2,
                    AttackRange = 1f,
                    EffectDuration = 5,
                    EffectPower = 50,
                    CastTime = 0.5f,
                    GlobalCooldown = 0f,
                    ColldownGroup = SpellCooldownGroup.AntAttack,
                    IncludeCategory = new List<UnitCategory>{UnitCategory.Ground | UnitCategory.Biological},
                    DisablePrediction = true,
                },
                new SpellConfig
                {
                    SpellKind = SpellKind.DefaultMeleeAttack,
                    SpellRange = SpellRange.Melee,
                    DefaultAttack = true,
                    MaxFireAngle = 90f,
                    AttackDamage = 80f,
                    CooldownDelay = 2f,
                    AttackRange = 0.2f,
                    EffectDuration = 5f,
                    EffectPower = 50,
                    CastTime = 0.5f,
                    GlobalCooldown = 0f,
                    ColldownGroup = SpellCooldownGroup.AntAttack,
                    ExcludeCategory = new List<UnitCategory>{UnitCategory.Biological},
                    IncludeCategory = new List<UnitCategory>{UnitCategory.Ground},
                },
                new SpellConfig
                {
                    SpellKind = SpellKind.EmptySpell,
                    SpellRange = SpellRange.Ranged,
                    DefaultAttack = true,
                    MaxFireAngle = 180f,
                    CastTime = 0.5f,
                    CooldownDelay = 9999999f,
                    AttackRange = 0.2f,
                    SplashAttackRadius = 0,
                    AttackDamage = 0f,
                    MinDamage = -0.01f,
                    SplashAttackDamage = 0f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                    DisablePrediction = true,
                },
            },
        } );
        
        // Smaller Neutral ant with MaxHP 200, HealthBarSizeScale 0.75 and RotationSpeed 15, and no
        // AutoHealSpeed set. PunchResistance is written 0f/3f, which evaluates to 0. MinZ 2.7 and
        // MaxZ 2.8 match ScorpionSmall.
        monsterList.Add( new MonsterConfig
        {
            MonsterKind = MonsterKind.GiantAntSmall,
            BuildCooldown = 5,
            BuyCost = new GameResources(50, 0, 0, 0),
            ResearchCost = new GameResources(50, 0, 0, 0),
            Reqs = new Requirements(),
            UnitConfig = new UnitConfig
            {
                ResearchTime = 10f,
                MaxHP = 200,
                Armor = 0f,
                Mass = 200f,
                PunchResistance = 0f/3f,
                RotationSpeed = 15,
                Speed = 2,
                Race = Race.Neutral,
                Category = UnitCategory.Ground | UnitCategory.Biological,
                DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,
                MinZ = 2.7f,
                MaxZ = 2.8f,
                HalfWidth = 0.75f,
                HealthBarOffset = new Vector3(0f,1.5f,0f),
                HealthBarSizeScale = 0.75f,
                AlignHorizontally = true,
                AggroTime = 0.5f,
                AggroMemory = 2f,
                AggroRangeFront = 10,
                AggroRangeBack = 5,
                VisionRange = 7,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // Single DefaultAttack: GiantAntPoison at half GiantAnt's damage, 40, with
                    // CastTime 0.1 and AttackRange 0.2. Its IncludeCategory lists Ground alone
                    // rather than the combined Ground | Biological. No DefaultMeleeAttack or
                    // EmptySpell is configured alongside it.
                    SpellKind = SpellKind.GiantAntPoison,
                    SpellRange = SpellRange.Ranged,
                    DefaultAttack = true,
                    MaxFireAngle = 90f,
                    AttackDamage = 40,
                    CooldownDelay = 2,
                    AttackRange = 0.2f,
                    EffectDuration = 5,
                    EffectPower = 50,
                    CastTime = 0.1f,
                    GlobalCooldown = 0f,
                    ColldownGroup = SpellCooldownGroup.AntAttack,
                    IncludeCategory = new List<UnitCategory>{UnitCategory.Ground},
                },
            },
        } );
        
        // Neutral scorpion with MaxHP 200 against Scorpion's 450, the same AutoHealSpeed of 13.5,
        // HalfWidth 0.9 and HealthBarSizeScale 0.75. MinZ 2.7 and MaxZ 2.8 match GiantAntSmall.
        monsterList.Add( new MonsterConfig
        {
            MonsterKind = MonsterKind.ScorpionSmall,
            BuildCooldown = 5,
            BuyCost = new GameResources(50, 0, 0, 0),
            ResearchCost = new GameResources(50, 0, 0, 0),
            Reqs = new Requirements(),
            UnitConfig = new UnitConfig
            {
                ResearchTime = 10f,
                MaxHP = 200,
                AutoHealSpeed = 13.5f,
                AutoHealDelay = 2,
                Armor = 0f,
                Mass = 200f,
                PunchResistance = 0f,
                RotationSpeed = 6,
                Speed = 2,
                Race = Race.Neutral,
                Category = UnitCategory.Ground | UnitCategory.Biological,
                DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,
                MinZ = 2.7f,
                MaxZ = 2.8f,
                HalfWidth = 0.9f,
                HealthBarOffset = new Vector3(0f,1.5f,0f),
                HealthBarSizeScale = 0.75f,
                AlignHorizontally = true,
                AggroTime = 0.5f,
                AggroMemory = 2f,
                AggroRangeFront = 10,
                AggroRangeBack = 5,
                VisionRange = 7,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // Same three-entry pattern as Scorpion, with both damaging entries at 40
                    // instead of 80 and EffectDuration 5 on the poison instead of 4. The
                    // EmptySpell here is Ranged, while Scorpion's is Melee.
                    SpellKind = SpellKind.GiantAntPoison,
                    SpellRange = SpellRange.Melee,
                    DefaultAttack = true,
                    MaxFireAngle = 90f,
                    AttackDamage = 40,
                    CooldownDelay = 2,
                    AttackRange = 0f,
                    EffectDuration = 5,
                    EffectPower = 50,
                    CastTime = 0.5f,
                    GlobalCooldown = 0f,
                    ColldownGroup = SpellCooldownGroup.AntAttack,
                    IncludeCategory = new List<UnitCategory>{UnitCategory.Ground | UnitCategory.Biological}
                },
                new SpellConfig
                {
                    SpellKind = SpellKind.DefaultMeleeAttack,
                    SpellRange = SpellRange.Melee,
                    DefaultAttack = true,
                    MaxFireAngle = 90f,
                    AttackDamage = 40,
                    CooldownDelay = 2,
                    AttackRange = 0.2f,
                    EffectDuration = 5,
                    EffectPower = 50,
                    CastTime = 0.5f,
                    GlobalCooldown = 0f,
                    ColldownGroup = SpellCooldownGroup.AntAttack,
                    ExcludeCategory = new List<UnitCategory>{UnitCategory.Biological},
                    IncludeCategory = new List<UnitCategory>{UnitCategory.Ground},
                },
                new SpellConfig
                {
                    SpellKind = SpellKind.EmptySpell,
                    SpellRange = SpellRange.Ranged,
                    DefaultAttack = true,
                    MaxFireAngle = 180f,
                    CastTime = 0.5f,
                    CooldownDelay = 9999999f,
                    AttackRange = 0f,
                    AttackDamage = 0f,
                    SplashAttackDamage = 0f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
                },
            },
        });
        
        // Neutral boss with MaxHP 4500, ten times Scorpion's 450, Mass 2000, HalfWidth 2.75 and
        // HealthBarSizeScale 1.25. It keeps the cost (50, 0, 0, 0) and AutoHealSpeed 13.5 of the
        // small scorpions.
        monsterList.Add( new MonsterConfig
        {
            MonsterKind = MonsterKind.ScorpionBoss,
            BuildCooldown = 5,
            BuyCost = new GameResources(50, 0, 0, 0),
            ResearchCost = new GameResources(50, 0, 0, 0),
            Reqs = new Requirements(),
            UnitConfig = new UnitConfig
            {
                ResearchTime = 10f,
                MaxHP = 4500,
                AutoHealSpeed = 13.5f,
                AutoHealDelay = 2,
                Armor = 0f,
                Mass = 2000f,
                PunchResistance = 0f,
                RotationSpeed = 10,
                Speed = 3,
                Race = Race.Neutral,
                Category = UnitCategory.Ground | UnitCategory.Biological,
                DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,
                MinZ = -1,
                MaxZ = -1,
                HalfWidth = 2.75f,
                HealthBarOffset = new Vector3(0f,1.5f,0f),
                HealthBarSizeScale = 1.25f,
                AlignHorizontally = true,
                AggroTime = 0.5f,
                AggroMemory = 2f,
                AggroRangeFront = 10,
                AggroRangeBack = 5,
                VisionRange = 7,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // Both damaging entries use AttackDamage 500 * 1.6f, which is 800, ten times
                    // Scorpion's 80. Only the poison entry adds a DamageKoef mapping Hero to 0.5;
                    // the melee entry, which excludes Biological, has none. The EmptySpell keeps
                    // the zero-damage, 9999999-cooldown pattern.
                    SpellKind = SpellKind.GiantAntPoison,
                    SpellRange = SpellRange.Melee,
                    DefaultAttack = true,
                    MaxFireAngle = 90f,
                    AttackDamage = 500 * 1.6f,
                    DamageKoef = new DamageBonus {{UnitCategory.Hero,0.5f}},
                    CooldownDelay = 2,
                    AttackRange = 0f,
                    EffectDuration = 5,
                    EffectPower = 50,
                    CastTime = 0.5f,
                    GlobalCooldown = 0f,
                    ColldownGroup = SpellCooldownGroup.AntAttack,
                    IncludeCategory = new List<UnitCategory>{UnitCategory.Ground | UnitCategory.Biological}
                },
                new SpellConfig
                {
                    SpellKind = SpellKind.DefaultMeleeAttack,
                    SpellRange = SpellRange.Melee,
                    DefaultAttack = true,
                    MaxFireAngle = 90f,
                    AttackDamage = 500 * 1.6f,
                    CooldownDelay = 2,
                    AttackRange = 0.2f,
                    EffectDuration = 5,
                    EffectPower = 50,
                    CastTime = 0.5f,
                    GlobalCooldown = 0f,
                    ColldownGroup = SpellCooldownGroup.AntAttack,
                    ExcludeCategory = new List<UnitCategory>{UnitCategory.Biological},
                    IncludeCategory = new List<UnitCategory>{UnitCategory.Ground},
                },
                new SpellConfig
                {
                    SpellKind = SpellKind.EmptySpell,
                    SpellRange = SpellRange.Melee,
                    DefaultAttack = true,
                    MaxFireAngle = 180f,
                    CastTime = 0.5f,
                    CooldownDelay = 9999999f,
                    AttackRange = 0f,
                    AttackDamage = 0f,
                    SplashAttackDamage = 0f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
                },
            },
        } );
        
        // Neutral Mastadont with MaxHP 750 and RotationSpeed 10. BuyCost and ResearchCost are
        // empty GameResources rather than four explicit values. It sets no BuildCooldown and no
        // MinZ or MaxZ.
        monsterList.Add( new MonsterConfig
        {
            MonsterKind = MonsterKind.MastadontSmall,
            BuyCost = new GameResources(),
            ResearchCost = new GameResources(),
            Reqs = new Requirements(),
            UnitConfig = new UnitConfig
            {
                ResearchTime = 20f,
                MaxHP = 750f,
                Armor = 10f,
                Mass = 500f,
                PunchResistance = 1f,
                RotationSpeed = 10f,
                Speed = 2f,
                Race = Race.Neutral,
                Category = UnitCategory.Ground | UnitCategory.Biological | UnitCategory.Armored,
                DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,
                HalfWidth = 0.65f,
                HealthBarOffset = new Vector3(0f,1.5f,0f),
                HealthBarSizeScale = 0.75f,
                AlignHorizontally = true,
                AggroTime = 0.5f,
                AggroMemory = 4f,
                AggroRangeFront = 10,
                AggroRangeBack = 6,
                VisionRange = 8,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // Charge matches Mastadont's except that it carries its own ResearchCost of
                    // (20, 120, 0, 0). BearAttack here has AttackDamage 100, PunchSpeed 1 instead
                    // of 13, AttackRange 0, CastTime and CooldownDelay both 0.5, and no
                    // GlobalCooldown.
                    SpellKind = SpellKind.Charge,
                    SpellRange = SpellRange.Melee,
                    ShowInUI = true,
                    CanWalkAndCast = true,
                    MaxFireAngle = 360,
                    ResearchCost = new GameResources(20, 120, 0, 0),
                    AttackRange = 5f,
                    CooldownDelay = 10,
                    EffectPower = 2.5f,
                    CastTime = 0.0f,
                    Duration = 4,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                },
                new SpellConfig
                {
                    SpellKind = SpellKind.BearAttack,
                    SpellRange = SpellRange.Melee,
                    CanWalkAndCast = true,
                    ShowInUI = true,
                    DefaultAttack = true,
                    MaxFireAngle = 180f,
                    AttackDamage = 100,
                    PunchOffset = new Vector3(0f,-2f,2f),
                    PunchSpeed = 1f,     
                    AttackRange = 0,
                    CooldownDelay = 0.5f,
                    CastTime = 0.5f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                },
            },
        } );
        
        // Neutral boss requiring GiantAnt and ElfArcher. MaxHP 10000 is five times Mastadont's
        // 2000, with Armor 50, and its Category has both Ground and Flying, as Ent's does. Its
        // cost of (1000, 250, 0, 0) has the largest first component in the file.
        monsterList.Add( new MonsterConfig
        {
            MonsterKind = MonsterKind.MastadontBoss,
            BuildCooldown = 15,
            BuyCost = new GameResources(1000, 250, 0, 0),
            ResearchCost = new GameResources(1000, 250, 0, 0),
            Reqs = new Requirements
            {
                new MonsterRequirement(MonsterKind.GiantAnt, 1),
                new MonsterRequirement(MonsterKind.ElfArcher, 1)
            },
            UnitConfig = new UnitConfig
            {
                ResearchTime = 20f,
                MaxHP = 10000,
                AutoHealSpeed = 45,
                AutoHealDelay = 2,
                Armor = 50,
                Mass = 2500,
                PunchResistance = 1f,
                RotationSpeed = 10f,
                Speed = 2,
                Race = Race.Neutral,
                Category = UnitCategory.Ground | UnitCategory.Flying | UnitCategory.Biological | UnitCategory.Massive |
                           UnitCategory.Armored,
                DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,
                MinZ = -1.5f,
                MaxZ = -1.5f,
                HalfWidth = 2.5f,
                HealthBarOffset = new Vector3(0f,1.5f,0f),
                HealthBarSizeScale = 1.5f,
                AlignHorizontally = true,
                AggroTime = 0.5f,
                AggroMemory = 4f,
                AggroRangeFront = 10,
                AggroRangeBack = 6,
                VisionRange = 8,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // Charge uses EffectPower 2 against 2.5 for the other Mastadont entries.
                    // BearAttack deals 1000 with a DamageKoef mapping Hero to 0.5, PunchSpeed 20,
                    // AttackRange 0.5, CooldownDelay 1.5 and GlobalCooldown 0.5.
                    SpellKind = SpellKind.Charge,
                    SpellRange = SpellRange.Melee,
                    ShowInUI = true,
                    CanWalkAndCast = true,
                    MaxFireAngle = 360,
                    AttackRange = 5f,
                    CooldownDelay = 10,
                    EffectPower = 2f,
                    CastTime = 0.0f,
                    Duration = 4,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                },
                new SpellConfig
                {
                    SpellKind = SpellKind.BearAttack,
                    SpellRange = SpellRange.Melee,
                    CanWalkAndCast = true,
                    ShowInUI = true,
                    DefaultAttack = true,
                    MaxFireAngle = 180f,
                    AttackDamage = 1000,
                    DamageKoef = new DamageBonus {{UnitCategory.Hero,0.5f}},
                    PunchOffset = new Vector3(0f,-2f,2f),
                    PunchSpeed = 20.0f,     
                    AttackRange = 0.5f,
                    CooldownDelay = 1.5f,
                    GlobalCooldown = 0.5f,
                    CastTime = 0.5f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                },
            },
        } );
        
        // MaxHP is written 350*2, which is 700, twice ElfArcher's. HalfWidth 0.6,
        // HealthBarSizeScale 1.25, MinZ 1 and MaxZ 1.5 differ from ElfArcher; the cost and other
        // stats match it.
        monsterList.Add( new MonsterConfig
        {
            MonsterKind = MonsterKind.ElfArcherBoss,
            BuildCooldown = 5,
            BuyCost = new GameResources(80, 0, 0, 0),
            ResearchCost = new GameResources(80, 0, 0, 0),
            Reqs = new Requirements(),
            UnitConfig = new UnitConfig
            {
                ResearchTime = 10f,
                MaxHP = 350*2,
                AutoHealSpeed = 10.5f,
                AutoHealDelay = 2,
                Armor = 5f,
                Mass = 250f,
                PunchResistance = 0.5f,
                RotationSpeed = 7f,
                Speed = 2.5f,
                Race = Race.Neutral,
                Category = UnitCategory.Ground | UnitCategory.Biological,
                DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,
                MinZ = 1f,
                MaxZ = 1.5f,
                HalfWidth = 0.6f,
                HealthBarOffset = new Vector3(0f,2.1f,0f),
                HealthBarSizeScale = 1.25f,
                AggroTime = 0.5f,
                AggroMemory = 2,
                AggroRangeFront = 10,
                AggroRangeBack = 7,
                VisionRange = 10,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // ArcherAttack with double ElfArcher's damage, 180. Its timings, range and
                    // Ground/Flying list are otherwise the same.
                    SpellKind = SpellKind.ArcherAttack,
                    SpellRange = SpellRange.Ranged,
                    DefaultAttack = true,
                    MaxFireAngle = 45f,
                    AttackDamage = 180f,
                    CooldownDelay = 2.4f,
                    GlobalCooldown = 0.1f,
                    AttackRange = 7f,
                    CastTime = 0.1f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground, UnitCategory.Flying},
                },
            }
        });
        
        // Neutral Eagle with MaxHP 200, HalfWidth 0.5 and HealthBarSizeScale 0.75. It keeps
        // Eagle's Requirements, costs and aggro settings but sets no MinZ or MaxZ.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.EagleSmall,
            BuildCooldown = 15,
            BuyCost = new GameResources(150, 75, 0, 0),
            ResearchCost = new GameResources(150, 75, 0, 0),
            Reqs = new Requirements
            {
                new MonsterRequirement(MonsterKind.Scorpion, 1),
                new MonsterRequirement(MonsterKind.ElfArcher, 1)
            },
            UnitConfig = new UnitConfig
            {
                ResearchTime = 20f,
                MaxHP = 200,
                AutoHealSpeed = 15,
                AutoHealDelay = 2,
                Armor = 0f,
                Mass = 500f,
                PunchResistance = 0.5f,
                RotationSpeed = 7f,
                Speed = 3f,
                Race = Race.Neutral,
                Category = UnitCategory.Flying | UnitCategory.Biological,
                DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,
                HalfWidth = 0.5f,
                HealthBarOffset = new Vector3(0f,1.6f,0f),
                HealthBarSizeScale = 0.75f,
                AggroTime = 0.5f,
                AggroMemory = 0.3f,
                AggroRangeFront = 10,
                AggroRangeBack = 10,
                VisionRange = 20,
                PositionOffset = new Vector3(0f,3f,0f),
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // Same ChainLightning shape as DeathBall's, with CastTime 0, CooldownDelay
                    // 2.5, and AttackRange2 and EffectDuration both 0.8. AttackDamage is 75, half
                    // of DeathBall's 150.
                    SpellKind = SpellKind.ChainLightning,
                    SpellRange = SpellRange.Ranged,
                    DefaultAttack = true,
                    MaxFireAngle = 90,
                    DamageEffects = DamageEffect.Blood | DamageEffect.Sparks,
                    AttackDamage = 75,
                    AttackRange = 8,
                    CooldownDelay = 2.5f,
                    CastTime = 0f,
                    AttackRange2 = 0.8f,
                    EffectDuration = 0.8f,
                    SplashMaxMonsterCount = 5,
                    Special1 = 0.8f,
                    SplashAttackRadius = 4,
                    IncludeCategory = new List<UnitCategory>{},                    
                },
            },
            DeathSpell = new SpellConfig
            {
                SpellKind = SpellKind.AirCrash,
                AttackDamage = 0,
                SplashAttackDamage = 100,
                SplashAttackRadius = 2,
                CastTime = 0,
                IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
            }
        });
        
        // MaxHP 500*2 = 1000 and Armor 20, against Eagle's 500 and 0. Other figures follow Eagle,
        // with Race Neutral, HealthBarSizeScale 1.25 and MinZ = MaxZ = -1.5.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.EagleBoss,
            BuildCooldown = 15,
            BuyCost = new GameResources(150, 75, 0, 0),
            ResearchCost = new GameResources(150, 75, 0, 0),
            Reqs = new Requirements
            {
                new MonsterRequirement(MonsterKind.Scorpion, 1),
                new MonsterRequirement(MonsterKind.ElfArcher, 1)
            },
            UnitConfig = new UnitConfig
            {
                ResearchTime = 20f,
                MaxHP = 500*2,
                AutoHealSpeed = 15,
                AutoHealDelay = 2,
                Armor = 20f,
                Mass = 500f,
                PunchResistance = 0.5f,
                RotationSpeed = 7f,
                Speed = 3f,
                Race = Race.Neutral,
                Category = UnitCategory.Flying | UnitCategory.Biological,
                DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,
                MinZ = -1.5f,
                MaxZ = -1.5f,
                HalfWidth = 1.25f,
                HealthBarOffset = new Vector3(0f, 1.6f, 0f),
                HealthBarSizeScale = 1.25f,
                AggroTime = 0.5f,
                AggroMemory = 0.3f,
                AggroRangeFront = 10,
                AggroRangeBack = 10,
                VisionRange = 20,
                PositionOffset = new Vector3(0f,3f,0f),
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // Same ChainLightning layout as EagleSmall with AttackDamage 200, about 2.67
                    // times its 75. It sets no DamageKoef.
                    SpellKind = SpellKind.ChainLightning,
                    SpellRange = SpellRange.Ranged,
                    DefaultAttack = true,
                    MaxFireAngle = 90,
                    DamageEffects = DamageEffect.Blood | DamageEffect.Sparks,
                    AttackDamage = 200,
                    AttackRange = 8,
                    CooldownDelay = 2.5f,
                    CastTime = 0f,
                    AttackRange2 = 0.8f,
                    EffectDuration = 0.8f,
                    SplashMaxMonsterCount = 5,
                    Special1 = 0.8f,
                    SplashAttackRadius = 4,
                    IncludeCategory = new List<UnitCategory>{},                    
                },
            },
            DeathSpell = new SpellConfig
            {
                SpellKind = SpellKind.AirCrash,
                AttackDamage = 0,
                SplashAttackDamage = 100,
                SplashAttackRadius = 2,
                CastTime = 0,
                IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
            }
        });
        
        // Neutral Ent with MaxHP 2000, half of Ent's 4000, AutoHealSpeed 60 and Speed 1. Its
        // Category drops Flying but keeps Wooden, so the SawMachine family's DamageKoef still
        // names it.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.EntSmall,
            BuildCooldown = 25,
            BuyCost = new GameResources(300, 150, 0, 0),
            ResearchCost = new GameResources(300, 150, 0, 0),
            Reqs = new Requirements
            {
                new MonsterRequirement(MonsterKind.Mastadont, 1),
                new MonsterRequirement(MonsterKind.Eagle, 1)
            },
            UnitConfig = new UnitConfig
            {
                ResearchTime = 20f,
                MaxHP = 2000,
                AutoHealSpeed = 60,
                AutoHealDelay = 2,
                Armor = 10,
                Mass = 1000,
                PunchResistance = 3f,
                RotationSpeed = 5f,
                Speed = 1f,
                Race = Race.Neutral,
                Category = UnitCategory.Ground | UnitCategory.Biological | UnitCategory.Massive | UnitCategory.Armored | UnitCategory.Wooden,
                DamageEffects = DamageEffect.StealUnitEffect,
                HalfWidth = 1f,
                HealthBarOffset = new Vector3(0f,1.5f,0f),
                HealthBarSizeScale = 0.75f,
                AggroTime = 0.5f,
                AggroMemory = 4f,
                AggroRangeFront = 10,
                AggroRangeBack = 5,
                VisionRange = 8,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // Ent's attack at half the splash, 250, plus MinDamage -0.01, the same
                    // negative value used on GiantAnt's EmptySpell.
                    SpellKind = SpellKind.DefaultMeleeAttack,
                    SpellRange = SpellRange.Melee,
                    DefaultAttack = true,
                    MaxFireAngle = 45,
                    MinDamage = -0.01f,
                    SplashAttackDamage = 250,
                    SplashMaxMonsterCount = 5,
                    SplashAttackRadius = 1f,
                    PunchOffset = new Vector3(0f,-2f,2f),
                    PunchSpeed = 20 * 0.65f,
                    AttackRange = 0,
                    CooldownDelay = 2f,
                    CastTime = 1f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                },
            },
        });
        
        // MaxHP 20000 is second only to SawMachineCrystal's 25000, with Armor 40 and Mass 4000.
        // Its Category keeps Ground, Flying and Wooden like Ent's.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.EntBoss,
            BuildCooldown = 25,
            BuyCost = new GameResources(300, 150, 0, 0),
            ResearchCost = new GameResources(300, 150, 0, 0),
            Reqs = new Requirements
            {
                new MonsterRequirement(MonsterKind.Mastadont, 1),
                new MonsterRequirement(MonsterKind.Eagle, 1)
            },
            UnitConfig = new UnitConfig
            {
                ResearchTime = 20f,
                MaxHP = 20000,
                AutoHealSpeed = 120,
                AutoHealDelay = 2,
                Armor = 40,
                Mass = 4000,
                PunchResistance = 3f,
                RotationSpeed = 3f,
                Speed = 2f,
                Race = Race.Neutral,
                Category = UnitCategory.Ground | UnitCategory.Flying | UnitCategory.Biological | UnitCategory.Massive | UnitCategory.Armored | UnitCategory.Wooden,
                DamageEffects = DamageEffect.StealUnitEffect,
                MinZ = -1.5f,
                MaxZ = -1.5f,
                HalfWidth = 1.4f,
                HealthBarOffset = new Vector3(0f,1.5f,0f),
                HealthBarSizeScale = 1.25f,
                AggroTime = 0.5f,
                AggroMemory = 4f,
                AggroRangeFront = 10,
                AggroRangeBack = 5,
                VisionRange = 8,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // SplashAttackDamage is written 500 * 2f, which is 1000, with a DamageKoef
                    // mapping Hero to 0.5. CooldownDelay is 2f*1.2f = 2.4 and PunchSpeed 20 *
                    // 0.85f = 17. SplashAttackRadius and AttackRange are both 0.5.
                    SpellKind = SpellKind.DefaultMeleeAttack,
                    SpellRange = SpellRange.Melee,
                    DefaultAttack = true,
                    MaxFireAngle = 45,
                    SplashAttackDamage = 500 * 2f,
                    DamageKoef = new DamageBonus {{UnitCategory.Hero,0.5f}},
                    SplashMaxMonsterCount = 5,
                    SplashAttackRadius = 0.5f,
                    PunchOffset = new Vector3(0f,-2f,2f),
                    PunchSpeed = 20 * 0.85f,
                    AttackRange = 0.5f,
                    CooldownDelay = 2f*1.2f,
                    CastTime = 0.6f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                },
            },
        });
        
        // Neutral Cannon without Massive in its Category, with RotationSpeed 8 against 15 and no
        // MinZ or MaxZ. Its cost, MaxHP and Armor match Cannon's.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.CannonSmall,
            BuildCooldown = 25,
            BuyCost = new GameResources(300, 175, 0, 0),
            ResearchCost = new GameResources(300, 175, 0, 0),
            Reqs = new Requirements
            {
                new MonsterRequirement(MonsterKind.SawMachine, 1),
                new MonsterRequirement(MonsterKind.SteamoCopter, 1)
            },
            UnitConfig = new UnitConfig
            {
                ResearchTime = 20f,
                MaxHP = 1000,
                Armor = 30f,
                Mass = 2000,
                PunchResistance = 0.5f,
                RotationSpeed = 8,
                Speed = 2.5f,
                Race = Race.Neutral,
                Category = UnitCategory.Ground | UnitCategory.Mechanical | UnitCategory.Armored,
                DamageEffects = DamageEffect.Sparks | DamageEffect.StealUnitEffect,
                HalfWidth = 1.5f,
                HealthBarOffset = new Vector3(0f,2.125f,0f),
                AlignHorizontally = true,
                AggroTime = 0.2f,
                AggroMemory = 4,
                AggroRangeFront = 15,
                AggroRangeBack = 4,
                VisionRange = 20,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // Same pair as Cannon, but CannonSiege's MinAttackRange is 2 instead of 4.
                    // CannonShot has no DisableAggro, and its splash is 300 instead of 750.
                    SpellKind = SpellKind.CannonSiege,
                    SpellRange = SpellRange.Ranged,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                    DefaultAttack = true,
                    MaxFireAngle = 180f,             
                    CastTime = 2,
                    CooldownDelay = 2,
                    AttackRange = 15f,
                    MinAttackRange = 2,
                    GlobalCooldown = 1f,
                    Special1 = 7f,
                },
                new SpellConfig
                {
                    SpellKind = SpellKind.CannonShot,
                    SpellRange = SpellRange.Ranged,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                    ColldownGroup = SpellCooldownGroup.Barrel,
                    DamageEffects = DamageEffect.Blood,
                    MaxFireAngle = 30,
                    CastTime = 0.8f,
                    CooldownDelay = 3f,
                    AttackRange = 15f,
                    MinAttackRange = 4,
                    SplashAttackDamage = 300,
                    SplashAttackRadius = 5f,
                    SplashMaxMonsterCount = 5,
                    PunchSpeed = 20 * 0.65f,
                    PunchOffset = new Vector3(0f,-3f,0f),
                    GlobalCooldown = 1f,
                },
            },
            DeathSpell = new SpellConfig
            {
                SpellKind = SpellKind.Destruction,
                AttackDamage = 0,
                SplashAttackDamage = 100,
                SplashAttackRadius = 2,
                CastTime = 2,
                IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
            }
        });
        
        // MaxHP 1000 and Armor 30 equal Cannon's. The differences are Race Neutral, RotationSpeed
        // 8, and MinZ and MaxZ both -1.8.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.CannonBoss,
            BuildCooldown = 25,
            BuyCost = new GameResources(300, 175, 0, 0),
            ResearchCost = new GameResources(300, 175, 0, 0),
            Reqs = new Requirements
            {
                new MonsterRequirement(MonsterKind.SawMachine, 1),
                new MonsterRequirement(MonsterKind.SteamoCopter, 1)
            },
            UnitConfig = new UnitConfig
            {
                ResearchTime = 20f,
                MaxHP = 1000,
                Armor = 30,
                Mass = 2000,
                PunchResistance = 0.5f,
                RotationSpeed = 8,
                Speed = 2.5f,
                Race = Race.Neutral,
                Category = UnitCategory.Ground | UnitCategory.Mechanical | UnitCategory.Massive | UnitCategory.Armored,
                DamageEffects = DamageEffect.Sparks | DamageEffect.StealUnitEffect,
                MinZ = -1.8f,
                MaxZ = -1.8f,
                HalfWidth = 1.5f,
                HealthBarOffset = new Vector3(0f,2.125f,0f),
                AlignHorizontally = true,
                AggroTime = 0.2f,
                AggroMemory = 4,
                AggroRangeFront = 15,
                AggroRangeBack = 4,
                VisionRange = 20,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // CannonSiege as in CannonSmall, with MinAttackRange 2. CannonShot keeps
                    // Cannon's 750 splash and adds a DamageKoef mapping Hero to 0.5; like
                    // CannonSmall's, it omits DisableAggro.
                    SpellKind = SpellKind.CannonSiege,
                    SpellRange = SpellRange.Ranged,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                    DefaultAttack = true,
                    MaxFireAngle = 180f,             
                    CastTime = 2,
                    CooldownDelay = 2,
                    AttackRange = 15f,
                    MinAttackRange = 2,
                    GlobalCooldown = 1f,
                    Special1 = 7f,
                },
                new SpellConfig
                {
                    SpellKind = SpellKind.CannonShot,
                    SpellRange = SpellRange.Ranged,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                    ColldownGroup = SpellCooldownGroup.Barrel,
                    DamageEffects = DamageEffect.Blood,
                    MaxFireAngle = 30,
                    CastTime = 0.8f,
                    CooldownDelay = 3f,
                    AttackRange = 15f,
                    MinAttackRange = 4,
                    SplashAttackDamage = 750,
                    DamageKoef = new DamageBonus {{UnitCategory.Hero,0.5f}},
                    SplashAttackRadius = 5f,
                    SplashMaxMonsterCount = 5,
                    PunchSpeed = 20 * 0.65f,
                    PunchOffset = new Vector3(0f,-3f,0f),
                    GlobalCooldown = 1f,
                },
            },
            DeathSpell = new SpellConfig
            {
                SpellKind = SpellKind.Destruction,
                AttackDamage = 0,
                SplashAttackDamage = 100,
                SplashAttackRadius = 2,
                CastTime = 2,
                IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
            }
        });
        
        // MaxHP is written 5000*2, which is 10000, with RotationSpeed 10 and the Massive flag that
        // SawMachine lacks. The Requirements and costs are SawMachine's.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.SawMachineBoss,
            BuildCooldown = 15,
            BuyCost = new GameResources(150, 50, 0, 0),
            ResearchCost = new GameResources(150, 50, 0, 0),
            Reqs = new Requirements
            {
                new MonsterRequirement(MonsterKind.RevoGirl, 1),
                new MonsterRequirement(MonsterKind.Hammer, 1)
            },
            UnitConfig = new UnitConfig
            {
                ResearchTime = 15f,
                MaxHP = 5000*2,
                Armor = 20,
                Mass = 1000,
                PunchResistance = 15f,
                RotationSpeed = 10,
                Speed = 3f,
                Race = Race.Neutral,
                Category = UnitCategory.Ground | UnitCategory.Mechanical | UnitCategory.Massive | UnitCategory.Armored,
                DamageEffects = DamageEffect.Sparks | DamageEffect.StealUnitEffect,
                HalfWidth = 1.5f,
                HealthBarOffset = new Vector3(0f,2.125f,0f),
                AlignHorizontally = true,
                AggroTime = 0.5f,
                AggroMemory = 4,
                AggroRangeFront = 10,
                AggroRangeBack = 4,
                VisionRange = 10,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellsSetup.DefaultMeleeAttack
                {
                    // Melee attack at 500 damage with SawMachine's Wooden DamageKoef of 2, and
                    // CooldownDelay and CastTime both 0.5. Its Destruction DeathSpell sets no
                    // splash fields, unlike SawMachine's 100 over radius 2.
                    SpellKind = SpellKind.DefaultMeleeAttack,
                    AttackDamage = 500f,
                    DamageKoef = new DamageBonus {{UnitCategory.Wooden,2f}},
                    CooldownDelay = 0.5f,
                    CastTime = 0.5f,
                    GlobalCooldown = 0.0f,
                    AttackRange = 0,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                },
            },
            DeathSpell = new SpellConfig
            {
                SpellKind = SpellKind.Destruction,
                AttackDamage = 0,
                CastTime = 2,
                IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
            }
        });
        
        // Neutral copy of SawMachine: the UnitConfig, spell, DeathSpell, costs and Requirements
        // repeat SawMachine's values, with only Race changed.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.SawMachineSmall,
            BuildCooldown = 15,
            BuyCost = new GameResources(150, 50, 0, 0),
            ResearchCost = new GameResources(150, 50, 0, 0),
            Reqs = new Requirements
            {
                new MonsterRequirement(MonsterKind.RevoGirl, 1),
                new MonsterRequirement(MonsterKind.Hammer, 1)
            },
            UnitConfig = new UnitConfig
            {
                ResearchTime = 15f,
                MaxHP = 1500,
                Armor = 20,
                Mass = 1000f,
                PunchResistance = 15f,
                RotationSpeed = 5f,
                Speed = 3f,
                Race = Race.Neutral,
                Category = UnitCategory.Ground | UnitCategory.Mechanical | UnitCategory.Armored,
                DamageEffects = DamageEffect.Sparks | DamageEffect.StealUnitEffect,
                HalfWidth = 1.5f,
                HealthBarOffset = new Vector3(0f,2.125f,0f),
                AlignHorizontally = true,
                AggroTime = 0.5f,
                AggroMemory = 4,
                AggroRangeFront = 10,
                AggroRangeBack = 4,
                VisionRange = 10,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellsSetup.DefaultMeleeAttack
                {
                    // Identical to SawMachine's attack, including the Wooden DamageKoef of 2 and
                    // the cast time and cooldown of 1.
                    SpellKind = SpellKind.DefaultMeleeAttack,
                    AttackDamage = 200,
                    DamageKoef = new DamageBonus {{UnitCategory.Wooden,2f}},
                    CooldownDelay = 1f,
                    CastTime = 1f,
                    GlobalCooldown = 0f,
                    AttackRange = 0,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                },
            },
            DeathSpell = new SpellConfig
            {
                SpellKind = SpellKind.Destruction,
                AttackDamage = 0,
                SplashAttackDamage = 100,
                SplashAttackRadius = 2,
                CastTime = 2,
                IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
            }
        });
        
        // MaxHP 25000 is the largest in the file. The remaining unit stats match SawMachineBoss,
        // but the attack is RevoGirl's ranged one instead of a melee hit.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.SawMachineCrystal,
            BuildCooldown = 15,
            BuyCost = new GameResources(150, 50, 0, 0),
            ResearchCost = new GameResources(150, 50, 0, 0),
            Reqs = new Requirements
            {
                new MonsterRequirement(MonsterKind.RevoGirl, 1),
                new MonsterRequirement(MonsterKind.Hammer, 1)
            },
            UnitConfig = new UnitConfig
            {
                ResearchTime = 15f,
                MaxHP = 25000,
                Armor = 20,
                Mass = 1000,
                PunchResistance = 15f,
                RotationSpeed = 10,
                Speed = 3f,
                Race = Race.Neutral,
                Category = UnitCategory.Ground | UnitCategory.Mechanical | UnitCategory.Massive | UnitCategory.Armored,
                DamageEffects = DamageEffect.Sparks | DamageEffect.StealUnitEffect,
                HalfWidth = 1.5f,
                HealthBarOffset = new Vector3(0f,2.125f,0f),
                AlignHorizontally = true,
                AggroTime = 0.5f,
                AggroMemory = 4,
                AggroRangeFront = 10,
                AggroRangeBack = 4,
                VisionRange = 10,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellsSetup.DefaultRangedAttack
                {
                    // Same values as RevoGirl's DefaultRangedAttack. The DeathSpell, as with
                    // SawMachineBoss, sets no splash fields.
                    SpellKind = SpellKind.DefaultRangedAttack,
                    AttackDamage = 70,
                    AttackRange = 7f,
                    CooldownDelay = 1.8f,
                    CastTime = 0.2f,
                    GlobalCooldown = 0.6f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Flying, UnitCategory.Ground},
                },
            },
            DeathSpell = new SpellConfig
            {
                SpellKind = SpellKind.Destruction,
                AttackDamage = 0,
                CastTime = 2,
                IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
            }
        });
        
        // MaxHP 1000 and Armor 20, against SteamTank's 2500 and 40. ResearchTime is 40, twice
        // SteamTank's 20, and HalfWidth is 1.25.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.SteamTankSmall,
            BuildCooldown = 25,
            BuyCost = new GameResources(250, 200, 0, 0),
            ResearchCost = new GameResources(250, 200, 0, 0),
            Reqs = new Requirements
            {
                new MonsterRequirement(MonsterKind.SawMachine, 1),
                new MonsterRequirement(MonsterKind.SteamoCopter, 1)
            },
            UnitConfig = new UnitConfig
            {
                ResearchTime = 40f,
                MaxHP = 1000,
                Armor = 20,
                Mass = 1000,
                PunchResistance = 1.2f,
                RotationSpeed = 5,
                Speed = 2.5f,
                Race = Race.Neutral,
                Category = UnitCategory.Ground | UnitCategory.Mechanical | UnitCategory.Massive | UnitCategory.Armored,
                DamageEffects = DamageEffect.Sparks | DamageEffect.StealUnitEffect,
                MinZ = -1,
                MaxZ = -1,
                HalfWidth = 1.25f,
                HealthBarOffset = new Vector3(0f,2.125f,0f),
                AlignHorizontally = true,
                AggroTime = 0.5f,
                AggroMemory = 4f,
                AggroRangeBack = 4,
                AggroRangeFront = 10,
                VisionRange = 10,
                MaxEnergy = 100f,
                InitialEnergy = 10f,
                EnergyRegenSpeed = 3f,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // TankShot follows Interceptor's timings (CastTime 0.8, CooldownDelay 2.2)
                    // with splash 200. WaveOfSteam matches SteamTank's. The EmptySpell adds
                    // MinAttackRange 2, matching TankShot's.
                    SpellKind = SpellKind.TankShot,
                    SpellRange = SpellRange.Ranged,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                    ColldownGroup = SpellCooldownGroup.Barrel,
                    DamageEffects = DamageEffect.AnyDamage,
                    MaxFireAngle = 15,
                    CastTime = 0.8f,
                    CooldownDelay = 2.2f,
                    AttackRange = 7f,
                    MinAttackRange = 2,
                    SplashAttackDamage = 200,
                    SplashAttackRadius = 3f,
                    SplashMaxMonsterCount = 5,
                    PunchSpeed = 20 * 0.65f,
                    PunchOffset = new Vector3(0f,-3f,0f),
                    GlobalCooldown = 0.5f,
                },
                new SpellConfig
                {
                    SpellKind = SpellKind.WaveOfSteam,
                    CastCost = new GameResources {{ResourceType.Energy, 20}},
                    SpellRange = SpellRange.Ranged,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                    ColldownGroup = SpellCooldownGroup.Steam,
                    DamageEffects = DamageEffect.Blood,
                    MaxFireAngle = 360f,
                    Duration = 0.5f,
                    CastTime = .3f,
                    CooldownDelay = 2f,
                    AttackRange = 3f,
                    AttackDamage = 0,
                    SplashAttackRadius = 4f,
                    SplashAttackDamage = 1000,    
                    MinSplashDamage = 500,
                    GlobalCooldown = 0.5f,

                },
                new SpellConfig
                {
                    SpellKind = SpellKind.EmptySpell,
                    SpellRange = SpellRange.Ranged,
                    DefaultAttack = true,
                    MaxFireAngle = 180f,
                    CastTime = 0f,
                    CooldownDelay = 9999999f,
                    AttackRange = 7f,
                    MinAttackRange = 2,
                    SplashAttackRadius = 0,
                    AttackDamage = 0f,
                    SplashAttackDamage = 0f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
                },
            },
            DeathSpell = new SpellConfig
            {
                SpellKind = SpellKind.Destruction,
                AttackDamage = 0,
                SplashAttackDamage = 100,
                SplashAttackRadius = 2,
                CastTime = 2,
                IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
            }
        });
        
        // MaxHP 10000 and Armor 50. Mass 10000 is ten times SteamTank's 1000. SteamTank's energy
        // settings are kept.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.SteamTankBoss,
            BuildCooldown = 25,
            BuyCost = new GameResources(250, 200, 0, 0),
            ResearchCost = new GameResources(250, 200, 0, 0),
            Reqs = new Requirements
            {
                new MonsterRequirement(MonsterKind.SawMachine, 1),
                new MonsterRequirement(MonsterKind.SteamoCopter, 1)
            },
            UnitConfig = new UnitConfig
            {
                ResearchTime = 20f,
                MaxHP = 10000,
                Armor = 50,
                Mass = 10000,
                PunchResistance = 1.2f,
                RotationSpeed = 5,
                Speed = 2.5f,
                Race = Race.Neutral,
                Category = UnitCategory.Ground | UnitCategory.Mechanical | UnitCategory.Massive | UnitCategory.Armored,
                DamageEffects = DamageEffect.Sparks | DamageEffect.StealUnitEffect,
                MinZ = -1,
                MaxZ = -1,
                HalfWidth = 1.25f,
                HealthBarOffset = new Vector3(0f,2.125f,0f),
                AlignHorizontally = true,
                AggroTime = 0.5f,
                AggroMemory = 4f,
                AggroRangeBack = 4,
                AggroRangeFront = 10,
                VisionRange = 10,
                MaxEnergy = 100f,
                InitialEnergy = 10f,
                EnergyRegenSpeed = 3f,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // TankShot at splash 500. WaveOfSteam adds a DamageKoef mapping Hero to 0.5 to
                    // SteamTank's numbers. The EmptySpell carries MinAttackRange 2, as in
                    // SteamTankSmall.
                    SpellKind = SpellKind.TankShot,
                    SpellRange = SpellRange.Ranged,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                    ColldownGroup = SpellCooldownGroup.Barrel,
                    DamageEffects = DamageEffect.AnyDamage,
                    MaxFireAngle = 15,
                    CastTime = 0.8f,
                    CooldownDelay = 2.2f,
                    AttackRange = 7f,
                    MinAttackRange = 2,
                    SplashAttackDamage = 500,
                    SplashAttackRadius = 3f,
                    SplashMaxMonsterCount = 5,
                    PunchSpeed = 20 * 0.65f,
                    PunchOffset = new Vector3(0f,-3f,0f),
                    GlobalCooldown = 0.5f,
                },
                new SpellConfig
                {
                    SpellKind = SpellKind.WaveOfSteam,
                    CastCost = new GameResources {{ResourceType.Energy, 20}},
                    SpellRange = SpellRange.Ranged,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground},
                    ColldownGroup = SpellCooldownGroup.Steam,
                    DamageEffects = DamageEffect.Blood,
                    MaxFireAngle = 360f,
                    Duration = 0.5f,
                    CastTime = .3f,
                    CooldownDelay = 2f,
                    AttackRange = 3f,
                    AttackDamage = 0,
                    SplashAttackRadius = 4f,
                    SplashAttackDamage = 1000,    
                    DamageKoef = new DamageBonus {{UnitCategory.Hero,0.5f}},
                    MinSplashDamage = 500,
                    GlobalCooldown = 0.5f,

                },
                new SpellConfig
                {
                    SpellKind = SpellKind.EmptySpell,
                    SpellRange = SpellRange.Ranged,
                    DefaultAttack = true,
                    MaxFireAngle = 180f,
                    CastTime = 0f,
                    CooldownDelay = 9999999f,
                    AttackRange = 7f,
                    MinAttackRange = 2,
                    SplashAttackRadius = 0,
                    AttackDamage = 0f,
                    SplashAttackDamage = 0f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
                },
            },
            DeathSpell = new SpellConfig
            {
                SpellKind = SpellKind.Destruction,
                AttackDamage = 0,
                SplashAttackDamage = 100,
                SplashAttackRadius = 2,
                CastTime = 2,
                IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
            }
        });
        
        // RevoGirl's numbers under Race Neutral, with MinZ and MaxZ both 3 instead of 2 and 2.5.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.RevoGirlSmall,
            BuildCooldown = 5,
            BuyCost = new GameResources(60, 0, 0, 0),
            ResearchCost = new GameResources(60, 0, 0, 0),
            Reqs = new Requirements(),
            UnitConfig = new UnitConfig
            {
                ResearchTime = 10f,
                MaxHP = 250,
                Armor = 0,
                Mass = 150,
                PunchResistance = 0.5f,
                RotationSpeed = 5f,
                Speed = 2f,
                Race = Race.Neutral,
                Category = UnitCategory.Ground | UnitCategory.Biological,
                DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,
                MinZ = 3,
                MaxZ = 3f,
                HalfWidth = 0.175f,
                HealthBarOffset = new Vector3(0f,2.1f,0f),
                AggroTime = 0.5f,
                AggroMemory = 4f,
                AggroRangeFront = 10,
                AggroRangeBack = 7,
                VisionRange = 10,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellsSetup.DefaultRangedAttack
                {
                    // Same values as RevoGirl's DefaultRangedAttack.
                    SpellKind = SpellKind.DefaultRangedAttack,
                    AttackDamage = 70,
                    AttackRange = 7f,
                    CooldownDelay = 1.8f,
                    CastTime = 0.2f,
                    GlobalCooldown = 0.6f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Flying, UnitCategory.Ground},
                },
            }
        });
        
        // MaxHP 3000 is four times SteamoCopter's 750. Every other UnitConfig value matches that
        // entry apart from Race, including MaxAmmo 1 and PositionOffset (0, 3, 0).
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.SteamoCopterBoss,
            BuildCooldown = 15,
            BuyCost = new GameResources(175, 100, 0, 0),
            ResearchCost = new GameResources(175, 100, 0, 0),
            Reqs = new Requirements
            {
                new MonsterRequirement(MonsterKind.RevoGirl, 1),
                new MonsterRequirement(MonsterKind.Hammer, 1)
            },
            UnitConfig = new UnitConfig
            {
                ResearchTime = 15f,
                MaxHP = 3000,
                Armor = 10,
                Mass = 1000,
                PunchResistance = 0.5f,
                RotationSpeed = 4,
                Speed = 6,
                Race = Race.Neutral,
                Category = UnitCategory.Flying | UnitCategory.Mechanical | UnitCategory.Armored,
                DamageEffects = DamageEffect.Sparks | DamageEffect.StealUnitEffect,
                MinZ = -1,
                MaxZ = -1,
                HalfWidth = 1.4f,
                HealthBarOffset = new Vector3(0f,-0.4f,0f),
                PositionOffset = new Vector3(0f,3f,0f),
                AlignHorizontally = true,
                AggroTime = 0.2f,
                AggroMemory = 4,
                AggroRangeFront = 12,
                AggroRangeBack = 8,
                VisionRange = 15,
                MaxAmmo = 1,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // CopterShot at 200, twice SteamoCopter's 100. DropTheBomb's splash is 1000,
                    // twice SteamoCopter's 1000 / 2 = 500, plus a DamageKoef mapping Hero to 0.5;
                    // AmmoCount stays 1.
                    SpellKind = SpellKind.CopterShot,
                    SpellRange = SpellRange.Ranged,
                    DefaultAttack = true,
                    MaxFireAngle = 180,
                    DamageEffects = DamageEffect.Blood,
                    ResearchCost = new GameResources(0, 0, 0, 0),
                    AttackDamage = 200,
                    CooldownDelay = 1.5f,
                    AttackRange = 8f,
                    CastTime = 0.5f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Flying}
                },
                new SpellConfig
                {
                    DisableAggro = true,
                    SpellKind = SpellKind.DropTheBomb,
                    SpellRange = SpellRange.Ranged,
                    RangeKind = RangeKind.Center,
                    ShowInUI = true,
                    MaxFireAngle = 180,
                    DamageEffects = DamageEffect.Blood,
                    UsePrediction = true,
                    CastTime = 0,
                    CooldownDelay = 0,
                    AttackRange = 1.5f,
                    AttackRange2 = 1.5f,
                    SplashAttackRadius = 4f,
                    AttackDamage = 0f,
                    SplashAttackDamage = 1000,
                    DamageKoef = new DamageBonus {{UnitCategory.Hero,0.5f}},
                    SplashMaxMonsterCount = 5,
                    PunchSpeed = 32 * 0.5f,
                    PunchOffset = new Vector3(0f,-1f,0f),
                    GlobalCooldown = 0.5f,
                    AmmoCount = 1,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
                }
            },
            DeathSpell = new SpellConfig
            {
                SpellKind = SpellKind.AirCrash,
                AttackDamage = 0,
                SplashAttackDamage = 100,
                SplashAttackRadius = 2,
                CastTime = 0f,
                IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
            }
        });
        
        // Hammer under Race Neutral with MaxHP 1500 against 600. The cost, Armor and movement
        // figures are Hammer's.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.HammerBoss,
            BuildCooldown = 5,
            BuyCost = new GameResources(80, 0, 0, 0),
            ResearchCost = new GameResources(80, 0, 0, 0),
            Reqs = new Requirements(),
            UnitConfig = new UnitConfig
            {
                ResearchTime = 10f,
                MaxHP = 1500,
                Armor = 10,
                Mass = 250,
                PunchResistance = 0.5f,
                RotationSpeed = 7f,
                Speed = 2.5f,
                Race = Race.Neutral,
                Category = UnitCategory.Ground | UnitCategory.Biological | UnitCategory.Armored,
                DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,
                MinZ = 2f,
                MaxZ = 2.5f,
                HalfWidth = 0.225f,
                HealthBarOffset = new Vector3(0f,2.125f,0f),
                AggroTime = 0.5f,
                AggroMemory = 4f,
                AggroRangeFront = 10,
                AggroRangeBack = 7,
                VisionRange = 10,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // FuriousHit at 200 instead of Hammer's 100. The Hand2 group, PunchSpeed 20 *
                    // 0.65f = 13 and the PunchOffset are kept.
                    SpellKind = SpellKind.FuriousHit,
                    SpellRange = SpellRange.Melee,
                    DefaultAttack = true,
                    MaxFireAngle = 90f,
                    DamageEffects = DamageEffect.Blood,
                    ColldownGroup = SpellCooldownGroup.Hand2,
                    ResearchCost = new GameResources(0, 0, 0, 0),
                    AttackDamage = 200,
                    CooldownDelay = 1.5f,
                    AttackRange = 0.5f,
                    CastTime = 0.5f,
                    PunchSpeed = 20 * 0.65f,
                    PunchOffset = new Vector3(0f,-2f,-1f),
                    GlobalCooldown = 0.8f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground}
                }
            }
        });
        
        // Nature hero with Elf's unit layout and MaxLevel 85. The differences are AutoHealDelay
        // 0.2 against 2, InitialEnergy 100 (equal to its MaxEnergy), and HealthBarOffset Y 2.1
        // against 2.3. Unlike Elf, it sets a SpellConfig list.
        monsterList.Add(new MonsterConfig
        {
            MonsterKind = MonsterKind.Atara,
            MaxLevel = 85,
            BuildCooldown = 5,
            Reqs = new Requirements(),
            UnitConfig = new UnitConfig
            {
                RotationSpeed = 13f,
                Speed = 4.75f,
                VisionRange = 14,
                MinZ = 1.5f,
                MaxZ = 1.5f,
                Race = Race.Nature,
                Mass = 300,
                MaxHP = 1000,
                AutoHealSpeed = new lfloat(30f, 1f, 0f),
                AutoHealDelay = 0.2f,
                HealthBarOffset = new Vector3(0f,2.1f,0f),
                HealthBarSizeScale = 1.25f,
                Category = UnitCategory.Ground | UnitCategory.Biological | UnitCategory.Armored | UnitCategory.Hero,
                DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,
                Armor = 20,
                PunchResistance = 99999,
                HalfWidth = 0.25f,
                AggroRangeFront = 15,
                AggroRangeBack = 15,
                MaxEnergy = 100,
                InitialEnergy = 100f,
                EnergyRegenSpeed = 10,
                EnergyRegenDelay = 0.25f,
                EnergyMult = 1,
                EnergyMaxMult = 2.5f
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // DruidHeal here costs 35 Energy, so the starting 100 holds 100 / 35 = 2 whole
                    // casts' worth; Healing costs 50, two casts exactly. DruidHeal's
                    // IncludeCategory holds one combined value, Biological | Hero, instead of
                    // Druid's Biological alone. Healing sets no IncludeCategory and has
                    // AttackRange 0 and MaxFireAngle 90.
                    SpellKind = SpellKind.DruidHeal,
                    SpellRange = SpellRange.Ranged,
                    Kind = SpellTarget.OnFriend,
                    DefaultAttack = true,
                    CanWalkAndCast = true,
                    MaxFireAngle = 360f,
                    FriendlyFire = true,
                    CastCost = new GameResources {{ResourceType.Energy, 35}},
                    AttackDamage = 100,
                    EffectPower = 300,
                    EffectDuration = 3,
                    CooldownDelay = 0.01f,
                    CastTime = 1,
                    GlobalCooldown = 0.01f,
                    AttackRange = 9f,
                    SplashMaxMonsterCount = 5,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Biological | UnitCategory.Hero}
                },
                new SpellConfig
                {
                    SpellKind = SpellKind.Healing,
                    SpellRange = SpellRange.Ranged,
                    CanWalkAndCast = true,
                    Kind = SpellTarget.OnFriend,
                    MaxFireAngle = 90f,
                    CastCost = new GameResources {{ResourceType.Energy, 50}},
                    AttackDamage = 250,
                    CooldownDelay = 0.01f,
                    Duration = 0.5f,
                    CastTime = 1,
                    EffectDuration = 3,
                    EffectPower = 500,
                    AttackRange = 0,
                },
            },
        });
        
        // Race Effects unit with Category Invul only and no costs, BuildCooldown or Reqs. Mass is
        // written 1000 * 10, which is 10000, and MaxHP is 10000. AggroRangeFront 1.5 is the only
        // aggro range it sets.
        monsterList.Add( new MonsterConfig
        {
            MonsterKind = MonsterKind.LightningBall,
            UnitConfig = new UnitConfig
            {
                Race = Race.Effects,
                Mass = 1000 * 10,
                MinZ = 1f,
                MaxZ = 1.5f,
                AggroTime = 0.5f,
                AggroRangeFront = 1.5f,
                PositionOffset = new Vector3(0f, 4f, 0f),
                MaxHP = 10000,
                HealthBarOffset = new Vector3(0f, 2f, 0f),
                Category = UnitCategory.Invul,
                DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,
                HalfWidth = 0.5f,
                Speed = 3.5f,
                VisionRange = 15,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // Can be cast while walking, with MaxFireAngle 360. AttackDamage 200 every
                    // CooldownDelay 0.75 at AttackRange 2.5, with CastTime 0 and EffectDuration
                    // 0.2. It lists Flying and Ground.
                    SpellKind = SpellKind.BallLightningShot,
                    SpellRange = SpellRange.Ranged,
                    CanWalkAndCast = true,
                    DefaultAttack = true,
                    MaxFireAngle = 360,
                    DamageEffects = DamageEffect.Blood,
                    AttackDamage = 200,
                    CooldownDelay = 0.75f,
                    AttackRange = 2.5f,
                    CastTime = 0f,
                    EffectDuration = 0.2f,
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Flying, UnitCategory.Ground}
                },
            },
        });
        
        // Race Effects and Category Invul, with Mass 10000 and IgnoreTeleports true. No
        // HealthBarOffset and no aggro settings are given.
        monsterList.Add( new MonsterConfig
        {
            MonsterKind = MonsterKind.Tornado,
            UnitConfig = new UnitConfig
            {
                Race = Race.Effects,
                Mass = 1000 * 10,
                MinZ = 1f,
                MaxZ = 1.5f,
                MaxHP = 10000,
                Category = UnitCategory.Invul,
                DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,
                HalfWidth = 1.5f,
                Speed = 2f,
                VisionRange = 10,
                IgnoreTeleports = true,
            },
            SpellConfig = new List<SpellConfig>
            {
                new SpellConfig
                {
                    // TornadoAttack sets FriendlyFire true, CooldownDelay 0.05, Duration 7,
                    // AttackDamage 200 and AttackRange 0.1. It lists Ground and Flying and
                    // excludes Hero, Massive and Building.
                    SpellKind = SpellKind.TornadoAttack,
                    CanWalkAndCast = true,
                    SpellRange = SpellRange.Melee,
                    DefaultAttack = true,
                    MaxFireAngle = 180,
                    DamageEffects = DamageEffect.Blood,
                    FriendlyFire = true,
                    CastTime = 0,
                    CooldownDelay = 0.05f,
                    Duration = 7,
                    AttackDamage = 200,
                    AttackRange = 0.1f,
                    GlobalCooldown = 0f,
                    ExcludeCategory = new List<UnitCategory>{UnitCategory.Hero, UnitCategory.Massive, UnitCategory.Building},
                    IncludeCategory = new List<UnitCategory> {UnitCategory.Ground, UnitCategory.Flying}
                },
            },

        } );
        
        // Neutral object with Speed 0, VisionRange 0, MaxHP 200 and IgnoreTeleports. It has no
        // SpellConfig list and no costs.
        monsterList.Add( new MonsterConfig
        {
            MonsterKind = MonsterKind.RootTrap,
            UnitConfig = new UnitConfig
            {
                Race = Race.Neutral,
                Mass = 1000 * 10,
                MinZ = 2f,
                MaxZ = 2f,
                MaxHP = 200,
                Category = UnitCategory.Ground,
                DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,
                HalfWidth = 0.5f,
                Speed = 0,
                VisionRange = 0,
                IgnoreTeleports = true,
            }
        });
        
        // Speed 0 and VisionRange 0, with MaxHP 15000, PunchResistance 10000, HealthBarSizeScale 2
        // and HealthBarOffset (0, 3, -2). Its Category is Ground | Massive.
        monsterList.Add( new MonsterConfig
        {
            MonsterKind = MonsterKind.WallPlant,
            UnitConfig = new UnitConfig
            {
                Race = Race.Neutral,
                Mass = 1000 * 10,
                PunchResistance = 10000,
                MaxHP = 15000,
                HealthBarOffset = new Vector3(0f, 3, -2f),
                HealthBarSizeScale = 2f,
                Category = UnitCategory.Ground | UnitCategory.Massive,
                DamageEffects = DamageEffect.Sparks | DamageEffect.StealUnitEffect,
                HalfWidth = 1.5f,
                Speed = 0,
                VisionRange = 0,
                IgnoreTeleports = true,
            }
        });
        
        // Same numbers as WallPlant, but Race Effects and a Category of Ground alone, without
        // Massive, which TornadoAttack excludes.
        monsterList.Add( new MonsterConfig
        {
            MonsterKind = MonsterKind.EnergyWall,
            UnitConfig = new UnitConfig
            {
                Race = Race.Effects,
                Mass = 1000 * 10,
                PunchResistance = 10000,
                MaxHP = 15000,
                HealthBarOffset = new Vector3(0f, 3, -2f),
                HealthBarSizeScale = 2f,
                Category = UnitCategory.Ground,
                DamageEffects = DamageEffect.Sparks | DamageEffect.StealUnitEffect,
                HalfWidth = 1.5f,
                Speed = 0,
                VisionRange = 0,
                IgnoreTeleports = true,
            }
        });
        
        // Published only after every entry above has been built.
        MonsterList = monsterList;
        
        // Enumerable.ToDictionary throws ArgumentException if two entries share a MonsterKind.
        // That would fail the static constructor and make the whole class unusable, so each kind
        // must be added once. The dictionary values are the same objects held in MonsterList.
        Monsters = MonsterList.ToDictionary(x => x.MonsterKind, x => x);
    }

    /// <summary>
    /// Looks up the shared entry and asks it for level data through MakeUniqueMonsterLevelConfig.
    /// The level is passed on as given, so any range rule, for example against GetMaxLevel, is left
    /// to MakeLevel or the caller.
    /// </summary>
    public static MonsterLevelConfig GetMonsterLevelConfig(MonsterKind monsterKind, int level)
    {
        // For an unknown kind, GetOriginalMonsterConfig logs an error and returns null, and that
        // null is what reaches MakeUniqueMonsterLevelConfig.
        return MakeUniqueMonsterLevelConfig(GetOriginalMonsterConfig(monsterKind), level);
    }

    /// <summary>
    /// Returns the catalogue entry itself, so callers must put back anything they change on it, as
    /// OverrideAggroMemory does.
    /// </summary>
    public static MonsterConfig GetOriginalMonsterConfig(MonsterKind monsterKind)
    {
        // Receives the entry when TryGetValue succeeds and stays null otherwise.
        MonsterConfig result;
        // TryGetValue avoids the KeyNotFoundException the indexer would raise for a kind missing
        // from the catalogue.
        if (Monsters.TryGetValue(monsterKind, out result))
        {
            return result;
        }

        // A missing kind is reported through Unity's console and the method still returns, so
        // callers must handle the null result.
        Debug.LogError(string.Format("Monsters setup has no monster {0}", monsterKind));
        return null;
    }

    /// <summary>
    /// Wrapper over MonsterConfig.MakeLevel; GetMonsterLevelConfig and OverrideAggroMemory both
    /// build level data only through here.
    /// </summary>
    public static MonsterLevelConfig MakeUniqueMonsterLevelConfig(MonsterConfig monsterConfig, int level)
    {
        return monsterConfig.MakeLevel(level);
    }

    /// <summary>
    /// Produces level data for a kind as if its AggroMemory were value, by patching the shared
    /// entry for the duration of one MakeLevel call. For example, Hammer's AggroMemory is 4: a call
    /// with value 8 sets it to 8, builds the level config, then writes 4 back. Later
    /// GetMonsterLevelConfig calls for Hammer therefore see 4 again.
    /// </summary>
    public static MonsterLevelConfig OverrideAggroMemory(MonsterKind monsterKind, int level, int value)
    {
        // The shared catalogue entry, not a copy, so the write below changes what every caller
        // sees until it is restored.
        var config = GetOriginalMonsterConfig(monsterKind);
        // Saved before the write so the entry can be put back exactly.
        var oldAggroMemory = config.UnitConfig.AggroMemory;
        // value is an int, while the entries above use fractional values such as 0.3, so only
        // whole numbers can be requested through this method.
        config.UnitConfig.AggroMemory = value;
        // Built while the override is in place, so MakeLevel reads the patched value.
        var levelConfig = MakeUniqueMonsterLevelConfig(config, level);
        // Restores the shared entry; without this, every later lookup of the kind, from any
        // caller, would keep the override.
        config.UnitConfig.AggroMemory = oldAggroMemory;
        return levelConfig;
    }

    /// <summary>
    /// Reads MaxLevel from the entry. Only Elf, AlienHero and Atara set it here, to 85; the rest
    /// keep MonsterConfig's initial value.
    /// </summary>
    public static int GetMaxLevel(MonsterKind monsterKind)
    {
        MonsterConfig result;
        if (Monsters.TryGetValue(monsterKind, out result))
        {
            // The stored MaxLevel, read without any adjustment.
            return result.MaxLevel;
        }

        // Unknown kinds are logged with their own message, distinct from the config lookups'
        // messages.
        Debug.LogError(string.Format("Cannot find monster {0} max level", monsterKind));
        // Unknown kinds get 1 after logging, a usable level bound instead of a failure.
        return 1;
    }

    /// <summary>
    /// Same lookup as GetOriginalMonsterConfig with a different log message. It also returns the
    /// shared entry, so changes made through it are seen by all callers.
    /// </summary>
    public static MonsterConfig GetMonsterConfig(MonsterKind monsterKind)
    {
        MonsterConfig result;
        if (Monsters.TryGetValue(monsterKind, out result))
        {
            return result;
        }

        // Logged before returning, so a missing kind is visible in the console even when the
        // caller ignores the null.
        Debug.LogError(string.Format("Cannot find monster {0} config", monsterKind));
        // Null for an unknown kind; callers dereferencing the result must check it first.
        return null;
    }
}
