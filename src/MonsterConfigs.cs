/*
 * Describes a monster type through MonsterConfig and builds per-level snapshots of it as
 * MonsterLevelConfig objects. MakeLevel combines the type's UnitConfig with MaxLevel and the
 * GoldSetup.MonsterDrop entry, passes new GameResources built from the buy and research costs, and
 * attaches the level's upgrade price from GoldSetup.MonsterUpgradeCost. AbstractSteamHero fills
 * the base fields in its constructor. Both classes can produce short localized popup text.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The properties have private setters, so costs and timings stay as MakeLevel passed them;
/// ShowBullets is a public field and can still change later.
/// </summary>
public class MonsterLevelConfig {
	public bool ShowBullets;

	public MonsterLevelConfig(UnitLevelConfig unitConfig, GameResources buyCost, GameResources researchCost, bool showBullets, float buildTime, float buildCooldown, int upgradeCost) {
		UnitLevelConfig = unitConfig;
		BuyCost = buyCost;
		ResearchCost = researchCost;
		BuildTime = buildTime;
		BuildCooldown = buildCooldown;
		ShowBullets = showBullets;
		UpgradeCost = upgradeCost;
	}

	public UnitLevelConfig UnitLevelConfig { get; private set; }
	public GameResources BuyCost { get; private set; }
	public GameResources ResearchCost { get; private set; }
	public float BuildTime { get; private set; }
	public float BuildCooldown { get; private set; }
	/// <summary>
	/// Declared as pint while the constructor takes an int, which relies on an implicit int-to-pint
	/// conversion.
	/// </summary>
	public pint UpgradeCost { get; private set; }

	public string ToPopup() {
		System.Text.StringBuilder text = new System.Text.StringBuilder(256);
		// Fills {0} of the localized "Cost" template with UpgradeCost; 256 is only the builder's
		// starting capacity.
		text.Append(string.Format(Localization.Localize("Cost"), UpgradeCost));

		return text.ToString();
	}
}

public class AbstractSteamHero : MonsterConfig {
    public AbstractSteamHero()
    {
        // Raises the cap from the base default of 20; MakeLevel passes it to UnitConfig.MakeLevel.
        MaxLevel = 85;
        BuildTime = 0;
        BuildCooldown = 5;
        ShowBullets = true;
        // Must be set here, because MonsterConfig.ToPopup reads Reqs.Count and the base class
        // leaves Reqs null.
        Reqs = new Requirements();

        UnitConfig = new UnitConfig
        {
            RotationSpeed = 10,
            Speed = 4,
            VisionRange = 14,
            MinZ = 1.5f,
            MaxZ = 1.5f,

            Race = Race.Human,
            Mass = 300,
            MaxHP = 1000,
            AutoHealSpeed = 30.000004f,
            AutoHealDelay = 2,


            HealthBarOffset = new Vector3(0,2.3f,0),
            HealthBarSizeScale = 1.25f,

            Category = UnitCategory.Ground | UnitCategory.Biological | UnitCategory.Mechanical | UnitCategory.Armored | UnitCategory.Hero,
            DamageEffects = DamageEffect.Blood | DamageEffect.StealUnitEffect,

            Armor = 20,
            PunchResistance = 99999,

            HalfWidth = 0.25f,
            AggroRangeFront = 15f,
            AggroRangeBack = 15f,
            MaxEnergy = 14,
            InitialEnergy = 999f,
            EnergyRegenSpeed = 0,
        };
    }
}

public class MonsterConfig {
	public MonsterKind MonsterKind;
	public bool ShowBullets;
	public Requirements Reqs;

    public int MaxLevel = 20;

    public GameResources BuyCost = new GameResources();
    public GameResources ResearchCost = new GameResources();

    public UnitConfig UnitConfig;

    public float BuildTime;
    public float BuildCooldown;
    public List<SpellConfig> SpellConfig = new List<SpellConfig>();
    public SpellConfig DeathSpell;


    /// <summary>
    /// Recomputed on every read from the shared static table, so changes to
    /// GoldSetup.MonsterUpgradeCost show up at once.
    /// </summary>
    public int UnlockCost {
		get {
			return GoldSetup.MonsterUnlockCost(MonsterKind);
		}
	}

	public MonsterLevelConfig MakeLevel(int level) {
        float buildTime = BuildTime;
		// MonsterDrop is read with the indexer, so a kind without an entry throws
		// KeyNotFoundException here. UnitConfig must also be set, because it is dereferenced
		// directly.
		return new MonsterLevelConfig(
			UnitConfig.MakeLevel(level, MaxLevel, GoldSetup.MonsterDrop[MonsterKind]),
			new GameResources(BuyCost),
			new GameResources(ResearchCost),
			ShowBullets,
            buildTime,
			BuildCooldown,
			GetUpgradeCost(level)
		);
	}

    private int GetUpgradeCost(int level) {
        lfloat v;
        if (GoldSetup.MonsterUpgradeCost.TryGetValue(MonsterKind, out v)) {
            // Negative curve results are raised to 0; a result of -250, for example, returns 0.
            return Mathf.Max(0, v.GetIntValue(level));
        } else {
            // An unlisted kind costs 0 to upgrade here, while MonsterUnlockCost returns
            // int.MaxValue for the same miss.
            return 0;
        }
    }

    public MonsterConfig Clone() {
        return Cloner.Clone(this);
    }

    public string ToPopup(SessionPlayer player) {
		System.Text.StringBuilder text = new System.Text.StringBuilder(256);

        // The requirements line is added only when at least one requirement exists. Every line,
        // including the last, ends in a newline.
        if (Reqs.Count > 0) {
            text.Append(string.Format(Localization.Localize("Requirements"),Reqs.ToString(player))).Append("\n");
        }

        text.Append(string.Format(Localization.Localize("BuyCost"), BuyCost)).Append("\n");
		text.Append(string.Format(Localization.Localize("BuildCooldown"), BuildCooldown)).Append("\n");

		return text.ToString();
	}
}
