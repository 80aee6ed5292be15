/*
 * Holds the editable settings of one spell and turns them into a fixed SpellLevelConfig for a
 * given spell level and optional hero level. MakeLevel scales damage, duration and effect values
 * through lfloat.ApplyKoef with the per-level coefficients and MaxLevel. It reads the other values
 * with lfloat.GetValue, and adds hero-level terms to damage and cooldown only when a hero level is
 * given. Gold costs come from GoldSetup keyed by SpellKind, and ToPopup builds the tooltip text
 * from requirements and cast cost.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

using UnityEngine;

public class SpellConfig
{
    public float AttackDamageKoef = 0.05f;
    public GameResources CastCost = new GameResources();
    public DamageBonus DamageBonus = new DamageBonus();
    public DamageBonus DamageKoef = new DamageBonus();
    public float DurationKoef = 0.05f;
    public float EffectDurationKoef = 0.05f;
    public float EffectPowerKoef = 0.05f;
    /// <summary>
    /// Invul units are excluded by default; MakeLevel hands the level config a new list built from
    /// this one, so later edits there do not change this list.
    /// </summary>
    public List<UnitCategory> ExcludeCategory = new List<UnitCategory> { UnitCategory.Invul };
    public lfloat GlobalCooldown = 0.10f;
    public List<UnitCategory> IncludeCategory = new List<UnitCategory>();
    public UnitCategory PrioritizedCategory = UnitCategory.Flying;
    public int MaxLevel = 20;
    public float MinDamage = 10;
    public float MinSplashDamage = 1;
    public GameResources ResearchCost = new GameResources();
    public float SplashAttackDamageKoef = 0.05f;
    public DamageBonus SplashDamageBonus = new DamageBonus();
    public DamageBonus SplashDamageKoef = new DamageBonus();
    public bool UsePrediction = true;

    public int AmmoCount;
    public lfloat AttackDamage;
    public lfloat AttackDamageByHeroLevel;
    public lfloat AttackRange;
    public lfloat AttackRange2;
    public bool Automatic;
    public bool CanCancelCast;
    public bool CanWalkAndCast;
    public lfloat CastTime;
    public SpellCooldownGroup ColldownGroup;
    public lfloat CooldownDelay;
    public lfloat CooldownDelayByHeroLevel;
    public DamageEffect DamageEffects;
    public bool DefaultAttack;
    public bool DisableAggro;
    public lfloat Duration;
    public lfloat EffectDuration;
    public lfloat Special1;
    public lfloat EffectPower;
    public bool FriendlyFire;
    public SpellTarget Kind;
    public float MaxFireAngle;
    public float MinAttackRange;
    public Vector3 PunchOffset;
    public float PunchSpeed;
    public RangeKind RangeKind;
    public TouchPhase RequiredTouchPhase;
    public Requirements Reqs;
    public float ResearchTime;
    public KeyCode ShortKey;
    public bool ShowInUI;
    public SpellKind SpellKind;
    public SpellRange SpellRange;
    public lfloat SplashAttackDamage;
    public lfloat SplashAttackRadius;
    public lfloat SplashMaxMonsterCount;
    public bool DisablePrediction;
    public Race Race;

    /// <summary>
    /// Read through GoldSetup on every access rather than stored on the config.
    /// </summary>
    public int UnlockCost
    {
        get { return GoldSetup.SpellUnlockCost(SpellKind); }
    }

    public SpellLevelConfig MakeLevel(int level, int? heroLevel = null)
    {
        // A null heroLevel adds 0, so units without a hero level get only the level-scaled damage.
        var attackDamage = lfloat.ApplyKoef(AttackDamage, AttackDamageKoef, level, MaxLevel) + (heroLevel != null ? lfloat.GetValue(AttackDamageByHeroLevel, heroLevel.Value) : 0);
        var effectPower = lfloat.ApplyKoef(EffectPower, EffectPowerKoef, level, MaxLevel);

        // The minimum direct damage is 0 whenever the splash damage at this level exceeds 0.0001,
        // and MinDamage otherwise; e.g. MinDamage 10 with splash 0 gives a floor of 10, while
        // splash 5 removes it. An unset SplashMaxMonsterCount stays null. Costs, koef maps and
        // category lists are passed as new instances, but DamageBonus and SplashDamageBonus are
        // passed as the same objects.
        return new SpellLevelConfig(
            level, 
            attackDamage, 
            lfloat.GetValue(SplashAttackDamage, level) > 0.0001f ? 0 : MinDamage, 
            MinSplashDamage,
            lfloat.GetValue(CooldownDelay, level) + (heroLevel != null ? lfloat.GetValue(CooldownDelayByHeroLevel, heroLevel.Value) : 0), 
            lfloat.GetValue(AttackRange, level), 
            MinAttackRange, 
            lfloat.GetValue(AttackRange2, level),
            lfloat.GetValue(CastTime, level),
            lfloat.GetValue(SplashAttackRadius, level), 
            lfloat.ApplyKoef(SplashAttackDamage, SplashAttackDamageKoef, level, MaxLevel), 
            SplashMaxMonsterCount == null ? (float?)null : lfloat.GetValue(SplashMaxMonsterCount, level), 
            effectPower, 
            lfloat.ApplyKoef(Duration, DurationKoef, level, MaxLevel),
            PunchSpeed, 
            lfloat.GetValue(GlobalCooldown, level), 
            lfloat.ApplyKoef(EffectDuration, EffectDurationKoef, level, MaxLevel), 
            GetUpgradeCost(level), 
            Kind, 
            DefaultAttack, 
            RequiredTouchPhase,
            MaxFireAngle, 
            ColldownGroup, 
            DamageBonus, 
            SplashDamageBonus, 
            new DamageBonus(DamageKoef),
            new DamageBonus(SplashDamageKoef),
            DamageEffects, 
            ShortKey, 
            ShowInUI,
            CanCancelCast, 
            CanWalkAndCast, 
            SpellRange, 
            new GameResources(CastCost), 
            new GameResources(ResearchCost), 
            ResearchTime,
            FriendlyFire, 
            UsePrediction, 
            RangeKind, 
            PunchOffset, 
            AmmoCount, 
            new List<UnitCategory>(ExcludeCategory),
            new List<UnitCategory>(IncludeCategory),
            Automatic, DisableAggro, this, 
            PrioritizedCategory, 
            DisablePrediction, 
            lfloat.GetValue(Special1, level));
    }

    /// <summary>
    /// Spells with no entry in GoldSetup.SpellUpgradeCost cost nothing to upgrade, and negative
    /// table values are clamped to 0.
    /// </summary>
    public int GetUpgradeCost(int level)
    {
        if (!GoldSetup.SpellUpgradeCost.ContainsKey(SpellKind))
            return 0;
        return Mathf.Max(0, GoldSetup.SpellUpgradeCost[SpellKind].GetIntValue(level));
    }

    public SpellConfig Clone()
    {
        return Cloner.Clone(this);
    }

    /// <summary>
    /// Adds a line only for each non-empty part: requirements when Reqs has entries, and cast cost
    /// when CastCost is not empty. With neither part present the result is an empty string.
    /// </summary>
    public string ToPopup(SessionPlayer player)
    {
        var builder = new StringBuilder(256);
        if (Reqs.Count > 0)
        {
            builder.Append(string.Format(Localization.Localize("Requirements"), Reqs.ToString(player))).Append("\n");
        }
        if (!CastCost.IsEmpty())
        {
            builder.Append(string.Format(Localization.Localize("CastCost"), CastCost, string.Empty)).Append("\n");
        }
        return builder.ToString();
    }
}
