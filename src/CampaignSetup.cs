/*
 * Builds the fixed configuration table for five Campaign keys and exposes it through one public
 * static dictionary. The static constructor first fills the dictionary from a single nested
 * initializer. That initializer covers campaign-wide settings, per-building and per-spell tables
 * built from Curve entries, default opponents and the ordered list of levels. The constructor then
 * walks each campaign's Levels list and writes the owning campaign key onto every level. Both
 * steps run inside the same constructor, so any caller that can read Campaigns already sees those
 * back-references set. GetUnlockedBydefaultCampaigns filters the finished table through each
 * config's own IsUnlockedByDefault check.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Holds no instance state; all of its data sits in the static Campaigns field, and the static
/// constructor is the only code in this class that writes it. The runtime runs that constructor
/// once, before the first access to Campaigns or the first call to GetUnlockedBydefaultCampaigns,
/// so readers need no setup call of their own.
/// </summary>
public static class CampaignSetup
{
    /// <summary>
    /// Public, static and not readonly, so any code can replace the dictionary or add and remove
    /// entries after the constructor has run. A replacement dictionary or a newly added entry would
    /// not get the level back-references, because the constructor writes those only once. Reading a
    /// Campaign value that has no entry through the indexer throws KeyNotFoundException, so callers
    /// that may pass other enum values should use TryGetValue. The keys set here are HumanCampaign,
    /// NatureCampaign, AliensCampaign, DemoCampaign and None.
    /// </summary>
    public static Dictionary<Campaign, CampaignConfig> Campaigns;

    /// <summary>
    /// Runs two steps in a fixed order: build the whole table, then link levels to their campaign.
    /// The second step needs the first to be finished, since it enumerates Campaigns. If any part
    /// of the initializer throws, the exception surfaces as a TypeInitializationException on first
    /// use of the class. Every later use of the class throws again, because a static constructor is
    /// not retried.
    /// </summary>
    static CampaignSetup()
    {
        // Each inner entry goes through Dictionary.Add, so repeating a Campaign key throws
        // ArgumentException at startup instead of overwriting. The same holds for a repeated key
        // inside any nested Dictionary, such as a second BuildingKind in
        // AiBuildingsConstructionLevel. lfloat is written with collection-initializer syntax, so
        // it exposes an Add that takes Curve entries. Bare integers such as the 1 for
        // BuildingKind.Cage or the 10 in the Demo tables sit where an lfloat is expected, so a
        // conversion from int to lfloat exists. ComputerSkirmishWoodCrustalsRatio is the same
        // float wherever it is set: 250f / 98f, about 2.551.
        Campaigns = new Dictionary<Campaign, CampaignConfig>
        {
            { Campaign.HumanCampaign, new CampaignConfig
                {
                    Campaign = Campaign.HumanCampaign,
                    CampaignGroup = CampaignGroup.SteamDefense,
                    MusicTrack = MusicTrackKind.Human,
                    MnStars = 100,
                    Requirements = new List<Campaign> {},
                    OutroScene = "HumanFinishComix",
                    NeededStars =
                        new lfloat(0, 0, 0)
                            {
                                new Curve(1, 24, 0, 0),
                                new Curve(2, 24, 4, 0),
                                new Curve(3, 24, 4, 0),
                                new Curve(4, 24, 1, 2),
                                new Curve(8, 24, 1, 1),
                                new Curve(12, 24, 1, 1),
                                new Curve(16, 24, 1, 1),
                                new Curve(21, 24, 1, 1),
                            },
                    InitialHumanPlayer =
                        new InitialProgress
                            {
                                HeroMonster = MonsterKind.SteamHero,
                                Race = Race.Human,
                                SessionProgress =
                                    new SessionProgress
                                        {
                                            BuildingLevel =
                                                new Map<BuildingKind, pint>
                                                    {
                                                        { BuildingKind.Lumbermill, 1 },
                                                    },
                                            MonsterLevel =
                                                new Dictionary<MonsterKind, pint>
                                                    {
                                                        { MonsterKind.RevoGirl, 1 },
                                                    },
                                            HeroSpellLevel =
                                                new Dictionary<SpellKind, pint>
                                                    {
                                                        { SpellKind.Healing, 1 },
                                                        { SpellKind.SteamShot, 1 },
                                                        { SpellKind.SteamReload, 1 },
                                                    }
                                        }
                            },
                    ResearchedSpells =
                        new List<SpellKind>
                            {
                                SpellKind.Healing,
                                SpellKind.SteamShot,
                                SpellKind.SteamReload,
                            },
                    ComputerRace = Race.Nature,
                    BuildingsMinLevel =
                        new Dictionary<BuildingKind, lfloat>
                            {
                                { BuildingKind.Lumbermill, new lfloat(0, 0, 0)
                                        {
                                            new Curve(1, 1, 1, 0),
                                            new Curve(2, 5, 2, 0),
                                            new Curve(6, 9, 3, 0),
                                            new Curve(10, 13, 4, 0),
                                            new Curve(14, 17, 5, 0),
                                            new Curve(18, 21, 6, 0),
                                            new Curve(22, int.MaxValue, 7, 0),
                                        }
                                },
                                { BuildingKind.CrystalMine, new lfloat(0, 0, 0)
                                        {
                                            new Curve(1, 7, 1, 0),
                                            new Curve(8, 17, 2, 0),
                                            new Curve(18, int.MaxValue, 3, 0),
                                        }
                                }
                            },
                    SpellMinLevel =
                        new Dictionary<SpellKind, lfloat>
                            {
                                { SpellKind.JetPack, new lfloat
                                        {
                                            new Curve(3, int.MaxValue, 1, 0),
                                        }
                                }
                            },
                    MonsterMinLevel = new Dictionary<MonsterKind, lfloat>(),
                    AiBuildingsConstructionLevel =
                        new Dictionary<BuildingKind, lfloat>
                            {
                                                                { BuildingKind.Lumbermill, new lfloat(0, 0, 0)
                                        {
                                            new Curve(1, 1, 1, 0),
                                            new Curve(2, 5, 2, 0),
                                            new Curve(6, 7, 3, 0),
                                            new Curve(8, 9, 4, 0),
                                            new Curve(10, 12, 5, 0),
                                            new Curve(13, 14, 6, 0),
                                            new Curve(15, 17, 7, 0),
                                            new Curve(18, 19, 8, 0),
                                            new Curve(20, 21, 9, 0),
                                            new Curve(22, int.MaxValue, 10, 0),
                                        }
                                },
                                { BuildingKind.CrystalMine,  new lfloat(0, 0, 0)
                                        {
                                            new Curve(1, 2, 1, 0),
                                            new Curve(3, 5, 1, 0),
                                            new Curve(6, 11, 2, 0),
                                            new Curve(12, int.MaxValue, 3, 0),
                                        }
                                },
																{ BuildingKind.BloomingWood, new lfloat(0, 0, 0)
                                        {
                                            new Curve(1, 1, 1, 0),
                                            new Curve(2, 5, 2, 0),
                                            new Curve(6, 7, 3, 0),
                                            new Curve(8, 9, 4, 0),
                                            new Curve(10, 12, 5, 0),
                                            new Curve(13, 14, 6, 0),
                                            new Curve(15, 17, 7, 0),
                                            new Curve(18, 19, 8, 0),
                                            new Curve(20, 21, 9, 0),
                                            new Curve(22, int.MaxValue, 10, 0),
                                        }
                                },
                                { BuildingKind.CrystalTemple,  new lfloat(0, 0, 0)
                                        {
                                            new Curve(1, 2, 1, 0),
                                            new Curve(3, 5, 1, 0),
                                            new Curve(6, 11, 2, 0),
                                            new Curve(12, int.MaxValue, 3, 0),
                                        }
                                },
                                    { BuildingKind.PredatorFlower,  new lfloat(0, 0, 0)
                                        {
                                            new Curve(1, 8, 1, 0),
                                            new Curve(9, 16, 2, 0),
                                            new Curve(17, 24, 3, 0),
                                        }
                                },
                                { BuildingKind.ElfCamp,  new lfloat(0, 0, 0)
                                        {
                                            new Curve(1, 8, 1, 0),
                                            new Curve(9, 16, 2, 0),
                                            new Curve(17, 24, 3, 0),
                                        }
                                },
                                { BuildingKind.Boiler,  new lfloat(0, 0, 0)
                                        {
                                            new Curve(1, 8, 1, 0),
                                            new Curve(9, 16, 2, 0),
                                            new Curve(17, 24, 3, 0),
                                        }
                                },
                                { BuildingKind.Bastion,  new lfloat(0, 0, 0)
                                        {
                                            new Curve(1, 8, 1, 0),
                                            new Curve(9, 16, 2, 0),
                                            new Curve(17, 24, 3, 0),
                                        }
                                },
                            },
                    ComputerMainHP = new lfloat(1000, 1000, 0),
                    ComputerMainArmor = new lfloat(14, 3, 0),
                    DefaultPlayers =
                        new Dictionary<Player, SessionPlayer>
                            {
                                { Player.Computer, new SessionPlayer
                                        {
                                            Name = "Computer",
                                            HeroMonster = MonsterKind.Elf,
                                            Race = Race.Nature,
                                        }
                                },
                                { Player.ComputerAlly, new SessionPlayer
                                        {
                                            Name = "ComputerAlly",
                                            Race = Race.Nature,
                                        }
                                },
                                { Player.HumanAlly, new SessionPlayer
                                        {
                                            Name = "HumanAlly",
                                            Race = Race.Human,
                                        }
                                },
                                { Player.AgainstAll, new SessionPlayer
                                        {
                                            Name = "AgainstAll",
                                            Race = Race.Aliens,
                                        }
                                },
                                { Player.Neutral, new SessionPlayer
                                        {
                                            Name = "Neutral",
                                            Race = Race.Aliens,
                                        }
                                }
                        },
                    MaxDefaultHumanMonsterLevel = 20,
                    HumanInitialResources =
                        new GameResourcesLevel
                            {
                                { ResourceType.Wood, new lfloat(250, 0, 0) },
                                { ResourceType.Crystal, 0 }
                            },
                    ComputerInitialResources =
                        new GameResourcesLevel
                            {
                                { ResourceType.Wood, 250 },
                                { ResourceType.Crystal, 0 },
                            },
                    ComputerSkirmishWoodCrustalsRatio = 250f / 98f,
                    Levels = new List<LevelConfig> {
						new LevelConfig{
							// Opens the Human campaign's Levels list, whose Index values run from
							// 1 to 24 in list order. That is the same 1 to 24 span used by the
							// first two arguments of the NeededStars curves above. In the
							// per-building tables those two arguments chain without gaps (1–1,
							// 2–5, 6–9 and so on), and the last pair ends at int.MaxValue. Only
							// this level is marked UnlockedByDefault. It also skips the upgrade
							// screen and gives Player.Human GameResources(180, 0, 0, 0). Of the
							// regular levels, only it and level02 set DefaultDifficulty to Insane.
							// Later, level05 uses Scene "level05_temp" but Name "level05", so
							// lookups by Scene and by Name need different strings.
							Scene = "level01",
                            Name = "level01",
							IntroScene = "level01comix",
                            Index = 1,
                            UnlockedByDefault = true,
                            DefaultDifficulty = DifficultyLevel.Insane,
                            DontShowUpgradeScreen = true,
                            Music = MusicTrackKind.HumanSmallest,
							InitialResources = 
								new Dictionary<Player, GameResources>
								{
									{ Player.Human, new GameResources(180, 0, 0, 0) }
								},
						},
						new LevelConfig{
							Scene = "level02",
                            Name = "level02",
                            Index = 2,
							DefaultDifficulty = DifficultyLevel.Insane,
                            Music = MusicTrackKind.HumanSmallest,
							InitialResources = 
								new Dictionary<Player, GameResources>
								{
									{ Player.Human, new GameResources(300, 0, 0, 0) }
								},
						},
						new LevelConfig{
							Scene = "level03",
                            Name = "level03",
                            Index = 3,
                            Music = MusicTrackKind.HumanMedium,
							AdditionalComputerSpells =
								new Map<SpellKind, int>
								{
									{ SpellKind.GlobalLightning,	1 },
								}
						},
						new LevelConfig{
							Scene = "level04",
                            Name = "level04",
                            IntroScene = "level04comix",
                            Index = 4,
							AdditionalComputerSpells =
								new Map<SpellKind, int>
								{
									{ SpellKind.GlobalLightning,	1 },
									{ SpellKind.ChainLightning,	    1 },
								}
						},
						new LevelConfig{
							Scene = "level05_temp",
                            Name = "level05",
                            Index = 5,
							InitialResources = 
								new Dictionary<Player, GameResources>
								{
									{ Player.Human, new GameResources(200, 0, 0, 0) }
								},
						},
						new LevelConfig{
							Scene = "level06",
                            Name = "level06",
							IntroScene = "level05comix",
                            Index = 6,
                            ComputerDisabledSpells = new HashSet<SpellKind>()
						},
						new LevelConfig{
							Scene = "level07",
                            Name = "level07",
                            Index = 7,
						},
						new LevelConfig{
							Scene = "level08",
                            Name = "level08",
                            Index = 8,
						},
						new LevelConfig{
							Scene = "level09",
                            Name = "level09",
                            Index = 9,
							AdditionalComputerSpells =
								new Map<SpellKind, int>
								{
									{ SpellKind.GlobalLightning,	1 },
							}
						},
						new LevelConfig{
							Scene = "level10",
                            Name = "level10",
                            Index = 10,
						},
						new LevelConfig{
							Scene = "level11",
                            Name = "level11",
                            Index = 11,
						},
						new LevelConfig{
							Scene = "level12",
                            Name = "level12",
                            Index = 12,
						},
						new LevelConfig{
							Scene = "level13",
                            Name = "level13",
                            Index = 13,
						},
						new LevelConfig{
							Scene = "level14",
                            Name = "level14",
                            Index = 14,
						},
						new LevelConfig{
							Scene = "level15",
                            Name = "level15",
                            Index = 15,
						},
						new LevelConfig{
							Scene = "level16",
                            Name = "level16",
                            Index = 16,
						},
						new LevelConfig{
							Scene = "level17",
                            Name = "level17",
                            Index = 17,
						},
						new LevelConfig{
							Scene = "level18",
                            Name = "level18",
                            Index = 18,
						},
						new LevelConfig{
							Scene = "level19",
                            Name = "level19",
                            Index = 19,
						},
						new LevelConfig{
							Scene = "level20",
                            Name = "level20",
                            Index = 20,
						},
						new LevelConfig{
							Scene = "level21",
                            Name = "level21",
                            Index = 21,
							Players =
								new Dictionary<Player, InitialProgress>
								{
                                    { Player.Computer, new InitialProgress {
										Race = Race.Human,
										HeroMonster = MonsterKind.SteamHeroEnemy,
									} },
									{ Player.SecondComputer, new InitialProgress {
										Race = Race.Human,
										HeroMonster = MonsterKind.SteamHeroEnemy,
										SessionProgress =
											new SessionProgress
											{
												HeroSpellLevel =
													new Dictionary<SpellKind, pint>
													{
														{ SpellKind.JetPack, 1 },
													}
											}
									} }
								},
						},
						new LevelConfig{
							Scene = "level22",
                            Name = "level22",
                            Index = 22,
							Players =
								new Dictionary<Player, InitialProgress>
								{
                                    { Player.Computer, new InitialProgress {
										Race = Race.Human,
										HeroMonster = MonsterKind.SteamHeroEnemy,
									} },
								},
						},
						new LevelConfig{
							Name = "level23",
							Scene = "level23",
                            Index = 23,
						},
						new LevelConfig{
							Scene = "level24",
                            Name = "level24",
                            Index = 24,
						},
                    },
                    EndlessLevel =new List<LevelConfig>{
                        new LevelConfig{
                            // Endless entries live in a list separate from Levels, so the loop at
                            // the end of the constructor never sets their Campaign. This entry
                            // reuses the level13 scene and sets only Scene, LevelKind and
                            // DefaultDifficulty. It therefore carries neither the Name nor the
                            // Index that the regular level13 entry has.
                            Scene = "level13",
                            LevelKind = LevelKind.Endless,
                            DefaultDifficulty = DifficultyLevel.Insane,
                        }
					}
                }
            },
        { Campaign.NatureCampaign, new CampaignConfig
                {
					Campaign = Campaign.NatureCampaign,
                    CampaignGroup = CampaignGroup.SteamDefense,
                    MusicTrack = MusicTrackKind.Nature,
                    MnStars = 100,
                    NeededRuby = 50,
                    NeededFriends = 10,
                    NeededVip = true,
                    NeededStars =
                        new lfloat(0, 0, 0)
                            {
                                new Curve(1, 24, 0, 1),
                                new Curve(4, 24, 1, 1),
                                new Curve(8, 24, 1, 1),
                                new Curve(12, 24, 1, 1),
                                new Curve(16, 24, 1, 1),
                                new Curve(20, 24, 1, 2),
								new Curve(24, 24, 0, 0),
                            },
					Requirements = new List<Campaign> { Campaign.HumanCampaign },
                    InitialHumanPlayer =
                        new InitialProgress
                            {
                                Race = Race.Nature,
                                HeroMonster = MonsterKind.Elf,
                                SessionProgress =
                                    new SessionProgress
                                        {
                                            BuildingLevel =
                                                new Map<BuildingKind, pint>
                                                    {
                                                        { BuildingKind.BloomingWood, 1 },
                                                    },
                                            MonsterLevel =
                                                new Dictionary<MonsterKind, pint>
                                                    {
                                                        { MonsterKind.ElfArcher, 1 },
                                                    },
                                            HeroSpellLevel =
                                                new Dictionary<SpellKind, pint>
                                                    {
                                                        { SpellKind.Healing, 1 },
														{ SpellKind.Lightning, 1 },
                                                    }
                                        }
                            },
                    ResearchedSpells =
                        new List<SpellKind>
                            { 
                                SpellKind.Lightning,
                                SpellKind.Healing
                             },
                    ComputerRace = Race.Human,
                    DefaultPlayers =
                        new Dictionary<Player, SessionPlayer>
                            {
                                { Player.Computer, new SessionPlayer
                                        {
                                            Name = "Computer",
                                            HeroMonster = MonsterKind.SteamHeroEnemy,
                                            Race = Race.Human,
                                        }
                                },
                                { Player.ComputerAlly, new SessionPlayer
                                        {
                                            Name = "ComputerAlly",
                                            Race = Race.Human,
                                        }
                                },
                                { Player.HumanAlly, new SessionPlayer
                                        {
                                            Name = "HumanAlly",
                                            Race = Race.Nature,
                                        }
                                },
                                { Player.AgainstAll, new SessionPlayer
                                        {
                                            Name = "AgainstAll",
                                            Race = Race.Aliens,
                                        }
                                },
                                { Player.Neutral, new SessionPlayer
                                        {
                                            Name = "Neutral",
                                            Race = Race.Aliens,
                                        }
                                }
                        },
                    HumanInitialResources =
                        new GameResourcesLevel
                            {
                                { ResourceType.Wood, 250 },
                                { ResourceType.Crystal, 0 }
                            },
                    ComputerInitialResources =
                        new GameResourcesLevel
                            {
                                { ResourceType.Wood, 250 },
                                { ResourceType.Crystal, 0 },
                            },
                    ComputerSkirmishWoodCrustalsRatio = 250f / 98f,
                    BuildingsMinLevel =
                        new Dictionary<BuildingKind, lfloat>
                            {
                                { BuildingKind.BloomingWood, new lfloat(0, 0, 0) },
                                { BuildingKind.CrystalTemple, new lfloat(0, 0, 0) }
                            },
                    SpellMinLevel =
                        new Dictionary<SpellKind, lfloat>
                            {
                            },
                    MonsterMinLevel = new Dictionary<MonsterKind, lfloat>(),
                    AiBuildingsConstructionLevel =
                        new Dictionary<BuildingKind, lfloat>
                            {
                                { BuildingKind.Lumbermill, new lfloat(0, 0, 0)
                                        {
                                            new Curve(1, 1, 1, 0),
                                            new Curve(2, 5, 2, 0),
                                            new Curve(6, 7, 3, 0),
                                            new Curve(8, 9, 4, 0),
                                            new Curve(10, 12, 5, 0),
                                            new Curve(13, 14, 6, 0),
                                            new Curve(15, 17, 7, 0),
                                            new Curve(18, 19, 8, 0),
                                            new Curve(20, 21, 9, 0),
                                            new Curve(22, int.MaxValue, 10, 0),
                                        }
                                },
                                { BuildingKind.CrystalMine,  new lfloat(0, 0, 0)
                                        {
                                            new Curve(1, 2, 1, 0),
                                            new Curve(3, 5, 1, 0),
                                            new Curve(6, 11, 2, 0),
                                            new Curve(12, int.MaxValue, 3, 0),
                                        }
                                },
																{ BuildingKind.BloomingWood, new lfloat(0, 0, 0)
                                        {
                                            new Curve(1, 1, 1, 0),
                                            new Curve(2, 5, 2, 0),
                                            new Curve(6, 7, 3, 0),
                                            new Curve(8, 9, 4, 0),
                                            new Curve(10, 12, 5, 0),
                                            new Curve(13, 14, 6, 0),
                                            new Curve(15, 17, 7, 0),
                                            new Curve(18, 19, 8, 0),
                                            new Curve(20, 21, 9, 0),
                                            new Curve(22, int.MaxValue, 10, 0),
                                        }
                                },
                                { BuildingKind.CrystalTemple,  new lfloat(0, 0, 0)
                                        {
                                            new Curve(1, 2, 1, 0),
                                            new Curve(3, 5, 1, 0),
                                            new Curve(6, 11, 2, 0),
                                            new Curve(12, int.MaxValue, 3, 0),
                                        }
                                },
                                { BuildingKind.PredatorFlower,  new lfloat(0, 0, 0)
                                        {
                                            new Curve(1, 8, 1, 0),
                                            new Curve(9, 16, 2, 0),
                                            new Curve(17, 24, 3, 0),
                                        }
                                },
                                { BuildingKind.ElfCamp,  new lfloat(0, 0, 0)
                                        {
                                            new Curve(1, 8, 1, 0),
                                            new Curve(9, 16, 2, 0),
                                            new Curve(17, 24, 3, 0),
                                        }
                                },
                                { BuildingKind.Boiler,  new lfloat(0, 0, 0)
                                        {
                                            new Curve(1, 8, 1, 0),
                                            new Curve(9, 16, 2, 0),
                                            new Curve(17, 24, 3, 0),
                                        }
                                },
                                { BuildingKind.Bastion,  new lfloat(0, 0, 0)
                                        {
                                            new Curve(1, 8, 1, 0),
                                            new Curve(9, 16, 2, 0),
                                            new Curve(17, 24, 3, 0),
                                        }
                                },
                                { BuildingKind.Cage,  1 }
                            },
                    ComputerMainHP = new lfloat(2000, 2000, 0),
                    ComputerMainArmor = new lfloat(14, 3, 0),
                    MaxDefaultHumanMonsterLevel = 20,
                    Levels = new List<LevelConfig>
					{
                        new LevelConfig
						{
							// Nature levels follow the same 1 to 24 Index layout as the Human
							// list, with Scene and Name equal on every entry and only nature01
							// unlocked by default. Unlike several Human levels, none of them sets
							// DefaultDifficulty, InitialResources, IntroScene or
							// AdditionalComputerSpells, so those stay at whatever LevelConfig
							// holds by default. nature08 sets only the computer's Race in Players,
							// while nature20 and nature21 also give it the Druid hero. At campaign
							// level, Nature adds NeededRuby 50, NeededFriends 10 and NeededVip,
							// and lists HumanCampaign in Requirements.
							Scene = "nature01",
                            Name = "nature01",
                            Index = 1,
                            UnlockedByDefault = true,
						},
						new LevelConfig
						{
							Scene = "nature02",
                            Name = "nature02",
                            Index = 2,
						},
						new LevelConfig
						{
							Scene = "nature03",
                            Name = "nature03",
                            Index = 3,
						},
						new LevelConfig
						{
							Scene = "nature04",
                            Name = "nature04",
                            Index = 4,
						},
						new LevelConfig
						{
							Scene = "nature05",
                            Name = "nature05",
                            Index = 5,
						},
						new LevelConfig
						{
							Scene = "nature06",
                            Name = "nature06",
                            Index = 6,
						},
						new LevelConfig
						{
							Scene = "nature07",
                            Name = "nature07",
                            Index = 7,
						},
						new LevelConfig
						{
							Scene = "nature08",
                            Name = "nature08",
                            Index = 8,
							Players = new Dictionary<Player, InitialProgress> 
							{
								{ Player.Computer, new InitialProgress
									{
										Race = Race.Nature, 
									}
								}
							}

						},
						new LevelConfig
						{
							Scene = "nature09",
                            Name = "nature09",
                            Index = 9,
						},
						new LevelConfig
						{
							Scene = "nature10",
                            Name = "nature10",
                            Index = 10,
						},
						new LevelConfig
						{
							Scene = "nature11",
                            Name = "nature11",
                            Index = 11,
						},
						new LevelConfig
						{
							Scene = "nature12",
                            Name = "nature12",
                            Index = 12,
						},
						new LevelConfig
						{
							Scene = "nature13",
                            Name = "nature13",
                            Index = 13,
						},
						new LevelConfig
						{
							Scene = "nature14",
                            Name = "nature14",
                            Index = 14,
						},
						new LevelConfig
						{
							Scene = "nature15",
                            Name = "nature15",
                            Index = 15,
						},
						new LevelConfig
						{
							Scene = "nature16",
                            Name = "nature16",
                            Index = 16,
						},
						new LevelConfig
						{
							Scene = "nature17",
                            Name = "nature17",
                            Index = 17,
						},
						new LevelConfig
						{
							Scene = "nature18",
                            Name = "nature18",
                            Index = 18,
						},
						new LevelConfig
						{
							Scene = "nature19",
                            Name = "nature19",
                            Index = 19,
						},
						new LevelConfig
						{
							Scene = "nature20",
                            Name = "nature20",
                            Index = 20,
							Players =
								new Dictionary<Player, InitialProgress>
								{
                                    { Player.Computer, new InitialProgress {
										Race = Race.Nature,
										HeroMonster = MonsterKind.Druid,
									} },
								},
						},
						new LevelConfig
						{
							Scene = "nature21",
                            Name = "nature21",
                            Index = 21,
							Players =
								new Dictionary<Player, InitialProgress>
								{
                                    { Player.Computer, new InitialProgress {
										Race = Race.Nature,
										HeroMonster = MonsterKind.Druid,
									} },
								},
						},
						new LevelConfig
						{
							Scene = "nature22",
                            Name = "nature22",
                            Index = 22,
						},
						new LevelConfig
						{
							Name = "nature23",
							Scene = "nature23",
                            Index = 23,
						},
						new LevelConfig
						{
							Scene = "nature24",
                            Name = "nature24",
                            Index = 24,
						},
                    },
                    EndlessLevel =new List<LevelConfig>{
                        new LevelConfig{
                            // The Nature endless list has two entries, reusing the nature01 and
                            // nature13 scenes. Like the Human endless entry, they sit outside
                            // Levels, so they keep their default Campaign value, and they carry no
                            // Name or Index.
                            Scene = "nature01",
                            LevelKind = LevelKind.Endless,
                            DefaultDifficulty = DifficultyLevel.Insane,
                        },
                        new LevelConfig{
                            Scene = "nature13",
                            LevelKind = LevelKind.Endless,
                            DefaultDifficulty = DifficultyLevel.Insane,
                        },
					}
                }
            },
		{ Campaign.AliensCampaign, new CampaignConfig
			     {
			         Campaign = Campaign.AliensCampaign,
			         CampaignGroup = CampaignGroup.SteamDefense,
			         MusicTrack = MusicTrackKind.Aliens,
			    	 ComingSoon = true,
			         MnStars = 100,
			         NeededStars =
			             new lfloat(0, 0, 0)
			                 {
						 		new Curve(1, 24, 0, 0),
						 		new Curve(2, 24, 4, 0),
						 		new Curve(3, 24, 4, 0),
						 		new Curve(4, 24, 1, 1),
						 		new Curve(8, 24, 1, 1),
						 		new Curve(12, 24, 1, 1),
						 		new Curve(16, 24, 1, 1),
						 		new Curve(20, 24, 1, 1),
						 		new Curve(24, 24, 1, 0),
			                 },
					 Requirements = new List<Campaign> { Campaign.AliensCampaign },
			         InitialHumanPlayer =
			             new InitialProgress
			                 {
			                     Race = Race.Aliens,
			                     HeroMonster = MonsterKind.AlienHero,
			                     SessionProgress =
			                         new SessionProgress
			                             {
			                                 BuildingLevel =
			                                     new Map<BuildingKind, pint>
			                                         {
			                                             { BuildingKind.WoodPowerStation, 1 },
			                                         },
			                                 MonsterLevel =
			                                     new Dictionary<MonsterKind, pint>
			                                         {
			                                             { MonsterKind.AlienWithGun, 1 },
			                                         },
			                                 HeroSpellLevel =
			                                     new Dictionary<SpellKind, pint>
			                                         {
			                                             { SpellKind.Healing, 1 },
			                                             { SpellKind.AlienShot, 1 },
			                                         }
			                             }
			                 },
			         ResearchedSpells =
			             new List<SpellKind>
			                 {
			                     SpellKind.AlienShot,
			                     SpellKind.Healing
			                 },
			         ComputerRace = Race.Human,
			         DefaultPlayers =
			             new Dictionary<Player, SessionPlayer>
			                 {
			                     { Player.Computer, new SessionPlayer
			                             {
			                                 Name = "Computer",
			                                 HeroMonster = MonsterKind.SteamHero,
			                                 Race = Race.Human,
			                             }
			                     },
			                     { Player.ComputerAlly, new SessionPlayer
			                             {
			                                 Name = "ComputerAlly",
			                                 Race = Race.Human,
			                             }
			                     },
			                     { Player.HumanAlly, new SessionPlayer
			                             {
			                                 Name = "HumanAlly",
			                                 Race = Race.Nature,
			                             }
			                     },
			                     { Player.AgainstAll, new SessionPlayer
			                             {
			                                 Name = "AgainstAll",
			                                 Race = Race.Nature,
			                             }
			                     },
			                     { Player.Neutral, new SessionPlayer
			                             {
			                                 Name = "Neutral",
			                                 Race = Race.Nature,
			                             }
			                     }
							},
			         HumanInitialResources =
			             new GameResourcesLevel
			                 {
			                     { ResourceType.Wood, new lfloat(250, 0, 0) },
			                     { ResourceType.Crystal, 0 }
			                 },
			         ComputerInitialResources =
			             new GameResourcesLevel
			                 {
			                     { ResourceType.Wood, 250 },
			                     { ResourceType.Crystal, 0 },
			                 },
			         ComputerSkirmishWoodCrustalsRatio = 250f / 98f,
			         BuildingsMinLevel =
			             new Dictionary<BuildingKind, lfloat>
			                 {
			                     { BuildingKind.Lumbermill, new lfloat(0, 0, 0)
			                             {
			                                 new Curve(1, 1, 3, 0),
			                                 new Curve(2, 5, 4, 0),
			                                 new Curve(6, 7, 5, 0),
			                                 new Curve(8, 9, 6, 0),
			                                 new Curve(10, 12, 7, 0),
			                                 new Curve(13, 14, 8, 0),
			                                 new Curve(15, 17, 9, 0),
			                                 new Curve(18, 19, 10, 0),
			                                 new Curve(20, int.MaxValue, 10, 0),
			                             }
			                     },
			                     { BuildingKind.CrystalMine, new lfloat(0, 0, 0)
			                             {
			                                 new Curve(1, 2, 1, 0),
			                                 new Curve(3, 5, 1, 0),
			                                 new Curve(6, 11, 2, 0),
			                                 new Curve(12, int.MaxValue, 3, 0),
			                             }
			                     },
													{ BuildingKind.WoodPowerStation, new lfloat(0, 0, 0)
			                             {
			                                 new Curve(1, 1, 3, 0),
			                                 new Curve(2, 5, 4, 0),
			                                 new Curve(6, 7, 5, 0),
			                                 new Curve(8, 9, 6, 0),
			                                 new Curve(10, 12, 7, 0),
			                                 new Curve(13, 14, 8, 0),
			                                 new Curve(15, 17, 9, 0),
			                                 new Curve(18, 19, 10, 0),
			                                 new Curve(20, int.MaxValue, 10, 0),
			                             }
			                 			},
											 { BuildingKind.PrismaticEnergiser, new lfloat(0, 0, 0)
			                             {
			                                 new Curve(1, 2, 1, 0),
			                                 new Curve(3, 5, 1, 0),
			                                 new Curve(6, 11, 2, 0),
			                                 new Curve(12, int.MaxValue, 3, 0),
			                             }
			                         },
								},
			         SpellMinLevel =
			             new Dictionary<SpellKind, lfloat>
			                 {
			                 },
			         MonsterMinLevel = new Dictionary<MonsterKind, lfloat>(),
			         AiBuildingsConstructionLevel =
			             new Dictionary<BuildingKind, lfloat>
			                 {
			                      { BuildingKind.Lumbermill, new lfloat(0, 0, 0)
			                             {
			                                 new Curve(1, 1, 3, 0),
			                                 new Curve(2, 5, 4, 0),
			                                 new Curve(6, 7, 5, 0),
			                                 new Curve(8, 9, 6, 0),
			                                 new Curve(10, 12, 7, 0),
			                                 new Curve(13, 14, 8, 0),
			                                 new Curve(15, 17, 9, 0),
			                                 new Curve(18, 19, 10, 0),
			                                 new Curve(20, int.MaxValue, 10, 0),
			                             }
			                     },
			                     { BuildingKind.CrystalMine, new lfloat(0, 0, 0)
			                             {
			                                 new Curve(1, 2, 1, 0),
			                                 new Curve(3, 5, 1, 0),
			                                 new Curve(6, 11, 2, 0),
			                                 new Curve(12, int.MaxValue, 3, 0),
			                             }
			                     },
													{ BuildingKind.WoodPowerStation, new lfloat(0, 0, 0)
			                             {
			                                 new Curve(1, 1, 3, 0),
			                                 new Curve(2, 5, 4, 0),
			                                 new Curve(6, 7, 5, 0),
			                                 new Curve(8, 9, 6, 0),
			                                 new Curve(10, 12, 7, 0),
			                                 new Curve(13, 14, 8, 0),
			                                 new Curve(15, 17, 9, 0),
			                                 new Curve(18, 19, 10, 0),
			                                 new Curve(20, int.MaxValue, 10, 0),
			                             }
			                 			},
											 { BuildingKind.PrismaticEnergiser, new lfloat(0, 0, 0)
			                             {
			                                 new Curve(1, 2, 1, 0),
			                                 new Curve(3, 5, 1, 0),
			                                 new Curve(6, 11, 2, 0),
			                                 new Curve(12, int.MaxValue, 3, 0),
			                             }
			                         },
			                 },
			         ComputerMainHP = new lfloat(2000, 2000, 0),
			         ComputerMainArmor = new lfloat(14, 3, 0),
			         MaxDefaultHumanMonsterLevel = 20,
			         Levels = new List<LevelConfig>
			             {
							new LevelConfig
							{
								// Aliens levels set only Scene, Name and Index, and aliens01 is
								// the one level unlocked by default. The campaign is flagged
								// ComingSoon. Its BuildingsMinLevel and
								// AiBuildingsConstructionLevel tables hold the same Curve entries.
								// For Lumbermill and WoodPowerStation the third arguments start at
								// 3 rather than 1, and both the 18–19 range and the final range
								// end at 10.
								Scene = "aliens01",
								Name = "aliens01",
								Index = 1,
								UnlockedByDefault = true,
							},
							new LevelConfig
							{
							    Scene = "aliens02",
							    Name = "aliens02",
							    Index = 2,
							},
							new LevelConfig
							{
							    Scene = "aliens03",
							    Name = "aliens03",
							    Index = 3,
							},
							new LevelConfig
							{
							    Scene = "aliens04",
							    Name = "aliens04",
							    Index = 4,
							},
							new LevelConfig
							{
							    Scene = "aliens05",
							    Name = "aliens05",
							    Index = 5,
							},
							new LevelConfig
							{
							    Scene = "aliens06",
							    Name = "aliens06",
							    Index = 6,
							},
							new LevelConfig
							{
							    Scene = "aliens07",
							    Name = "aliens07",
							    Index = 7,
							},
							new LevelConfig
							{
							    Scene = "aliens08",
							    Name = "aliens08",
							    Index = 8,
							},
							new LevelConfig
							{
							    Scene = "aliens09",
							    Name = "aliens09",
							    Index = 9,
							},
							new LevelConfig
							{
							    Scene = "aliens10",
							    Name = "aliens10",
							    Index = 10,
							},
							new LevelConfig
							{
							    Scene = "aliens11",
							    Name = "aliens11",
							    Index = 11,
							},
							new LevelConfig
							{
							    Scene = "aliens12",
							    Name = "aliens12",
							    Index = 12,
							},
							new LevelConfig
							{
							    Scene = "aliens13",
							    Name = "aliens13",
							    Index = 13,
							},
							new LevelConfig
							{
							    Scene = "aliens14",
							    Name = "aliens14",
							    Index = 14,
							},
							new LevelConfig
							{
							    Scene = "aliens15",
							    Name = "aliens15",
							    Index = 15,
							},
							new LevelConfig
							{
							    Scene = "aliens16",
							    Name = "aliens16",
							    Index = 16,
							},
							new LevelConfig
							{
							    Scene = "aliens17",
							    Name = "aliens17",
							    Index = 17,
							},
							new LevelConfig
							{
							    Scene = "aliens18",
							    Name = "aliens18",
							    Index = 18,
							},
							new LevelConfig
							{
							    Scene = "aliens19",
							    Name = "aliens19",
							    Index = 19,
							},
							new LevelConfig
							{
							    Scene = "aliens20",
							    Name = "aliens20",
							    Index = 20,
							},
							new LevelConfig
							{
							    Scene = "aliens21",
							    Name = "aliens21",
							    Index = 21,
							},
							new LevelConfig
							{
							    Scene = "aliens22",
							    Name = "aliens22",
							    Index = 22,
							},
							new LevelConfig
							{
								Name = "aliens23",
								Scene = "aliens23",
								Index = 23,
							},
							new LevelConfig
							{
							    Scene = "aliens24",
							    Name = "aliens24",
							    Index = 24,
							},
			             },
			    }
			},
		{ Campaign.DemoCampaign, new CampaignConfig
				{
					Campaign = Campaign.DemoCampaign,
                    CampaignGroup = CampaignGroup.Demo,
                    MusicTrack = MusicTrackKind.Human,
                    NeededStars = new lfloat(0, 1, 0),
                    Requirements = new List<Campaign>{ Campaign.DemoCampaign },
					InitialHumanPlayer = 
						new InitialProgress
						{
							HeroMonster = MonsterKind.SteamHero,
							Race = Race.Human,
							SessionProgress =
								new SessionProgress
								{
									BuildingLevel =
										new Map<BuildingKind, pint>
										{
											{ BuildingKind.Lumbermill, 1 },
											{ BuildingKind.BloomingWood, 1 },
											{ BuildingKind.CrystalMine, 1 },
											{ BuildingKind.CrystalTemple, 1 },
										},
									MonsterLevel =
										new Dictionary<MonsterKind, pint>
										{
											{ MonsterKind.RevoGirl, 1 },
											{ MonsterKind.Hammer, 1 },
										},
									HeroSpellLevel =
										new Dictionary<SpellKind, pint>
										{
											{ SpellKind.Healing, 1 },
											{ SpellKind.SteamShot, 1 },
											{ SpellKind.JetPack, 1 },
											{ SpellKind.Lightning, 1 },
										}
								}
						},
					ResearchedSpells =
						new List<SpellKind>
						{
							SpellKind.Healing,
							SpellKind.SteamShot,
							SpellKind.Lightning,
						},
					ComputerRace = Race.Nature,
					BuildingsMinLevel =
                        new Dictionary<BuildingKind, lfloat>
                            {
                                { BuildingKind.Lumbermill, 10 },
                                { BuildingKind.CrystalMine, 3 },
                                { BuildingKind.BloomingWood, 10 },
                                { BuildingKind.CrystalTemple, 3 }
                            },
                    SpellMinLevel =
                        new Dictionary<SpellKind, lfloat>
                            {
                            },
                    MonsterMinLevel = new Dictionary<MonsterKind, lfloat>(),
					AiBuildingsConstructionLevel =
                        new Dictionary<BuildingKind, lfloat>
                            {
                                { BuildingKind.Lumbermill, 10 },
                                { BuildingKind.CrystalMine, 3 },
                                { BuildingKind.BloomingWood, 10 },
                                { BuildingKind.CrystalTemple, 3 }
                            },
                    ComputerMainHP = new lfloat(2000, 1000, 0),
                    ComputerMainArmor = new lfloat(14, 3, 0),
				
					DefaultPlayers =
						new Dictionary<Player, SessionPlayer>
						{
							{ Player.Computer, new SessionPlayer
								{
									Name = "Computer",
									HeroMonster = MonsterKind.Elf,
									Race = Race.Nature,
								}
							},
							{ Player.ComputerAlly, new SessionPlayer
								{
									Name = "ComputerAlly", 
									Race = Race.Nature,
								}
							},
							{ Player.HumanAlly, new SessionPlayer
								{
									Name = "HumanAlly",
									Race = Race.Human,
								}
							},
							{ Player.AgainstAll, new SessionPlayer
								{
									Name = "AgainstAll",
									Race = Race.Aliens,
								}
							},
							{ Player.Neutral, new SessionPlayer
								{
									Name = "Neutral",
									Race = Race.Aliens,
								}
							}
						},
					MaxDefaultHumanMonsterLevel = 20,
					HumanInitialResources =
						new GameResourcesLevel
						{
							{ ResourceType.Wood, new lfloat(200, 0, 0) },
							{ ResourceType.Crystal, (lfloat)0 }
						},		
					ComputerInitialResources =
							new GameResourcesLevel
							{
								{ ResourceType.Wood, (lfloat)200 },
								{ ResourceType.Crystal, (lfloat)0 },
							},
					ComputerSkirmishWoodCrustalsRatio =	250f / 98f,
					Levels = new List<LevelConfig>
						{
							new LevelConfig{
								// The Demo campaign has three levels, is grouped under
								// CampaignGroup.Demo, and its NeededStars is a single lfloat with
								// no Curve entries. demo01 is the one unlocked level and adds one
								// GlobalLightning to the computer; demo02 hides the upgrade
								// screen. Each level gives Player.Human GameResources(400, 0, 0,
								// 0), and demo03 gives the same to Player.Computer. demo03 also
								// sets Players entries for the computer and for HumanAlly. The
								// computer's entry lists eight monsters, seven hero spells and
								// four buildings, with BloomingWood at 10 and CrystalTemple at 3,
								// matching the Demo campaign's own building tables.
								Scene = "demo01",
								Name = "demo01",
								Index = 1,
							    AdditionalComputerSpells =
							        new Map<SpellKind, int>
							        {
							            { SpellKind.GlobalLightning,	1 },
							        },
								InitialResources = 
									new Dictionary<Player, GameResources>
									{
										{ Player.Human, new GameResources(400, 0, 0, 0) }
									},
								UnlockedByDefault = true,
							    },
							new LevelConfig{
								Scene = "demo02",
								Name = "demo02",
								Index = 2,
								InitialResources = 
									new Dictionary<Player, GameResources>
									{
										{ Player.Human, new GameResources(400, 0, 0, 0) }
									},
								DontShowUpgradeScreen = true,
									},
							new LevelConfig{
								Scene = "demo03",
								Name = "demo03",
								Index = 3,
								InitialResources = 
									new Dictionary<Player, GameResources>
									{
										{ Player.Human, new GameResources(400, 0, 0, 0) },
										{ Player.Computer, new GameResources(400, 0, 0, 0) }
									},
								Players = 
									new Dictionary<Player, InitialProgress>
									{
										{ Player.Computer, new InitialProgress
											{
												Race = Race.Nature,
												HeroMonster = MonsterKind.Elf,
												SessionProgress = 
													new SessionProgress
													{
														MonsterLevel =
															new Dictionary<MonsterKind, pint>
															{
																{ MonsterKind.ElfArcher, 1 },
																{ MonsterKind.Scorpion, 1 },
																{ MonsterKind.Mastadont, 1 },
																{ MonsterKind.Eagle, 1 },
																{ MonsterKind.Ent, 1 },
																{ MonsterKind.Druid, 1 },
																{ MonsterKind.Dragon, 1 },
																{ MonsterKind.GiantAnt, 1 },
															},
														HeroSpellLevel =
															new Dictionary<SpellKind, pint>
															{
																{ SpellKind.Lightning, 1 },
																{ SpellKind.ChainLightning, 1 },
																{ SpellKind.BallLightning, 1 },
																{ SpellKind.Tornado, 1 },
																{ SpellKind.Blizzard, 1 },
																{ SpellKind.Earthquake, 1 },
																{ SpellKind.VolcanoEruption, 1 },
															},
														BuildingLevel =
															new Dictionary<BuildingKind, pint>
															{
																{ BuildingKind.BloomingWood, 10 },
																{ BuildingKind.CrystalTemple, 3 },
																{ BuildingKind.PredatorFlower, 1 },
																{ BuildingKind.ElfCamp, 1 },
															},
													}
										}
										},
										{ Player.HumanAlly, new InitialProgress
											{
												Race = Race.Human,
												HeroMonster = MonsterKind.SteamHero,
												SessionProgress = 
													new SessionProgress
													{
														BuildingLevel =
															new Dictionary<BuildingKind, pint>
															{
																{ BuildingKind.Lumbermill, 1 },
																{ BuildingKind.CrystalMine, 1 },
																{ BuildingKind.BloomingWood, 1 },
																{ BuildingKind.CrystalTemple, 1 },
															},
													}									
											}
										}
									}
							},
						},
			    }
			},
        { Campaign.None, new CampaignConfig
            {
                Requirements = new List<Campaign> { Campaign.None },
                NeededStars = (lfloat)0,
                Levels = new List<LevelConfig>() 
            }
        }
    };

        // Writes onto each regular level the key of the campaign that holds it, so a LevelConfig
        // passed around on its own still carries its campaign. Only the Levels lists are walked;
        // EndlessLevel entries are left untouched. The None entry's empty Levels list makes its
        // pass do nothing, and every config here sets Levels, so no pass meets a null list.
        // Setting LevelConfig properties while enumerating Campaigns is allowed, because the
        // dictionary itself is not modified.
        foreach (var campaignConfigKeyValuePair in Campaigns)
        {
            // Visits one campaign's list in its stored order. A LevelConfig object placed in two
            // lists would keep the key of whichever campaign is visited last, but each entry in
            // this table is a separate new object.
            foreach (var level in campaignConfigKeyValuePair.Value.Levels)
            {
                // Overwrites whatever Campaign value the level held before; for example, every
                // entry in the Human list, level01 through level24, ends up with
                // Campaign.HumanCampaign.
                level.Campaign = campaignConfigKeyValuePair.Key;
            }
        }
    }

    /// <summary>
    /// Returns the campaigns whose configs report themselves unlocked by default. The decision
    /// lives entirely in CampaignConfig.IsUnlockedByDefault, not in this class, and the None entry
    /// is tested like any other config.
    /// </summary>
    public static IEnumerable<CampaignConfig> GetUnlockedBydefaultCampaigns()
    {
        // Where is deferred, so nothing is tested until the caller enumerates. Each enumeration
        // re-reads Campaigns.Values and so reflects the dictionary as it is at that moment. Adding
        // to or removing from Campaigns while a caller is still enumerating throws
        // InvalidOperationException. The result order follows the dictionary's enumeration order,
        // which Dictionary does not promise.
        return Campaigns.Values.Where(campaignConfig => campaignConfig.IsUnlockedByDefault());
    }
}
