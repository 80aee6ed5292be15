/*
 * Holds the static gold-cost, reward and drop tables, keyed by building, monster, spell and
 * campaign enums, plus two lookups that turn the monster and spell tables into int unlock prices.
 * Every table is a public static mutable field filled by a collection initializer when the class
 * is first used. One shared instance therefore serves the whole program, and a write to any table
 * is seen everywhere. Most values are lfloat objects, many carrying Curve entries, and the lookups
 * read them through GetIntValue at level 1. MonsterConfig.MakeLevel reads MonsterDrop and
 * MonsterUpgradeCost from here for each level it builds.
 */
using System.Collections.Generic;

/// <summary>
/// Each table is built with a Dictionary collection initializer, which calls Add per entry. A key
/// listed twice therefore throws ArgumentException while the static fields initialise, and that
/// surfaces as a TypeInitializationException on the first use of GoldSetup.
/// </summary>
public static class GoldSetup {
    /// <summary>
    /// Groups three GameResourcesLevel values for one monster or building kind.
    /// MonsterConfig.MakeLevel passes the whole object to UnitConfig.MakeLevel; this class only
    /// stores the values and applies none of them.
    /// </summary>
    public class DropConfig {
        /// <summary>
        /// Each field starts as a default-constructed GameResourcesLevel. A bare new DropConfig(),
        /// used for many kinds below, therefore still has three non-null fields, and object
        /// initializers replace only the fields they name.
        /// </summary>
        public GameResourcesLevel DropChance = new GameResourcesLevel();
        /// <summary>
        /// Keeps its default where an initializer omits it; RevoGirl, Elf and MastadontBoss set
        /// only DropChance and DropAbsolute. Every entry that sets it uses (1, 1, null), and the
        /// null compiles only because that third parameter accepts null.
        /// </summary>
        public GameResourcesLevel DropPercent = new GameResourcesLevel();
        /// <summary>
        /// In every monster entry that sets it, only the third slot is non-zero, from 100 to 5000.
        /// The building entries set only the first or the second slot, always to 100.
        /// </summary>
        public GameResourcesLevel DropAbsolute = new GameResourcesLevel();
    }

    /// <summary>
    /// A plain int rather than an lfloat, so it has no level or difficulty curve. Like the tables,
    /// it is a mutable static shared by all callers.
    /// </summary>
    public static int MedPackUseCost = 1;


    /// <summary>
    /// Entries fall into three groups, each led by a main building at (0, 0, 0). In the first two
    /// groups the other costs climb the same way: (0, 2000), (0, 10000), (5000, 5000), then (10000,
    /// 5000). The third group uses 1000 and 5000 where the others use 2000 and 10000. None of these
    /// values carries a Curve, unlike the upgrade tables.
    /// </summary>
    public static Dictionary<BuildingKind, lfloat> BuildingResearchUnlockCost = new Dictionary<BuildingKind, lfloat>
    {
        { BuildingKind.HumanMain, new lfloat(0, 0, 0) }, //always unlocked
        { BuildingKind.Lumbermill, new lfloat(0, 2000, 0) },
        { BuildingKind.CrystalMine, new lfloat(0, 10000, 0) },
        { BuildingKind.Boiler, new lfloat(5000, 5000, 0) },
        { BuildingKind.Bastion, new lfloat(10000, 5000, 0) },
        { BuildingKind.Cage, new lfloat(0, 0, 0) }, //always unlocked

        { BuildingKind.NatureMain, new lfloat(0, 0, 0) }, //always unlocked
        { BuildingKind.BloomingWood, new lfloat(0, 2000, 0) },
        { BuildingKind.CrystalTemple, new lfloat(0, 10000, 0) },
        { BuildingKind.PredatorFlower, new lfloat(5000, 5000, 0) },
        { BuildingKind.ElfCamp, new lfloat(10000, 5000, 0) },

        { BuildingKind.InvadersMain, new lfloat(0, 0, 0) }, //always unlocked
        { BuildingKind.WoodPowerStation, new lfloat(0, 1000, 0) },
        { BuildingKind.PrismaticEnergiser, new lfloat(0, 5000, 0) },
        { BuildingKind.PrismaticTower, new lfloat(5000, 5000, 0) },
        { BuildingKind.WarpGate, new lfloat(10000, 5000, 0) }
    };



    /// <summary>
    /// Read twice: at level 1 by MonsterUnlockCost, and at the current level by
    /// MonsterConfig.GetUpgradeCost, which raises negative results to 0. Every entry passes its
    /// base number twice to the lfloat constructor and adds one Curve with arguments (1, 1, offset,
    /// 0) through lfloat's collection Add. Matching pairs recur across the two groups, such as 2500
    /// with 47500 for Cannon and Ent, or 2000 with 38000 for SteamTank and Druid. A kind missing
    /// here, such as MastadontSmall, gets an unlock cost of int.MaxValue but an upgrade cost of 0.
    /// </summary>
    public static Dictionary<MonsterKind, lfloat> MonsterUpgradeCost= new Dictionary<MonsterKind, lfloat>
    {
        { MonsterKind.RevoGirl, new lfloat(250, 250, 0) { new Curve(1, 1, -250, 0) } },
        { MonsterKind.Hammer, new lfloat(250, 250, 0) { new Curve(1, 1, 2250, 0) } },
        { MonsterKind.SawMachine, new lfloat(500, 500, 0) { new Curve(1, 1, 9500, 0) } },
        { MonsterKind.SteamoCopter, new lfloat(1000, 1000, 0) { new Curve(1, 1, 14000, 0) } },
        { MonsterKind.SteamTank, new lfloat(2000, 2000, 0) { new Curve(1, 1, 38000, 0) } },
        { MonsterKind.Cannon, new lfloat(2500, 2500, 0) { new Curve(1, 1, 47500, 0) } },
        { MonsterKind.Airship, new lfloat(5000, 5000, 0) { new Curve(1, 1, 145000, 0) } },
    
        { MonsterKind.SteamHero, new lfloat(250, 250, 0) { new Curve(1, 1, -250, 0) } },

        { MonsterKind.ElfArcher, new lfloat(250, 250, 0) { new Curve(1, 1, -250, 0) } },
        { MonsterKind.Scorpion, new lfloat(250, 250, 0) { new Curve(1, 1, 2250, 0) } },
        { MonsterKind.Mastadont, new lfloat(500, 500, 0) { new Curve(1, 1, 9500, 0) } },
        { MonsterKind.Eagle, new lfloat(1000, 1000, 0) { new Curve(1, 1, 14000, 0) } },
        { MonsterKind.Ent, new lfloat(2500, 2500, 0) { new Curve(1, 1, 47500, 0) } },
        { MonsterKind.Druid, new lfloat(2000, 2000, 0) { new Curve(1, 1, 38000, 0) } },
        { MonsterKind.Dragon, new lfloat(5000, 5000, 0) { new Curve(1, 1, 145000, 0) } },

        { MonsterKind.Elf, new lfloat(250, 250, 0) { new Curve(1, 1, -250, 0) } },

    };


    /// <summary>
    /// SpellUnlockCost reads this table at level 1. Healing is given the plain int 0, which
    /// compiles only through an implicit int-to-lfloat conversion, so its value has no Curve,
    /// unlike every other spell here. The other entries follow the same (base, base, 0) plus
    /// Curve(1, 1, offset, 0) shape as MonsterUpgradeCost.
    /// </summary>
    public static Dictionary<SpellKind, lfloat> SpellUpgradeCost = new Dictionary<SpellKind, lfloat>
    {
        { SpellKind.Healing, 0 },
        { SpellKind.SteamShot, new lfloat(1000, 1000, 0) { new Curve(1, 1, 4000, 0) } },
        { SpellKind.JetPack, new lfloat(500, 500, 0) { new Curve(1, 1, 2000, 0) } },
        { SpellKind.Grenade, new lfloat(1000, 1000, 0) { new Curve(1, 1, 6000, 0) } },
        { SpellKind.SmokeGrenade, new lfloat(500, 500, 0) { new Curve(1, 1, 4500, 0) } },
        { SpellKind.FlameThrower, new lfloat(3000, 3000, 0) { new Curve(1, 1, 27000, 0) } },
        { SpellKind.Follow, new lfloat(1000, 1000, 0) { new Curve(1, 1, 19000, 0) } },
        { SpellKind.CallTheBomb, new lfloat(5000, 5000, 0) { new Curve(1, 1, 95000, 0) } },
        { SpellKind.Lightning, new lfloat(1000, 1000, 0) { new Curve(1, 1, 4500, 0) } },
        { SpellKind.ChainLightning, new lfloat(500, 500, 0) { new Curve(1, 1, 2250, 0) } },
        { SpellKind.BallLightning, new lfloat(1000, 1000, 0) { new Curve(1, 1, 6000, 0) } },
        { SpellKind.Tornado, new lfloat(1000, 1000, 0) { new Curve(1, 1, 5000, 0) } },
        { SpellKind.Earthquake, new lfloat(3000, 3000, 0) { new Curve(1, 1, 27000, 0) } },
        { SpellKind.Blizzard, new lfloat(2000, 2000, 0) { new Curve(1, 1, 18000, 0) } },
        { SpellKind.VolcanoEruption, new lfloat(5000, 5000, 0) { new Curve(1, 1, 95000, 0) } },
    };


    /// <summary>
    /// Each non-demo campaign starts from lfloat(0, 0, 0) and gets one Curve per DifficultyLevel
    /// through the five-argument overload, with 1 and int.MaxValue as the second and third
    /// arguments. HumanCampaign adds a second Insane curve, (1, 1, 1000, 0), after the first, so
    /// its lfloat receives two Insane entries in that order; how they combine is decided inside
    /// lfloat. Nature repeats its value in the last two arguments, while Human and Aliens put 0 in
    /// the fourth. DemoCampaign is a flat 1000000 converted implicitly, with no difficulty curves.
    /// </summary>
    public static Dictionary<Campaign, lfloat> GoldRewardForMissionOnce = new Dictionary<Campaign, lfloat>
    {
        {
            Campaign.HumanCampaign, new lfloat(0, 0, 0)
                {
                    new Curve (DifficultyLevel.Easy, 1, int.MaxValue, 0, 500),
                    new Curve (DifficultyLevel.Normal, 1, int.MaxValue, 0, 600),
                    new Curve (DifficultyLevel.Hard, 1, int.MaxValue, 0, 700),
                    new Curve (DifficultyLevel.Insane, 1, int.MaxValue, 0, 800),
                    new Curve (DifficultyLevel.Insane, 1, 1, 1000, 0)
                }
        },
        {
            Campaign.NatureCampaign, new lfloat(0, 0, 0)
                {
                    new Curve (DifficultyLevel.Easy, 1, int.MaxValue, 500, 500),
                    new Curve (DifficultyLevel.Normal, 1, int.MaxValue, 600, 600),
                    new Curve (DifficultyLevel.Hard, 1, int.MaxValue, 700, 700),
                    new Curve (DifficultyLevel.Insane, 1, int.MaxValue, 800, 800)
                }
        },
        {
            Campaign.AliensCampaign, new lfloat(0, 0, 0)
                {
                    new Curve (DifficultyLevel.Easy, 1, int.MaxValue, 0, 500),
                    new Curve (DifficultyLevel.Normal, 1, int.MaxValue, 0, 625),
                    new Curve (DifficultyLevel.Hard, 1, int.MaxValue, 0, 750),
                    new Curve (DifficultyLevel.Insane, 1, int.MaxValue, 0, 875)
                }
        },
        {
            Campaign.DemoCampaign, 1000000
        },
    };


    /// <summary>
    /// Shaped like GoldRewardForMissionOnce, with one curve per difficulty. Human and Nature use
    /// lower numbers here, 300 to 600 against 500 to 800. Aliens keeps the same last-argument
    /// values, 500 to 875, but puts 250 in the fourth slot instead of 0. DemoCampaign again skips
    /// the curves with a flat 10000.
    /// </summary>
    public static Dictionary<Campaign, lfloat> GoldRewardForMissionEveryWin = new Dictionary<Campaign, lfloat>
    {
        {
            Campaign.HumanCampaign, new lfloat(0, 0, 0)
                {
                    new Curve (DifficultyLevel.Easy, 1, int.MaxValue, 0, 300),
                    new Curve (DifficultyLevel.Normal, 1, int.MaxValue, 0, 400),
                    new Curve (DifficultyLevel.Hard, 1, int.MaxValue, 0, 500),
                    new Curve (DifficultyLevel.Insane, 1, int.MaxValue, 0, 600)
                }
        },
        
        {
            Campaign.NatureCampaign, new lfloat(0, 0, 0)
                {
                    new Curve (DifficultyLevel.Easy, 1, int.MaxValue, 300, 300),
                    new Curve (DifficultyLevel.Normal, 1, int.MaxValue, 400, 400),
                    new Curve (DifficultyLevel.Hard, 1, int.MaxValue, 500, 500),
                    new Curve (DifficultyLevel.Insane, 1, int.MaxValue, 600, 600)
                }
        },
        {
            Campaign.AliensCampaign, new lfloat(0, 0, 0)
                {
                    new Curve (DifficultyLevel.Easy, 1, int.MaxValue, 250, 500),
                    new Curve (DifficultyLevel.Normal, 1, int.MaxValue, 250, 625),
                    new Curve (DifficultyLevel.Hard, 1, int.MaxValue, 250, 750),
                    new Curve (DifficultyLevel.Insane, 1, int.MaxValue, 250, 875)
                }
        },
        {
            Campaign.DemoCampaign, 10000
        },
    };


    /// <summary>
    /// HumanCampaign, NatureCampaign and AliensCampaign list identical curves: 300 in the fourth
    /// argument and 500, 625, 750 or 875 in the fifth, by difficulty. Each campaign has its own
    /// block, so changing one campaign's limit leaves the others unchanged. DemoCampaign is a flat
    /// 1000.
    /// </summary>
    public static Dictionary<Campaign, lfloat> GoldDropLimitPerMission = new Dictionary<Campaign, lfloat>
    {
        {
            Campaign.HumanCampaign, new lfloat(0, 0, 0)
                {
                    new Curve (DifficultyLevel.Easy, 1, int.MaxValue, 300, 500),
                    new Curve (DifficultyLevel.Normal, 1, int.MaxValue, 300, 625),
                    new Curve (DifficultyLevel.Hard, 1, int.MaxValue, 300, 750),
                    new Curve (DifficultyLevel.Insane, 1, int.MaxValue, 300, 875)
                }
        },
        {
            Campaign.NatureCampaign, new lfloat(0, 0, 0)
                {
                    new Curve (DifficultyLevel.Easy, 1, int.MaxValue, 300, 500),
                    new Curve (DifficultyLevel.Normal, 1, int.MaxValue, 300, 625),
                    new Curve (DifficultyLevel.Hard, 1, int.MaxValue, 300, 750),
                    new Curve (DifficultyLevel.Insane, 1, int.MaxValue, 300, 875)
                }
        },
        {
            Campaign.AliensCampaign, new lfloat(0, 0, 0)
                {
                    new Curve (DifficultyLevel.Easy, 1, int.MaxValue, 300, 500),
                    new Curve (DifficultyLevel.Normal, 1, int.MaxValue, 300, 625),
                    new Curve (DifficultyLevel.Hard, 1, int.MaxValue, 300, 750),
                    new Curve (DifficultyLevel.Insane, 1, int.MaxValue, 300, 875)
                }
        },
        {
            Campaign.DemoCampaign, 1000
        },
    };

    /// <summary>
    /// MonsterConfig.MakeLevel reads this table with the indexer, not TryGetValue. Every
    /// MonsterKind that gets a MonsterConfig therefore needs an entry here, or MakeLevel throws
    /// KeyNotFoundException, and an empty new DropConfig() is enough to satisfy that lookup.
    /// DropChance is mostly 0.2 in the first two slots, with 0.1, 0.2 or 0.5 in the third. It is 1
    /// in every slot for Airship, and 1 in the third slot for MastadontBoss.
    /// </summary>
    public static Dictionary<MonsterKind, DropConfig> MonsterDrop = new Dictionary<MonsterKind, DropConfig>
    {
        {MonsterKind.SteamHero, new DropConfig()},
        {
            MonsterKind.RevoGirl, new DropConfig
            {
                DropChance = new GameResourcesLevel(0.2f, 0.2f, 0.1f),
                DropAbsolute = new GameResourcesLevel(0, 0, 100)
            }
        },
        {
            MonsterKind.Hammer, new DropConfig
            {
                DropChance = new GameResourcesLevel(0.2f, 0.2f, 0.1f),
                DropPercent = new GameResourcesLevel(1, 1, null),
                DropAbsolute = new GameResourcesLevel(0, 0, 100)
            }
        },
        {
            MonsterKind.SawMachine, new DropConfig{
                DropChance = new GameResourcesLevel(0.2f, 0.2f, 0.2f),
                DropPercent = new GameResourcesLevel(1, 1, null),
                DropAbsolute = new GameResourcesLevel(0, 0, 500)
            }
        },
        {
            MonsterKind.SteamoCopter, new DropConfig
            {
                DropChance = new GameResourcesLevel(0.2f, 0.2f, 0.2f),
                DropPercent = new GameResourcesLevel(1, 1, null),
                DropAbsolute = new GameResourcesLevel(0, 0, 500)
            }
        },
        {
            MonsterKind.Cannon, new DropConfig
            {
                DropChance = new GameResourcesLevel(0.2f, 0.2f, 0.2f),
                DropPercent = new GameResourcesLevel(1, 1, null),
                DropAbsolute = new GameResourcesLevel(0, 0, 1000)
            }
        },
        {
            MonsterKind.SteamTank, new DropConfig
            {
                DropChance = new GameResourcesLevel(0.2f, 0.2f, 0.2f),
                DropPercent = new GameResourcesLevel(1, 1, null),
                DropAbsolute = new GameResourcesLevel(0, 0, 5000)
            }
        },
        {
            MonsterKind.Airship, new DropConfig
            {
                DropChance = new GameResourcesLevel(1, 1, 1),
                DropPercent = new GameResourcesLevel(1, 1, null),
                DropAbsolute = new GameResourcesLevel(0, 0, 800)
            }
        },
        {
            MonsterKind.Elf, new DropConfig
            {
                DropChance = new GameResourcesLevel(1, 1, 0.2f),
                DropAbsolute = new GameResourcesLevel(0, 0, 500)
            }
        },
        {
            MonsterKind.Scorpion, new DropConfig
            {
                DropChance = new GameResourcesLevel(0.2f, 0.2f, 0.1f),
                DropPercent = new GameResourcesLevel(1, 1, null),
                DropAbsolute = new GameResourcesLevel(0, 0, 100)
            }
        },
        {
            MonsterKind.ElfArcher, new DropConfig
            {
                DropChance = new GameResourcesLevel(0.2f, 0.2f, 0.1f),
                DropPercent = new GameResourcesLevel(1, 1, null),
                DropAbsolute = new GameResourcesLevel(0, 0, 100)
            }
        },
        {
            MonsterKind.Mastadont, new DropConfig
            {
                DropChance = new GameResourcesLevel(0.2f, 0.2f, 0.1f),
                DropPercent = new GameResourcesLevel(1, 1, null),
                DropAbsolute = new GameResourcesLevel(0, 0, 500)
            }
        },
        {
            MonsterKind.MastadontSmall, new DropConfig
            {
                DropChance = new GameResourcesLevel(0.2f, 0.2f, 0.1f),
                DropPercent = new GameResourcesLevel(1, 1, null),
                DropAbsolute = new GameResourcesLevel(0, 0, 100)
            }
        },
        {
            MonsterKind.ScorpionBoss, new DropConfig
            {
                DropChance = new GameResourcesLevel(0.2f, 0.2f, 0.5f),
                DropPercent = new GameResourcesLevel(1, 1, null),
                DropAbsolute = new GameResourcesLevel(0, 0, 1000)
            }
        },
        {
            MonsterKind.MastadontBoss, new DropConfig
            {
                DropChance = new GameResourcesLevel(0, 0, 1),
                DropAbsolute = new GameResourcesLevel(0, 0, 2000)
            }
        },
        {
            MonsterKind.Eagle, new DropConfig
            {
                DropChance = new GameResourcesLevel(0.2f, 0.2f, 0.1f),
                DropPercent = new GameResourcesLevel(1, 1, null),
                DropAbsolute = new GameResourcesLevel(0, 0, 500)
            }
        },
        {
             MonsterKind.Ent, new DropConfig
             {
                 DropChance = new GameResourcesLevel(0.2f, 0.2f, 0.1f),
                 DropPercent = new GameResourcesLevel(1, 1, null),
                 DropAbsolute = new GameResourcesLevel(0, 0, 1000)
             }
        },
        {
            MonsterKind.Druid, new DropConfig
            {
                DropChance = new GameResourcesLevel(0.2f, 0.2f, 0.1f),
                DropPercent = new GameResourcesLevel(1, 1, null),
                DropAbsolute = new GameResourcesLevel(0, 0, 1000)
            }
        },
        {
           MonsterKind.Dragon, new DropConfig
           {
               DropChance = new GameResourcesLevel(0.2f, 0.2f, 0.1f),
               DropPercent = new GameResourcesLevel(1, 1, null),
               DropAbsolute = new GameResourcesLevel(0, 0, 5000)
             }
        },
        {MonsterKind.AlienHero, new DropConfig()},
        {
            MonsterKind.WalkingMine, new DropConfig()
        },
        {
            MonsterKind.AlienWithGun, new DropConfig()
        },
        {
            MonsterKind.Interceptor, new DropConfig()
        },
        {
            MonsterKind.DeathBall, new DropConfig()
        },
        {
            MonsterKind.Disenergizer, new DropConfig()
        },
        {
            MonsterKind.MindController, new DropConfig()
        },
        {
            MonsterKind.Ufo, new DropConfig()
        },
        {
            MonsterKind.LightningBall, new DropConfig()
        },
        {
            MonsterKind.Tornado, new DropConfig()
        },
        {
            MonsterKind.RootTrap, new DropConfig()
        },
        {
            MonsterKind.WallPlant, new DropConfig()
        },
        {
            MonsterKind.GiantAnt, new DropConfig()
        },
        {
            MonsterKind.GiantAntSmall, new DropConfig()
        },
        {
            MonsterKind.ScorpionSmall, new DropConfig()
        },
        {
            MonsterKind.ElfArcherBoss, new DropConfig()
        },
        {
            MonsterKind.EagleSmall, new DropConfig()
        },
        {
            MonsterKind.EagleBoss, new DropConfig()
        },
        {
            MonsterKind.EntSmall, new DropConfig()
        },
        {
            MonsterKind.EntBoss, new DropConfig()
        },
        {
            MonsterKind.CannonSmall, new DropConfig()
        },
        {
            MonsterKind.CannonBoss, new DropConfig()
        },
        {
            MonsterKind.EnergyWall, new DropConfig()
        },
        {
            MonsterKind.SawMachineSmall, new DropConfig()
        },
        {
            MonsterKind.SawMachineBoss, new DropConfig()
        },
        {
            MonsterKind.SawMachineCrystal, new DropConfig()
        },
        {
            MonsterKind.SteamTankSmall, new DropConfig()
        },
        {
            MonsterKind.SteamTankBoss, new DropConfig()
        },
        {
            MonsterKind.RevoGirlSmall, new DropConfig()
        },
          {
            MonsterKind.SteamHeroEnemy, new DropConfig()
        },
        {
            MonsterKind.SteamoCopterBoss, new DropConfig()
        },
        {
            MonsterKind.HammerBoss, new DropConfig()
        },
        {
            MonsterKind.Atara, new DropConfig()
        },
    };

    /// <summary>
    /// Has one entry for each BuildingKind listed in BuildingResearchUnlockCost, sixteen in both
    /// tables. Four entries set values, each with chance 1 and amount 100 in the same slot: the
    /// first slot for Lumbermill and BloomingWood, the second for CrystalMine and CrystalTemple.
    /// Every other building keeps the three default GameResourcesLevel values.
    /// </summary>
    public static Dictionary<BuildingKind, DropConfig> BuildingDrop = new Dictionary<BuildingKind, DropConfig>
    {
        { BuildingKind.HumanMain, new DropConfig() },
        {
            BuildingKind.Lumbermill, new DropConfig
            {
                DropChance = new GameResourcesLevel(1, 0, null),
                DropAbsolute = new GameResourcesLevel(100, 0, null)
            }
        },
        { BuildingKind.CrystalMine, new DropConfig
        {
            DropChance = new GameResourcesLevel(0, 1, null),
            DropAbsolute = new GameResourcesLevel(0, 100, null)
        } },
        { BuildingKind.Boiler, new DropConfig() },
        { BuildingKind.Bastion, new DropConfig() },
        { BuildingKind.NatureMain, new DropConfig() },
        {
            BuildingKind.BloomingWood, new DropConfig {
                DropChance = new GameResourcesLevel(1, 0, null),
                DropAbsolute = new GameResourcesLevel(100, 0, null)
            }
        },
        {
            BuildingKind.CrystalTemple, new DropConfig
            {
                DropChance = new GameResourcesLevel(0, 1, null),
                DropAbsolute = new GameResourcesLevel(0, 100, null)
            }
        },
        { BuildingKind.PredatorFlower, new DropConfig() },
        { BuildingKind.ElfCamp, new DropConfig() },
        { BuildingKind.InvadersMain, new DropConfig() },
        { BuildingKind.WoodPowerStation, new DropConfig() },
        { BuildingKind.PrismaticEnergiser, new DropConfig() },
        { BuildingKind.PrismaticTower, new DropConfig() },
        { BuildingKind.WarpGate, new DropConfig() },
        { BuildingKind.Cage, new DropConfig() }
    };


    /// <summary>
    /// Uses the level-1 value of the monster's MonsterUpgradeCost entry as its unlock price. The
    /// unlock price and the level-1 upgrade cost come from the same GetIntValue(1) call, but only
    /// MonsterConfig.GetUpgradeCost raises a negative result to 0; this method returns it
    /// unchanged.
    /// </summary>
    public static int MonsterUnlockCost(MonsterKind monster)
    {
        lfloat value;
        // TryGetValue keeps a missing kind from throwing; the miss is logged and a fallback is
        // returned instead.
        if (MonsterUpgradeCost.TryGetValue(monster, out value))
            return value.GetIntValue(1);
        // Logs again on every call for the same missing kind, because nothing records the miss.
        UnityEngine.Debug.LogError("No GoldSetup.MonsterUpgradeCost for " + monster);
        // The fallback for an unlisted kind is int.MaxValue, unlike GetUpgradeCost's fallback of
        // 0, so no int balance compared against it can be larger.
        return int.MaxValue;
    }


    /// <summary>
    /// Follows the MonsterUnlockCost pattern against SpellUpgradeCost: the level-1 value for a
    /// listed spell, with no clamping of negative results.
    /// </summary>
    public static int SpellUnlockCost(SpellKind spell)
    {
        lfloat value;
        if (SpellUpgradeCost.TryGetValue(spell, out value))
            return value.GetIntValue(1);
        UnityEngine.Debug.LogError("No SpellUnlockCost[spell] for " + spell);
        // An unlisted spell gets int.MaxValue after an error is logged, the same fallback as for
        // monsters.
        return int.MaxValue;
    }

}
