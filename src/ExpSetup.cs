/*
 * Holds the static tables that drive hero progression: a level cap, skill weights for level-ups,
 * the experience curve, per-campaign mission experience limits, and kill rewards for monsters and
 * buildings. When the type initializes, each campaign's skill list becomes a lookup keyed by skill
 * kind. GetSkillsForCampaign picks which lookup a campaign uses, and both GetSkillConfig and
 * ShowInUI go through it, so changing the campaign mapping affects both. Every field is static and
 * none is readonly, so a change made at run time is seen by every caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class ExpSetup
{
	public static int MaxHeroLevel = 80;
    /// <summary>
    /// The int literal converts implicitly to pint.
    /// </summary>
    public static pint InitialSkillLevel = 0;
    /// <summary>
    /// MaxHp is the only skill kind with an entry here, and it holds a single Curve.
    /// </summary>
    public static Dictionary<SkillKind, nfloat> MandatorySkillsForLevelup = new Dictionary<SkillKind, nfloat>()
    {
        { SkillKind.MaxHp, new nfloat() { new Curve(1, 5, 1f) } }
    };

    /// <summary>
    /// The float literals convert implicitly to lfloat. ShowInUI shows a skill only when it has a
    /// row here. Vision is in every campaign's skill list but has no row here, so it is never
    /// shown, and deleting a row hides that skill as well.
    /// </summary>
    public static Dictionary<SkillKind, lfloat> SkillsWeightForLevelup = new Dictionary<SkillKind, lfloat>()
    {
        { SkillKind.MaxHp, 3f },
        { SkillKind.AutoHealSpeed, 1f },
        { SkillKind.EnergyRegenSpeed, 1f },
        { SkillKind.ReloadSpeed, 1f },
        { SkillKind.MaxEnergy, 2f },
        { SkillKind.MaxBullets, 2f },
        { SkillKind.Armor, 1f },
        { SkillKind.Speed, 1f },
        { SkillKind.Wisdom, 1f },
        { SkillKind.Luck, 1f },
    };

    public static lfloat ExpForLevel = new lfloat(0, 0, 350);
    /// <summary>
    /// Each campaign holds four curves, one per difficulty, and all four campaigns currently carry
    /// identical numbers, so tuning one campaign means editing its own block. Campaign.None has no
    /// entry here, although the skill lookup maps None to the human skills.
    /// </summary>
    public static Dictionary<Campaign, lfloat> ExpDropLimitPerMission = new Dictionary<Campaign, lfloat>()
    {
        { Campaign.HumanCampaign, new lfloat() 
            {
                new Curve(DifficultyLevel.Easy, 1, 24, 2000f, 1000f), 
                new Curve(DifficultyLevel.Normal, 1, 24, 2000f, 1250f), 
                new Curve(DifficultyLevel.Hard, 1, 24, 2000f, 1500f), 
                new Curve(DifficultyLevel.Insane, 1, 24, 2000f, 1750f), 
            }
        },
        { Campaign.NatureCampaign, new lfloat() 
            {
                new Curve(DifficultyLevel.Easy, 1, 24, 2000f, 1000f), 
                new Curve(DifficultyLevel.Normal, 1, 24, 2000f, 1250f), 
                new Curve(DifficultyLevel.Hard, 1, 24, 2000f, 1500f), 
                new Curve(DifficultyLevel.Insane, 1, 24, 2000f, 1750f), 
            }
        },
        { Campaign.AliensCampaign, new lfloat() 
            {
                new Curve(DifficultyLevel.Easy, 1, 24, 2000f, 1000f), 
                new Curve(DifficultyLevel.Normal, 1, 24, 2000f, 1250f), 
                new Curve(DifficultyLevel.Hard, 1, 24, 2000f, 1500f), 
                new Curve(DifficultyLevel.Insane, 1, 24, 2000f, 1750f), 
            }
        },
        { Campaign.DemoCampaign, new lfloat() 
            {
                new Curve(DifficultyLevel.Easy, 1, 24, 2000f, 1000f), 
                new Curve(DifficultyLevel.Normal, 1, 24, 2000f, 1250f), 
                new Curve(DifficultyLevel.Hard, 1, 24, 2000f, 1500f), 
                new Curve(DifficultyLevel.Insane, 1, 24, 2000f, 1750f), 
            }
        },
    };

    /// <summary>
    /// Several kinds, such as Disenergizer, EnergyWall and SawMachineCrystal, are present with 0f.
    /// A lookup of them finds an entry and yields zero, which is not the same as a missing key. The
    /// collection initializer calls Add for each row, so a repeated kind throws ArgumentException
    /// during type initialization and makes the whole class unusable.
    /// </summary>
    public static Dictionary<MonsterKind, lfloat> RewardForKillMonster = new Dictionary<MonsterKind, lfloat>()
    {
        { MonsterKind.SteamHero, 250f },
        { MonsterKind.RevoGirl, 50f },
        { MonsterKind.Hammer, 50f },
        { MonsterKind.SawMachine, 150f },
        { MonsterKind.SteamoCopter, 150f },
        { MonsterKind.Cannon, 300f },
        { MonsterKind.SteamTank, 500f },
        { MonsterKind.Airship, 1500f },

        { MonsterKind.Elf, 250f },
        { MonsterKind.ElfArcher, 50f },
        { MonsterKind.Scorpion, 50f },
        { MonsterKind.Mastadont, 150f },
        { MonsterKind.Eagle, 150f },
        { MonsterKind.Druid, 300f },
        { MonsterKind.Ent, 500f },
        { MonsterKind.Dragon, 1500f },

        { MonsterKind.AlienHero, 250f },
        { MonsterKind.WalkingMine, 50f },
        { MonsterKind.AlienWithGun, 50f },
        { MonsterKind.Interceptor, 150f },
        { MonsterKind.DeathBall, 150f },
        { MonsterKind.Disenergizer, 0f },
        { MonsterKind.MindController, 500f },
        { MonsterKind.Ufo, 1500f },
        
        { MonsterKind.WallPlant, 100f },
        { MonsterKind.MastadontBoss, 5000f },
        { MonsterKind.MastadontSmall, 50f },
        { MonsterKind.ScorpionBoss, 1000f },
        { MonsterKind.ScorpionSmall, 25f },
        { MonsterKind.GiantAnt, 50f },
        { MonsterKind.GiantAntSmall, 25f },
        { MonsterKind.ElfArcherBoss, 300f },
        { MonsterKind.EagleSmall, 100f },
        { MonsterKind.EagleBoss, 500f },
        { MonsterKind.EntSmall, 200f },
        { MonsterKind.EntBoss, 5000f },
        { MonsterKind.CannonSmall, 250f },
        { MonsterKind.CannonBoss, 2000f },
        { MonsterKind.EnergyWall, 0f },
        { MonsterKind.SawMachineSmall, 50f },
        { MonsterKind.SawMachineBoss, 2000f },
        { MonsterKind.SawMachineCrystal, 0f },
        { MonsterKind.SteamTankSmall, 250f },
        { MonsterKind.SteamTankBoss, 2000f },
        { MonsterKind.RevoGirlSmall, 10f },
        { MonsterKind.SteamoCopterBoss, 1000f },
        { MonsterKind.HammerBoss, 200f },
        { MonsterKind.SteamHeroEnemy, 500f },
        { MonsterKind.Atara, 500f },
    };

    /// <summary>
    /// The three main buildings give 0 and every other listed building gives 500. The int literals
    /// convert implicitly to lfloat, and a repeated kind fails type initialization just as in the
    /// monster table.
    /// </summary>
    public static Dictionary<BuildingKind, lfloat> RewardForKillBuilding = new Dictionary<BuildingKind, lfloat>()
    {
        { BuildingKind.HumanMain, 0 },
        { BuildingKind.Lumbermill, 500 },
        { BuildingKind.CrystalMine, 500 },
        { BuildingKind.Boiler, 500 },
        { BuildingKind.Bastion, 500 },

        { BuildingKind.NatureMain, 0 },
        { BuildingKind.BloomingWood, 500 },
        { BuildingKind.CrystalTemple, 500 },
        { BuildingKind.PredatorFlower, 500 },
        { BuildingKind.ElfCamp, 500 },

        { BuildingKind.InvadersMain, 0 },
        { BuildingKind.WoodPowerStation, 500 },
        { BuildingKind.PrismaticEnergiser, 500 },
        { BuildingKind.PrismaticTower, 500 },
        { BuildingKind.WarpGate, 500 },
        { BuildingKind.Cage, 500 },
    };

    /// <summary>
    /// HumanSkills is built from this list and serves the human, demo and unset campaigns. Unlike
    /// the other two lists, it carries MaxBullets instead of MaxEnergy and EnergyRegenSpeed. A
    /// SkillKind may appear only once, because ToDictionary below throws on a repeated key.
    /// </summary>
    private static List<SkillConfig> HumanSkillConfigs = new List<SkillConfig>()
    {
        new SkillConfig
        {
            MaxLevel = 10, 
            Descr = "Max HP for main hero",
            Value = new lfloat(500f, 200f) { new Curve(0, 10, 200f, 0f) },
            ValueByHeroLevel = new lfloat(0f, 0f, 0f)
        },
        new SkillConfig
        {
            SkillKind = SkillKind.AutoHealSpeed, 
            MaxLevel = 10, 
            Descr = "Increases autoheal speed for hero",
            Value = new lfloat(30f, 12f) { new Curve(0, 10, 12f, 0f) },
            ValueByHeroLevel = 0f
        },
        new SkillConfig
        {
            SkillKind = SkillKind.MaxBullets, 
            MaxLevel = 10, 
            Descr = "Increases max energy for shooting",
            Value = new lfloat(7f, 3f) { new Curve(0, 10, 3f, 0f) },
            ValueByHeroLevel = 0f
        },
        new SkillConfig
        {
            SkillKind = SkillKind.ReloadSpeed, 
            MaxLevel = 10, 
            Descr = "Increases bullet reload speed",
            Value = new lfloat(3f, -0.1f) { new Curve(0, 10, -0.1f, 0f) },
            ValueByHeroLevel = 0f
        },
        new SkillConfig
        {
            SkillKind = SkillKind.Armor, 
            MaxLevel = 10, 
            Descr = "Increases armor for main hero",
            Value = new lfloat(25f, 10f) { new Curve(0, 10, 10f, 0f) },
            ValueByHeroLevel = 0f
        },
        new SkillConfig
        {
            SkillKind = SkillKind.Speed, 
            MaxLevel = 10, 
            Descr = "Increases hero movement speed",
            Value = new lfloat(4f, 0.4f) { new Curve(0, 10, 0.4f, 0f) },
            ValueByHeroLevel = 0f
        },
        new SkillConfig
        {
            SkillKind = SkillKind.Vision, 
            MaxLevel = 10, 
            Descr = "Increases hero experiance generation rate",
            Value = new lfloat(14f, 2f) { new Curve(0, 10, 2f, 0f) },
            ValueByHeroLevel = 0f
        },
        new SkillConfig
        {
            SkillKind = SkillKind.Luck, 
            MaxLevel = 10, 
            Descr = "Increases drop rate",
            Value = new lfloat(1f, 0.1f) { new Curve(0, 10, 0.1f, 0f) },
            ValueByHeroLevel = 0f
        },
        new SkillConfig
        {
            SkillKind = SkillKind.Wisdom, 
            MaxLevel = 10, 
            Descr = "Increases Exp gain",
            Value = new lfloat(1f, 0.05f) { new Curve(0, 10, 0.05f, 0f) },
            ValueByHeroLevel = 0f
        }

    };
    /// <summary>
    /// DryanSkills is built from this list for the nature campaign. It has the same skill kinds as
    /// the alien list, but its MaxEnergy values are larger (50 and 20 against 7 and 3).
    /// </summary>
    private static List<SkillConfig> DryanSkillConfigs = new List<SkillConfig>()
    {
        new SkillConfig
        {
            MaxLevel = 10, 
            Descr = "Max HP for main hero",
            Value = new lfloat(500f, 200f) { new Curve(0, 10, 200f, 0f) },
            ValueByHeroLevel = new lfloat(0f, 0f, 0f)
        },
        new SkillConfig
        {
            SkillKind = SkillKind.AutoHealSpeed, 
            MaxLevel = 10, 
            Descr = "Increases autoheal speed for hero",
            Value = new lfloat(30f, 12f) { new Curve(0, 10, 12f, 0f) },
            ValueByHeroLevel = 0f
        },
        new SkillConfig
        {
            SkillKind = SkillKind.MaxEnergy, 
            MaxLevel = 10, 
            Descr = "Increases max energy for shooting",
            Value = new lfloat(50f, 20f) { new Curve(0, 10, 20f, 0f) },
            ValueByHeroLevel = 0f
        },
        new SkillConfig
        {
            SkillKind = SkillKind.EnergyRegenSpeed, 
            MaxLevel = 10, 
            Descr = "Increases energy regeneration speed",
            Value = new lfloat(10f, 4f) { new Curve(0, 10, 4f, 0f) },
            ValueByHeroLevel = 0f
        },
        new SkillConfig
        {
            SkillKind = SkillKind.Armor, 
            MaxLevel = 10, 
            Descr = "Increases armor for main hero",
            Value = new lfloat(25f, 10f) { new Curve(0, 10, 10f, 0f) },
            ValueByHeroLevel = 0f
        },
        new SkillConfig
        {
            SkillKind = SkillKind.Speed, 
            MaxLevel = 10, 
            Descr = "Increases hero movement speed",
            Value = new lfloat(4f, 0.4f) { new Curve(0, 10, 0.4f, 0f) },
            ValueByHeroLevel = 0f
        },
        new SkillConfig
        {
            SkillKind = SkillKind.Vision, 
            MaxLevel = 10, 
            Descr = "Increases hero experiance generation rate",
            Value = new lfloat(14f, 2f) { new Curve(0, 10, 2f, 0f) },
            ValueByHeroLevel = 0f
        },
        new SkillConfig
        {
            SkillKind = SkillKind.Luck, 
            MaxLevel = 10, 
            Descr = "Increases drop rate",
            Value = new lfloat(1f, 0.1f) { new Curve(0, 10, 0.1f, 0f) },
            ValueByHeroLevel = 0f
        },
        new SkillConfig
        {
            SkillKind = SkillKind.Wisdom, 
            MaxLevel = 10, 
            Descr = "Increases Exp gain",
            Value = new lfloat(1f, 0.05f) { new Curve(0, 10, 0.05f, 0f) },
            ValueByHeroLevel = 0f
        }
    };
    /// <summary>
    /// AlienSkills is built from this list for the aliens campaign, with the same skill kinds as
    /// the nature list.
    /// </summary>
    private static List<SkillConfig> AlienSkillConfigs = new List<SkillConfig>()
    {
        new SkillConfig
        {
            MaxLevel = 10, 
            Descr = "Max HP for main hero",
            Value = new lfloat(500f, 200f) { new Curve(0, 10, 200f, 0f) },
            ValueByHeroLevel = new lfloat(0f, 0f, 0f)
        },
        new SkillConfig
        {
            SkillKind = SkillKind.AutoHealSpeed, 
            MaxLevel = 10, 
            Descr = "Increases autoheal speed for hero",
            Value = new lfloat(30f, 12f) { new Curve(0, 10, 12f, 0f) },
            ValueByHeroLevel = 0f
        },
        new SkillConfig
        {
            SkillKind = SkillKind.MaxEnergy, 
            MaxLevel = 10, 
            Descr = "Increases max energy for shooting",
            Value = new lfloat(7f, 3f) { new Curve(0, 10, 3f, 0f) },
            ValueByHeroLevel = 0f
        },
        new SkillConfig
        {
            SkillKind = SkillKind.EnergyRegenSpeed, 
            MaxLevel = 10, 
            Descr = "Increases energy regeneration speed",
            Value = new lfloat(10f, 4f) { new Curve(0, 10, 0.2f, 0f) },
            ValueByHeroLevel = 0f
        },
        new SkillConfig
        {
            SkillKind = SkillKind.Armor, 
            MaxLevel = 10, 
            Descr = "Increases armor for main hero",
            Value = new lfloat(25f, 10f) { new Curve(0, 10, 10f, 0f) },
            ValueByHeroLevel = 0f
        },
        new SkillConfig
        {
            SkillKind = SkillKind.Speed, 
            MaxLevel = 10, 
            Descr = "Increases hero movement speed",
            Value = new lfloat(4f, 0.4f) { new Curve(0, 10, 0.4f, 0f) },
            ValueByHeroLevel = 0f
        },
        new SkillConfig
        {
            SkillKind = SkillKind.Vision, 
            MaxLevel = 10, 
            Descr = "Increases hero experiance generation rate",
            Value = new lfloat(14f, 2f) { new Curve(0, 10, 2f, 0f) },
            ValueByHeroLevel = 0f
        },
        new SkillConfig
        {
            SkillKind = SkillKind.Luck, 
            MaxLevel = 10, 
            Descr = "Increases drop rate",
            Value = new lfloat(1f, 0.1f) { new Curve(0, 10, 0.1f, 0f) },
            ValueByHeroLevel = 0f
        },
        new SkillConfig
        {
            SkillKind = SkillKind.Wisdom, 
            MaxLevel = 10, 
            Descr = "Increases Exp gain",
            Value = new lfloat(1f, 0.05f) { new Curve(0, 10, 0.05f, 0f) },
            ValueByHeroLevel = 0f
        }
    };

    /// <summary>
    /// Static field initializers run in textual order, so these lookups must stay below the three
    /// lists. If they were moved above, the lists would still be null, ToDictionary would throw,
    /// and the type would fail to initialize. ToDictionary also throws ArgumentException when a
    /// list repeats a SkillKind. The lookups hold the same SkillConfig instances as the lists, so
    /// editing a config through either one changes both.
    /// </summary>
    private static Dictionary<SkillKind, SkillConfig> DryanSkills = DryanSkillConfigs.ToDictionary(x => x.SkillKind, x => x);
    private static Dictionary<SkillKind, SkillConfig> HumanSkills = HumanSkillConfigs.ToDictionary(x => x.SkillKind, x => x);
    private static Dictionary<SkillKind, SkillConfig> AlienSkills = AlienSkillConfigs.ToDictionary(x => x.SkillKind, x => x);

    /// <summary>
    /// The campaign's lookup is resolved first, so an unmapped campaign throws
    /// ArgumentOutOfRangeException before any skill check. A skill missing from that lookup yields
    /// null rather than an exception. For example, MaxBullets with NatureCampaign returns null,
    /// while MaxBullets with HumanCampaign returns the human MaxBullets config.
    /// </summary>
    public static SkillConfig GetSkillConfig(Campaign campaign, SkillKind skill)
    {
        var skillConfigs = GetSkillsForCampaign(campaign);
        SkillConfig skillConfig;
        if (skillConfigs.TryGetValue(skill, out skillConfig))
            return skillConfig;
        return null;
    }

    /// <summary>
    /// DemoCampaign and None share the human lookup, and any value not listed throws. The shared
    /// static instance is returned, so a caller that adds or removes entries changes it for
    /// everyone.
    /// </summary>
    public static Dictionary<SkillKind, SkillConfig> GetSkillsForCampaign(Campaign campaign)
    {
        switch (campaign)
        {
            case Campaign.DemoCampaign:
            case Campaign.None:
            case Campaign.HumanCampaign:
                return HumanSkills;
            case Campaign.NatureCampaign:
                return DryanSkills;
            case Campaign.AliensCampaign:
                return AlienSkills;
            default:
                throw new ArgumentOutOfRangeException("campaign");
        }
    }

    /// <summary>
    /// True only when the player's current campaign lists the skill and the skill also has a
    /// level-up weight. For a human-campaign player, MaxEnergy has a weight but no human config, so
    /// the result is false. Vision has a config but no weight, so it is also false, while Armor has
    /// both and gives true. An unmapped CurrentCampaign throws from GetSkillsForCampaign.
    /// </summary>
    public static bool ShowInUI(SessionPlayer sessionPlayer, SkillKind skillKind)
    {
        var dict = GetSkillsForCampaign(sessionPlayer.CurrentCampaign);
        if (!dict.ContainsKey(skillKind))
            return false;
        return SkillsWeightForLevelup.ContainsKey(skillKind);
    }
}
