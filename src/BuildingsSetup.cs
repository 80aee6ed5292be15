/*
 * Defines every building in code (Human, Nature and Aliens sets plus one Neutral cage) and answers
 * lookups over that fixed catalogue. The static constructor builds each BuildingConfig once,
 * indexes them by BuildingKind, then builds a per-race table from BuildingRole to the race's
 * building of that role. Callers can look up kind to config, kind to role, kind to max level, race
 * and role to kind, and kind plus level to a per-level config produced by the config's own
 * MakeLevel. Some lookups log through Debug.LogError and return null or BuildingKind.None on a
 * miss, while those that use a dictionary indexer directly throw instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// All state is filled by the static constructor, which runs once before first use. If it throws,
/// for example on a duplicate kind or role, the runtime raises TypeInitializationException and
/// every later access to this class fails too.
/// </summary>
internal static class BuildingsSetup
{
	private static readonly Dictionary<DifficultyLevel, Dictionary<BuildingKind, Dictionary<int, BuildingLevelConfig>>> BuildingLevels = new Dictionary<DifficultyLevel, Dictionary<BuildingKind, Dictionary<int, BuildingLevelConfig>>>();

	/// <summary>
	/// Index from kind to config, built from BuildingList. The values are the same BuildingConfig
	/// objects as in the list, so each kind maps to one shared instance.
	/// </summary>
	private static readonly Dictionary<BuildingKind, BuildingConfig> Buildings;

	/// <summary>
	/// Holds the configs in declaration order. Being private, it is read only by the static
	/// constructor to build Buildings.
	/// </summary>
	private static readonly List<BuildingConfig> BuildingList;

	/// <summary>
	/// Maps each race except Neutral to a map from role to building kind. Each race can hold at
	/// most one building per role, because the constructor adds entries with Dictionary.Add.
	/// </summary>
	private static Dictionary<Race, Dictionary<BuildingRole, BuildingKind>> BuildingKinds;

	/// <summary>
	/// The order of steps matters here. Buildings must be assigned before the race loop, because
	/// that loop calls GetBuildingConfig, which reads Buildings.
	/// </summary>
	static BuildingsSetup()
	{
		// Each entry must have a distinct BuildingKind, or ToDictionary below throws
		// ArgumentException. Within one non-Neutral race, each entry must also have a distinct
		// BuildingRole, or the role table's Add throws. Plain numbers such as UpgradeTime = 6 or a
		// cost of 80f are converted implicitly to the same level-value type that the one- and
		// two-argument lfloat constructors build.
		var baseBuildings = new List<BuildingConfig>
		{
			new BuildingConfig
			{
				// Where a Main building gives UpgradeTime and upgrade costs as Curve lists, the
				// lists carry one Curve per level, numbered 1 to 4, matching MaxLevel = 4. If
				// MaxLevel changes, the lists need matching entries. The same pattern is repeated
				// for NatureMain and InvadersMain.
				BuildingKind = BuildingKind.HumanMain,
				BuildingRole = BuildingRole.Main,
				AllowInverseForRightPlayer = true,
				MaxLevel = 4,
				Reqs = new Requirements(),
				UnitConfig = new UnitConfig
				{
					Race = Race.Human,
					MaxHP = new lfloat(5000f, 2500f),
					MaxHpKoef = 1e-08f,
					AutoHealDelay = 5f,
					AutoHealSpeed = new lfloat(5f, 2.5f),
					HealthBarOffset = new Vector3(0f, 4f, -5f),
					HealthBarSizeScale = 2f,
					Category = UnitCategory.Ground | UnitCategory.Building | UnitCategory.MainBuilding,
					HalfWidth = 1.6f,
					Speed = 0,
					VisionRange = 10f,
					Armor = 20f
				},
				ConstructionTime = 2f,
				UpgradeTime = new lfloat(0f)
				{
					new Curve(1, 1, 0f, 0f),
					new Curve(2, 2, 10f, 0f),
					new Curve(3, 3, 15f, 0f),
					new Curve(4, 4, 20f, 0f)
				},
				ResourceGenerationSpeed = new GameResourcesLevel
				{
					{
						ResourceType.Wood,
						new lfloat(100f)
					}
				},
				ConstructionCost = new GameResources(1001, 1002),
				UpgradeIngameCost = new GameResourcesLevel
				{
					{
						ResourceType.Wood,
						new lfloat(0f)
						{
							new Curve(1, 1, 0f, 0f),
							new Curve(2, 2, 150f, 0f),
							new Curve(3, 3, 200f, 0f),
							new Curve(4, 4, 200f, 0f)
						}
					},
					{
						ResourceType.Crystal,
						new lfloat(0f)
						{
							new Curve(1, 1, 0f, 0f),
							new Curve(2, 2, 100f, 0f),
							new Curve(3, 3, 200f, 0f),
							new Curve(4, 4, 300f, 0f)
						}
					}
				}
			},
			new BuildingConfig
			{
				BuildingKind = BuildingKind.Lumbermill,
				BuildingRole = BuildingRole.WoodGenerator,
				Zoffset = 2f,
				MaxLevel = 10,
				UnitConfig = new UnitConfig
				{
					Race = Race.Human,
					MaxHP = new lfloat(3000f, 250f),
					MaxHpKoef = 1e-08f,
					AutoHealSpeed = new lfloat(30f, 2.5f),
					AutoHealDelay = 5f,
					HealthBarOffset = new Vector3(0f, 3f, 0f),
					HealthBarSizeScale = 1.5f,
					HalfWidth = 1.5f,
					Category = UnitCategory.HumanBuilding,
					Speed = 0,
					VisionRange = 8f,
					Armor = 20f
				},
				ConstructionTime = 25f,
				UpgradeTime = 6,
				Reqs = new Requirements(),
				ResourceGenerationSpeed = new GameResourcesLevel
				{
					{
						ResourceType.Wood,
						new lfloat(100f, 100f)
					}
				},
				ConstructionCost = new GameResources(100),
				UpgradeIngameCost = new GameResourcesLevel
				{
					{
						ResourceType.Wood,
						80f
					},
					{
						ResourceType.Crystal,
						0f
					}
				}
			},
			new BuildingConfig
			{
				BuildingKind = BuildingKind.CrystalMine,
				BuildingRole = BuildingRole.CrystalGenerator,
				Zoffset = 2f,
				MaxLevel = 3,
				UnitConfig = new UnitConfig
				{
					Race = Race.Human,
					MaxHP = new lfloat(2500f, 1250f),
					MaxHpKoef = 1e-08f,
					AutoHealSpeed = new lfloat(25f, 12.5f),
					AutoHealDelay = 5f,
					HealthBarOffset = new Vector3(0f, 3f, 0f),
					HealthBarSizeScale = 1.5f,
					HalfWidth = 1.5f,
					Category = UnitCategory.HumanBuilding,
					Speed = 0,
					VisionRange = 8f,
					Armor = 40f
				},
				ConstructionTime = 25f,
				UpgradeTime = 6,
				Reqs = new Requirements
				{
					new AnyRequirements(new Requirements
					{
						new MonsterRequirement(MonsterKind.SteamoCopter, 1),
						new MonsterRequirement(MonsterKind.SawMachine, 1),
						new SpellRequirement(SpellKind.Grenade, 1),
						new SpellRequirement(SpellKind.SmokeGrenade, 1)
					})
				},
				ResourceGenerationSpeed = new GameResourcesLevel
				{
					{
						ResourceType.Crystal,
						new lfloat(150f, 150f)
					}
				},
				ConstructionCost = new GameResources(200),
				UpgradeIngameCost = new GameResourcesLevel
				{
					{
						ResourceType.Wood,
						200f
					},
					{
						ResourceType.Crystal,
						0f
					}
				}
			},
			new BuildingConfig
			{
				BuildingKind = BuildingKind.Boiler,
				BuildingRole = BuildingRole.DefenseTower,
				Zoffset = 2f,
				MaxLevel = 3,
				UnitConfig = new UnitConfig
				{
					Race = Race.Human,
					MaxHP = new lfloat(2000f, 1000f),
					MaxHpKoef = 1e-08f,
					AutoHealSpeed = new lfloat(20f, 5f),
					AutoHealDelay = 5f,
					HealthBarOffset = new Vector3(0f, 3f, 0f),
					HealthBarSizeScale = 1.5f,
					HalfWidth = 1.35f,
					Category = UnitCategory.HumanBuilding,
					Speed = 0,
					Armor = 20f,
					VisionRange = 8f
				},
				ConstructionTime = 25f,
				UpgradeTime = 15f,
				Reqs = new Requirements(),
				ConstructionCost = new GameResources(250),
				UpgradeIngameCost = new GameResourcesLevel
				{
					{
						ResourceType.Wood,
						250f
					},
					{
						ResourceType.Crystal,
						new lfloat(0f)
					}
				},
				SpellConfig = new List<SpellConfig>
				{
					new SpellConfig
					{
						// These spell settings are identical to the PrismaticTower entry further
						// down. Each is a separate SpellConfig object, so an edit to one does not
						// reach the other.
						SpellKind = SpellKind.WaveOfSteam,
						SpellRange = SpellRange.Ranged,
						IncludeCategory = new List<UnitCategory>
						{
							UnitCategory.Ground,
							UnitCategory.Flying
						},
						ColldownGroup = SpellCooldownGroup.Steam,
						DamageEffects = DamageEffect.Blood,
						MaxFireAngle = 360f,
						Duration = 0.5f,
						CastTime = 0.1f,
						CooldownDelay = 2f,
						AttackRange = new lfloat(8f, 1f),
						AttackDamage = 0,
						SplashAttackRadius = 8f,
						SplashAttackDamage = new lfloat(250f, 250f),
						MinSplashDamage = 100f,
						SplashMaxMonsterCount = 5f,
						GlobalCooldown = 0.5f
					}
				}
			},
			new BuildingConfig
			{
				BuildingKind = BuildingKind.Bastion,
				BuildingRole = BuildingRole.RallyPoint,
				Zoffset = 2f,
				AllowInverseForRightPlayer = true,
				MaxLevel = 3,
				UnitConfig = new UnitConfig
				{
					Race = Race.Human,
					MaxHP = new lfloat(2000f, 2000f),
					MaxHpKoef = 1e-08f,
					AutoHealSpeed = new lfloat(12.5f, 12.5f),
					AutoHealDelay = 5f,
					HealthBarOffset = new Vector3(0f, 3f, 0f),
					HealthBarSizeScale = 1.5f,
					HalfWidth = 1.5f,
					Category = UnitCategory.HumanBuilding,
					VisionRange = 8f,
					Armor = 30f
				},
				ConstructionTime = 25f,
				ConstructionCost = new GameResources(200),
				Reqs = new Requirements(),
				UpgradeIngameCost = new GameResourcesLevel
				{
					{
						ResourceType.Wood,
						200f
					},
					{
						ResourceType.Crystal,
						0f
					}
				}
			},
			new BuildingConfig
			{
				BuildingKind = BuildingKind.NatureMain,
				BuildingRole = BuildingRole.Main,
				AllowInverseForRightPlayer = true,
				MaxLevel = 4,
				Reqs = new Requirements(),
				UnitConfig = new UnitConfig
				{
					Race = Race.Nature,
					MaxHP = new lfloat(5000f, 2500f),
					MaxHpKoef = 1e-08f,
					AutoHealDelay = 5f,
					AutoHealSpeed = new lfloat(5f, 2.5f),
					HealthBarOffset = new Vector3(0f, 4f, -5f),
					HealthBarSizeScale = 2f,
					Category = UnitCategory.Ground | UnitCategory.Building | UnitCategory.MainBuilding,
					HalfWidth = 1.5f,
					Speed = 0,
					VisionRange = 10f,
					Armor = 20f
				},
				ConstructionTime = 2f,
				UpgradeTime = new lfloat(0f)
				{
					new Curve(1, 1, 0f, 0f),
					new Curve(2, 2, 10f, 0f),
					new Curve(3, 3, 15f, 0f),
					new Curve(4, 4, 20f, 0f)
				},
				ResourceGenerationSpeed = new GameResourcesLevel
				{
					{
						ResourceType.Wood,
						new lfloat(100f)
					}
				},
				ConstructionCost = new GameResources(1001, 1002),
				UpgradeIngameCost = new GameResourcesLevel
				{
					{
						ResourceType.Wood,
						new lfloat(0f)
						{
							new Curve(1, 1, 0f, 0f),
							new Curve(2, 2, 150f, 0f),
							new Curve(3, 3, 200f, 0f),
							new Curve(4, 4, 200f, 0f)
						}
					},
					{
						ResourceType.Crystal,
						new lfloat(0f)
						{
							new Curve(1, 1, 0f, 0f),
							new Curve(2, 2, 100f, 0f),
							new Curve(3, 3, 200f, 0f),
							new Curve(4, 4, 300f, 0f)
						}
					}
				}
			},
			new BuildingConfig
			{
				BuildingKind = BuildingKind.BloomingWood,
				BuildingRole = BuildingRole.WoodGenerator,
				Zoffset = 2f,
				MaxLevel = 10,
				UnitConfig = new UnitConfig
				{
					Race = Race.Nature,
					MaxHP = new lfloat(3000f, 250f),
					MaxHpKoef = 1e-08f,
					AutoHealSpeed = new lfloat(30f, 2.5f),
					AutoHealDelay = 5f,
					HealthBarOffset = new Vector3(0f, 3f, 0f),
					HealthBarSizeScale = 1.5f,
					HalfWidth = 1.5f,
					Category = UnitCategory.HumanBuilding,
					Speed = 0,
					VisionRange = 8f,
					Armor = 20f
				},
				ConstructionTime = 25f,
				UpgradeTime = 6,
				Reqs = new Requirements(),
				ResourceGenerationSpeed = new GameResourcesLevel
				{
					{
						ResourceType.Wood,
						new lfloat(100f, 100f)
					}
				},
				ConstructionCost = new GameResources(100),
				UpgradeIngameCost = new GameResourcesLevel
				{
					{
						ResourceType.Wood,
						80f
					},
					{
						ResourceType.Crystal,
						0f
					}
				}
			},
			new BuildingConfig
			{
				BuildingKind = BuildingKind.CrystalTemple,
				BuildingRole = BuildingRole.CrystalGenerator,
				Zoffset = 2f,
				MaxLevel = 3,
				UnitConfig = new UnitConfig
				{
					Race = Race.Nature,
					MaxHP = new lfloat(2500f, 1250f),
					MaxHpKoef = 1e-08f,
					AutoHealSpeed = new lfloat(25f, 12.5f),
					AutoHealDelay = 5f,
					HealthBarOffset = new Vector3(0f, 3f, 0f),
					HealthBarSizeScale = 1.5f,
					HalfWidth = 1.5f,
					Category = UnitCategory.HumanBuilding,
					Speed = 0,
					VisionRange = 8f,
					Armor = 40f
				},
				ConstructionTime = 25f,
				UpgradeTime = 6,
				Reqs = new Requirements
				{
					new AnyRequirements(new Requirements
					{
						new MonsterRequirement(MonsterKind.Eagle, 1),
						new MonsterRequirement(MonsterKind.Mastadont, 1),
						new SpellRequirement(SpellKind.BallLightning, 1),
						new SpellRequirement(SpellKind.Tornado, 1)
					})
				},
				ResourceGenerationSpeed = new GameResourcesLevel
				{
					{
						ResourceType.Crystal,
						new lfloat(150f, 150f)
					}
				},
				ConstructionCost = new GameResources(200),
				UpgradeIngameCost = new GameResourcesLevel
				{
					{
						ResourceType.Wood,
						200f
					},
					{
						ResourceType.Crystal,
						0f
					}
				}
			},
			new BuildingConfig
			{
				BuildingKind = BuildingKind.PredatorFlower,
				BuildingRole = BuildingRole.DefenseTower,
				Zoffset = 2f,
				MaxLevel = 3,
				AllowInverseForRightPlayer = true,
				Reqs = new Requirements(),
				UnitConfig = new UnitConfig
				{
					Race = Race.Nature,
					MaxHP = new lfloat(2500f, 500f),
					MaxHpKoef = 1e-08f,
					AutoHealSpeed = new lfloat(10f, 5f),
					AutoHealDelay = 5f,
					HealthBarOffset = new Vector3(0f, 3f, 0f),
					HealthBarSizeScale = 1.5f,
					HalfWidth = 1.5f,
					Category = UnitCategory.HumanBuilding,
					Speed = 0,
					VisionRange = 8f,
					Armor = 30f,
					MaxEnergy = 100f,
					InitialEnergy = 10f,
					EnergyRegenSpeed = new lfloat(10f, 5f),
					EnergyRegenDependOnHp = true
				},
				ConstructionTime = 25f,
				UpgradeTime = 15f,
				ConstructionCost = new GameResources(250),
				UpgradeIngameCost = new GameResourcesLevel
				{
					{
						ResourceType.Wood,
						200f
					},
					{
						ResourceType.Crystal,
						new lfloat(0f, 25f)
					}
				},
				SpellConfig = new List<SpellConfig>
				{
					new SpellConfig
					{
						// The 100 Energy cast cost equals this tower's MaxEnergy of 100 and is
						// well above its InitialEnergy of 10.
						SpellKind = SpellKind.SpawnAnt,
						CastCost = new GameResources
						{
							{
								ResourceType.Energy,
								100
							}
						},
						CooldownDelay = 4f,
						AttackRange = 0,
						SpellRange = SpellRange.Ranged
					}
				}
			},
			new BuildingConfig
			{
				BuildingKind = BuildingKind.ElfCamp,
				BuildingRole = BuildingRole.RallyPoint,
				Zoffset = 2f,
				MaxLevel = 3,
				AllowInverseForRightPlayer = true,
				UnitConfig = new UnitConfig
				{
					Race = Race.Nature,
					MaxHP = new lfloat(2000f, 2000f),
					MaxHpKoef = 1e-08f,
					AutoHealSpeed = new lfloat(20f, 20f),
					AutoHealDelay = 5f,
					HealthBarOffset = new Vector3(0f, 3f, 0f),
					HealthBarSizeScale = 1.5f,
					HalfWidth = 1.5f,
					Category = UnitCategory.HumanBuilding,
					VisionRange = 8f,
					Armor = 30f
				},
				ConstructionTime = 25f,
				ConstructionCost = new GameResources(200),
				Reqs = new Requirements(),
				UpgradeIngameCost = new GameResourcesLevel
				{
					{
						ResourceType.Wood,
						200f
					},
					{
						ResourceType.Crystal,
						0f
					}
				}
			},
			new BuildingConfig
			{
				BuildingKind = BuildingKind.InvadersMain,
				BuildingRole = BuildingRole.Main,
				AllowInverseForRightPlayer = true,
				MaxLevel = 4,
				Reqs = new Requirements(),
				UnitConfig = new UnitConfig
				{
					Race = Race.Aliens,
					MaxHP = new lfloat(5000f, 2500f),
					MaxHpKoef = 1e-08f,
					AutoHealDelay = 5f,
					AutoHealSpeed = new lfloat(5f, 2.5f),
					HealthBarOffset = new Vector3(0f, 4f, -5f),
					HealthBarSizeScale = 2f,
					Category = UnitCategory.Ground | UnitCategory.Building | UnitCategory.MainBuilding,
					HalfWidth = 1.6f,
					Speed = 0,
					VisionRange = 10f,
					Armor = 20f
				},
				ConstructionTime = 2f,
				UpgradeTime = new lfloat(0f)
				{
					new Curve(1, 1, 0f, 0f),
					new Curve(2, 2, 10f, 0f),
					new Curve(3, 3, 15f, 0f),
					new Curve(4, 4, 20f, 0f)
				},
				ResourceGenerationSpeed = new GameResourcesLevel
				{
					{
						ResourceType.Wood,
						new lfloat(100f)
					}
				},
				ConstructionCost = new GameResources(1001, 1002),
				UpgradeIngameCost = new GameResourcesLevel
				{
					{
						ResourceType.Wood,
						new lfloat(0f)
						{
							new Curve(1, 1, 0f, 0f),
							new Curve(2, 2, 150f, 0f),
							new Curve(3, 3, 200f, 0f),
							new Curve(4, 4, 200f, 0f)
						}
					},
					{
						ResourceType.Crystal,
						new lfloat(0f)
						{
							new Curve(1, 1, 0f, 0f),
							new Curve(2, 2, 100f, 0f),
							new Curve(3, 3, 200f, 0f),
							new Curve(4, 4, 300f, 0f)
						}
					}
				}
			},
			new BuildingConfig
			{
				BuildingKind = BuildingKind.WoodPowerStation,
				BuildingRole = BuildingRole.WoodGenerator,
				Zoffset = 2f,
				MaxLevel = 10,
				UnitConfig = new UnitConfig
				{
					Race = Race.Aliens,
					MaxHP = new lfloat(3000f, 250f),
					MaxHpKoef = 1e-08f,
					AutoHealSpeed = new lfloat(30f, 2.5f),
					AutoHealDelay = 5f,
					HealthBarOffset = new Vector3(0f, 3f, 0f),
					HealthBarSizeScale = 1.5f,
					HalfWidth = 1.5f,
					Category = UnitCategory.HumanBuilding,
					Speed = 0,
					VisionRange = 8f,
					Armor = 20f
				},
				ConstructionTime = 25f,
				UpgradeTime = 6,
				Reqs = new Requirements(),
				ResourceGenerationSpeed = new GameResourcesLevel
				{
					{
						ResourceType.Wood,
						new lfloat(100f, 100f)
					}
				},
				ConstructionCost = new GameResources(100),
				UpgradeIngameCost = new GameResourcesLevel
				{
					{
						ResourceType.Wood,
						80f
					},
					{
						ResourceType.Crystal,
						0f
					}
				}
			},
			new BuildingConfig
			{
				BuildingKind = BuildingKind.PrismaticEnergiser,
				BuildingRole = BuildingRole.CrystalGenerator,
				Zoffset = 2f,
				MaxLevel = 3,
				UnitConfig = new UnitConfig
				{
					Race = Race.Aliens,
					MaxHP = new lfloat(2500f, 1250f),
					MaxHpKoef = 1e-08f,
					AutoHealSpeed = new lfloat(25f, 12.5f),
					AutoHealDelay = 5f,
					HealthBarOffset = new Vector3(0f, 3f, 0f),
					HealthBarSizeScale = 1.5f,
					HalfWidth = 1.5f,
					Category = UnitCategory.HumanBuilding,
					Speed = 0,
					VisionRange = 8f,
					Armor = 40f
				},
				ConstructionTime = 25f,
				UpgradeTime = 6,
				Reqs = new Requirements
				{
					new AnyRequirements(new Requirements
					{
						new SpellRequirement(SpellKind.Grenade, 1),
						new SpellRequirement(SpellKind.SmokeGrenade, 1),
						new MonsterRequirement(MonsterKind.SteamoCopter, 1),
						new MonsterRequirement(MonsterKind.SawMachine, 1)
					})
				},
				ResourceGenerationSpeed = new GameResourcesLevel
				{
					{
						ResourceType.Crystal,
						new lfloat(150f, 150f)
					}
				},
				ConstructionCost = new GameResources(200),
				UpgradeIngameCost = new GameResourcesLevel
				{
					{
						ResourceType.Wood,
						200f
					},
					{
						ResourceType.Crystal,
						0f
					}
				}
			},
			new BuildingConfig
			{
				BuildingKind = BuildingKind.PrismaticTower,
				BuildingRole = BuildingRole.DefenseTower,
				Zoffset = 2f,
				MaxLevel = 3,
				UnitConfig = new UnitConfig
				{
					Race = Race.Aliens,
					MaxHP = new lfloat(2000f, 1000f),
					MaxHpKoef = 1e-08f,
					AutoHealSpeed = new lfloat(20f, 5f),
					AutoHealDelay = 5f,
					HealthBarOffset = new Vector3(0f, 3f, 0f),
					HealthBarSizeScale = 1.5f,
					HalfWidth = 1.35f,
					Category = UnitCategory.HumanBuilding,
					Speed = 0,
					Armor = 20f,
					VisionRange = 8f
				},
				ConstructionTime = 25f,
				UpgradeTime = 15f,
				Reqs = new Requirements(),
				ConstructionCost = new GameResources(250),
				UpgradeIngameCost = new GameResourcesLevel
				{
					{
						ResourceType.Wood,
						250f
					},
					{
						ResourceType.Crystal,
						new lfloat(0f)
					}
				},
				SpellConfig = new List<SpellConfig>
				{
					new SpellConfig
					{
						// This is a separate copy of the Boiler's WaveOfSteam settings, with the
						// same numbers. Changing the Boiler's entry does not change this one.
						SpellKind = SpellKind.WaveOfSteam,
						SpellRange = SpellRange.Ranged,
						IncludeCategory = new List<UnitCategory>
						{
							UnitCategory.Ground,
							UnitCategory.Flying
						},
						ColldownGroup = SpellCooldownGroup.Steam,
						DamageEffects = DamageEffect.Blood,
						MaxFireAngle = 360f,
						Duration = 0.5f,
						CastTime = 0.1f,
						CooldownDelay = 2f,
						AttackRange = new lfloat(8f, 1f),
						AttackDamage = 0,
						SplashAttackRadius = 8f,
						SplashAttackDamage = new lfloat(250f, 250f),
						MinSplashDamage = 100f,
						SplashMaxMonsterCount = 5f,
						GlobalCooldown = 0.5f
					}
				}
			},
			new BuildingConfig
			{
				BuildingKind = BuildingKind.WarpGate,
				BuildingRole = BuildingRole.RallyPoint,
				Zoffset = 2f,
				AllowInverseForRightPlayer = true,
				MaxLevel = 1,
				UnitConfig = new UnitConfig
				{
					Race = Race.Aliens,
					MaxHP = new lfloat(2000f, 2000f),
					MaxHpKoef = 1e-08f,
					AutoHealSpeed = new lfloat(12.5f, 12.5f),
					AutoHealDelay = 5f,
					HealthBarOffset = new Vector3(0f, 3f, 0f),
					HealthBarSizeScale = 1.5f,
					HalfWidth = 1.5f,
					Category = UnitCategory.HumanBuilding,
					VisionRange = 8f,
					Armor = 30f
				},
				ConstructionTime = 25f,
				ConstructionCost = new GameResources(200),
				Reqs = new Requirements(),
				UpgradeIngameCost = new GameResourcesLevel
				{
					{
						ResourceType.Wood,
						200f
					},
					{
						ResourceType.Crystal,
						0f
					}
				}
			},
			new BuildingConfig
			{
				BuildingKind = BuildingKind.Cage,
				MaxLevel = 1,
				Reqs = new Requirements(),
				UnitConfig = new UnitConfig
				{
					Race = Race.Neutral,
					MaxHP = new lfloat(250f),
					MaxHpKoef = 1e-08f,
					AutoHealSpeed = new lfloat(12.5f, 12.5f),
					AutoHealDelay = 5f,
					HealthBarOffset = new Vector3(0f, 3f, 0f),
					HealthBarSizeScale = 1.5f,
					HalfWidth = 2f,
					Category = UnitCategory.HumanBuilding,
					VisionRange = 1f,
					Armor = 30f
				},
				ConstructionTime = 2f,
				UpgradeTime = new lfloat(0f),
				ResourceGenerationSpeed = new GameResourcesLevel
				{
					{
						ResourceType.Wood,
						new lfloat(0f)
					}
				},
				ConstructionCost = new GameResources(1001, 1002)
			}
		};
		// The list keeps the declaration order, and the dictionary below indexes the same objects.
		BuildingList = baseBuildings;
		// A new empty table is created here and is filled only by the race loop below.
		BuildingKinds = new Dictionary<Race, Dictionary<BuildingRole, BuildingKind>>();
		// ToDictionary throws ArgumentException if two entries share a BuildingKind. That would
		// abort the static constructor and make the whole class unusable.
		Buildings = BuildingList.ToDictionary((BuildingConfig x) => x.BuildingKind, (BuildingConfig x) => x);
		// This loop visits every value declared in Race, giving each non-Neutral race its own role
		// map even if no building belongs to it. For example, Race.Nature ends up with Main mapped
		// to NatureMain, WoodGenerator to BloomingWood, CrystalGenerator to CrystalTemple,
		// DefenseTower to PredatorFlower and RallyPoint to ElfCamp.
		foreach (Race @enum in Enum.GetValues(typeof(Race)))
		{
			// Neutral gets no entry at all. As a result, GetBuildingKind with Race.Neutral throws
			// KeyNotFoundException instead of logging an error.
			if (@enum == Race.Neutral)
			{
				// Skipping Neutral also keeps the Cage, which sets no BuildingRole, out of every
				// role table.
				continue;
			}
			// The map is created before the inner loop, so a race whose buildings are all missing
			// still gets an empty map rather than no key.
			BuildingKinds.Add(@enum, new Dictionary<BuildingRole, BuildingKind>());
			// Every declared BuildingKind is checked against every race, so the cost of this loop
			// is races times kinds. That is small, and it runs only once.
			foreach (BuildingKind enum2 in Enum.GetValues(typeof(BuildingKind)))
			{
				// The kind whose underlying value is 0 is skipped. Every other declared kind is
				// looked up below.
				if (enum2 != 0)
				{
					// Every non-zero BuildingKind must have an entry in the list. Otherwise
					// GetBuildingConfig logs an error and returns null, and the next line then
					// throws NullReferenceException inside the static constructor.
					BuildingConfig buildingConfig = GetBuildingConfig(enum2);
					// A building joins a race's table by the Race in its UnitConfig, not by its
					// name or kind.
					if (buildingConfig.UnitConfig.Race == @enum)
					{
						// Dictionary.Add throws if a race already has a building for this role, so
						// one race can hold one kind per role at most. For example, for Human this
						// adds Main → HumanMain, WoodGenerator → Lumbermill, CrystalGenerator →
						// CrystalMine, DefenseTower → Boiler and RallyPoint → Bastion.
						BuildingKinds[@enum].Add(buildingConfig.BuildingRole, enum2);
					}
				}
			}
		}
	}

	/// <summary>
	/// Finds the building a race uses for a role. For example, (Race.Aliens,
	/// BuildingRole.DefenseTower) gives PrismaticTower.
	/// </summary>
	public static BuildingKind GetBuildingKind(Race race, BuildingRole buildingRole)
	{
		BuildingKind value;
		// The outer indexer throws KeyNotFoundException for a race with no table, such as Neutral.
		// Only a missing role inside an existing table reaches the logging path below.
		if (BuildingKinds[race].TryGetValue(buildingRole, out value))
		{
			return value;
		}
		// The error names both the race and the role, so a missing catalogue entry can be traced
		// from the log.
		Debug.LogError("No BuildingKinds for race: " + race + " role: " + buildingRole);
		// Callers get BuildingKind.None instead of an exception and must check for it before using
		// the result as a real building.
		return BuildingKind.None;
	}

	/// <summary>
	/// This reads the role from the catalogue entry. For an unknown kind, GetBuildingConfig returns
	/// null after logging, and this line then throws NullReferenceException.
	/// </summary>
	public static BuildingRole GetBuildingRole(BuildingKind buildingKind)
	{
		// The Cage sets no BuildingRole, so for the Cage this returns the enum's default value.
		return GetBuildingConfig(buildingKind).BuildingRole;
	}

	/// <summary>
	/// Returns the shared catalogue object for a kind, not a copy. Any change a caller makes to it
	/// is seen by every later lookup of that kind.
	/// </summary>
	public static BuildingConfig GetBuildingConfig(BuildingKind buildingKind)
	{
		BuildingConfig value;
		// TryGetValue allows an unknown kind to be logged and mapped to null instead of throwing.
		if (Buildings.TryGetValue(buildingKind, out value))
		{
			// The indexer here returns the same object that TryGetValue already placed in value.
			return Buildings[buildingKind];
		}
		// The log line carries the requested kind, so a missing definition can be identified.
		Debug.LogError("Building bot found: " + buildingKind);
		// A null return ends up as NullReferenceException in callers that dereference it directly,
		// such as GetBuildingRole and the race loop in the constructor.
		return null;
	}

	/// <summary>
	/// Produces the per-level settings through the config's MakeLevel. Only the upper bound is
	/// checked here, and the level value is passed on unchanged.
	/// </summary>
	public static BuildingLevelConfig GetBuildingLevelConfig(BuildingKind buildingKind, int level)
	{
		// Levels up to and including MaxLevel pass this check. For example, Lumbermill has
		// MaxLevel 10, so level 10 passes and level 11 is rejected. WarpGate has MaxLevel 1, so
		// level 2 is already rejected.
		if (level > GetMaxLevel(buildingKind))
		{
			// The message names both the kind and the requested level.
			Debug.LogError(string.Format("Buildign {0} level {1} is too big", buildingKind, level));
			// An over-range level gives null rather than an exception, so callers must check the
			// result.
			return null;
		}
		// This indexer throws KeyNotFoundException for a kind with no config. In practice
		// GetMaxLevel above already fails first for such a kind.
		return Buildings[buildingKind].MakeLevel(level);
	}

	/// <summary>
	/// Reads MaxLevel straight from the catalogue. The Main buildings have 4, the wood generators
	/// 10, WarpGate and Cage 1, and the rest 3.
	/// </summary>
	public static int GetMaxLevel(BuildingKind buildingKind)
	{
		// Unlike GetBuildingConfig, this indexer throws KeyNotFoundException for an unknown kind
		// instead of logging an error.
		return Buildings[buildingKind].MaxLevel;
	}
}
