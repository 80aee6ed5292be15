/*
 * Holds the fixed values of one spell at one level, built by SpellConfig.MakeLevel, and computes
 * damage and target eligibility from them. Five values (attack damage, cooldown delay, attack
 * range, splash radius and splash damage) are kept only in fields encoded by fastFloat, and their
 * properties decode on read and encode on write. Apart from the public Level field, AddParam is
 * the only way to change values after construction, adding a delta to one chosen parameter.
 * GetDamage and GetSplashDamage combine the level values with the per-category koef and bonus maps
 * and the target's armor. FitCategory filters targets by friendship and by category lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpellLevelConfig
{
    /// <summary>
    /// Arguments are stored as given, so the bonus maps, costs and category lists are the very
    /// objects the caller passed. MakeLevel passes new instances for all of them except DamageBonus
    /// and SplashDamageBonus, and upgradeCost is converted to pint here.
    /// </summary>
    public SpellLevelConfig(int level, float attackDamage, float minDamage, float minSplashDamage, float cooldownDelay, float attackRange, float minAttackRange, float attackRange2, float castTime, float splashAttackRadius, float splashAttackDamage, float? splashMaxMonsterCount,
        float effectPower, float duration, float punchSpeed, float globalCooldown, float effectDuration, int upgradeCost, SpellTarget kind, bool defaultAttack, TouchPhase requiredTouchPhase, float maxFireAngle, SpellCooldownGroup colldownGroup,
        DamageBonus damageBonus, DamageBonus splashDamageBonus, DamageBonus damageKoef, DamageBonus splashDamageKoef, DamageEffect damageEffects, KeyCode shortKey, bool showInUI, bool canCancelCast,
        bool canWalkAndCast, SpellRange spellRange, GameResources castCost, GameResources researchCost, float researchTime, bool friendlyFire, bool usePrediction, RangeKind rangeKind, Vector3 punchOffset, int ammoCount, List<UnitCategory> excludeCategory, 
        List<UnitCategory> includeCategory, bool automatic, bool disableAggro, SpellConfig originalConfig, UnitCategory prioritizedCategory, bool disablePrediction, float special1)
    {
        Level = level;
        AttackDamage = attackDamage;
        MinDamage = minDamage;
        MinSplashDamage = minSplashDamage;
        CooldownDelay = cooldownDelay;
        AttackRange = attackRange;
        MinAttackRange = minAttackRange;
        AttackRange2 = attackRange2;
        CastTime = castTime;
        SplashAttackRadius = splashAttackRadius;
        SplashAttackDamage = splashAttackDamage;
        SplashMaxMonsterCount = splashMaxMonsterCount;
        EffectPower = effectPower;
        Duration = duration;
        PunchSpeed = punchSpeed;
        GlobalCooldown = globalCooldown;
        EffectDuration = effectDuration;
        UpgradeCost = (pint)upgradeCost;
        Special1 = special1;
        Kind = kind;
        DefaultAttack = defaultAttack;
        RequiredTouchPhase = requiredTouchPhase;
        MaxFireAngle = maxFireAngle;
        ColldownGroup = colldownGroup;
        DamageBonus = damageBonus;
        SplashDamageBonus = splashDamageBonus;
        DamageKoef = damageKoef;
        SplashDamageKoef = splashDamageKoef;
        DamageEffects = damageEffects;
        ShortKey = shortKey;
        ShowInUI = showInUI;
        CanCancelCast = canCancelCast;
        CanWalkAndCast = canWalkAndCast;
        SpellRange = spellRange;
        CastCost = castCost;
        ResearchCost = researchCost;
        ResearchTime = researchTime;
        FriendlyFire = friendlyFire;
        UsePrediction = usePrediction;
        RangeKind = rangeKind;
        PunchOffset = punchOffset;
        AmmoCount = ammoCount;
        ExcludeCategory = excludeCategory;
        IncludeCategory = includeCategory;
        Automatic = automatic;
        DisableAggro = disableAggro;
        OriginalConfig = originalConfig;
        PrioritizedCategory = prioritizedCategory;
        DisablePrediction = disablePrediction;
    }

    /// <summary>
    /// Reference back to the SpellConfig that MakeLevel built this level from.
    /// </summary>
    public SpellConfig OriginalConfig { get; private set; }
    public bool DisableAggro { get; private set; }
    public float MinAttackRange { get; private set; }
    public float AttackRange2 { get; private set; }
    public float CastTime { get; private set; }
    public float MinDamage { get; private set; }
    public float MinSplashDamage { get; private set; }
    
    public int Level;
    /// <summary>
    /// Encoded storage behind AttackDamage and the four properties below; read these values only
    /// through their properties, since each raw field holds the fastFloat encoding.
    /// </summary>
    float attackDamage;
    float cooldownDelay;
    float attackRange;
    float splashAttackRadius;
    float aplashAttackDamage;
    
    public float AttackDamage
    {
        get { return fastFloat.Decode(attackDamage); }
        private set { attackDamage = fastFloat.Encode(value); }
    }

    public float CooldownDelay
    {
        get { return fastFloat.Decode(cooldownDelay); }
        private set { cooldownDelay = fastFloat.Encode(value); }
    }

    public float AttackRange
    {
        get { return fastFloat.Decode(attackRange); }
        private set { attackRange = fastFloat.Encode(value); }
    }

    public float SplashAttackRadius
    {
        get { return fastFloat.Decode(splashAttackRadius); }
        private set { splashAttackRadius = fastFloat.Encode(value); }
    }

    public float SplashAttackDamage
    {
        get { return fastFloat.Decode(aplashAttackDamage); }
        private set { aplashAttackDamage = fastFloat.Encode(value); }
    }

    /// <summary>
    /// Null when the SpellConfig left SplashMaxMonsterCount unset.
    /// </summary>
    public float? SplashMaxMonsterCount { get; private set; }
    public float EffectPower { get; private set; }
    public float Special1 { get; private set; }
    public UnitCategory PrioritizedCategory { get; private set; }
    public float Duration { get; private set; }
    public float PunchSpeed { get; private set; }
    public float GlobalCooldown { get; private set; }
    public float EffectDuration { get; private set; }
    public pint UpgradeCost { get; private set; }
    public SpellTarget Kind { get; private set; }
    public bool Automatic { get; private set; }
    public bool DefaultAttack { get; private set; }
    public TouchPhase RequiredTouchPhase { get; private set; }
    public float MaxFireAngle { get; private set; }
    public SpellCooldownGroup ColldownGroup { get; private set; }
    public DamageBonus DamageBonus { get; private set; }
    public DamageBonus SplashDamageBonus { get; private set; }
    public DamageBonus DamageKoef { get; private set; }
    public DamageBonus SplashDamageKoef { get; private set; }
    public DamageEffect DamageEffects { get; private set; }
    public KeyCode ShortKey { get; private set; }
    public bool ShowInUI { get; private set; }
    public bool CanCancelCast { get; private set; }
    public bool CanWalkAndCast { get; private set; }
    public SpellRange SpellRange { get; private set; }
    public GameResources CastCost { get; private set; }
    public GameResources ResearchCost { get; private set; }
    public float ResearchTime { get; private set; }
    public bool FriendlyFire { get; private set; }
    public bool UsePrediction { get; private set; }
    public bool DisablePrediction { get; private set; }
    public RangeKind RangeKind { get; private set; }
    public Vector3 PunchOffset { get; private set; }
    public int AmmoCount { get; private set; }
    public List<UnitCategory> ExcludeCategory { get; private set; }
    public List<UnitCategory> IncludeCategory { get; private set; }


    /// <summary>
    /// Each += on an encoded property decodes the current value, adds, and encodes the sum through
    /// the private setter; e.g. AttackRange 8 with value 2 stores the encoding of 10. Negative
    /// values lower a parameter, and nothing clamps the result.
    /// </summary>
    public void AddParam(SpellParamKind param, float value)
    {
        switch (param)
        {
            case SpellParamKind.AttackDamage:
                AttackDamage += value;
                break;
            case SpellParamKind.AttackRange:
                AttackRange += value;
                break;
            case SpellParamKind.AttackRange2:
                AttackRange2 += value;
                break;
            case SpellParamKind.EffectPower:
                EffectPower += value;
                break;
            case SpellParamKind.EffectDuration:
                EffectDuration += value;
                break;
            case SpellParamKind.Duration:
                Duration += value;
                break;
            case SpellParamKind.CooldownDelay:
                CooldownDelay += value;
                break;
            case SpellParamKind.CastTime:
                CastTime += value;
                break;
            case SpellParamKind.SplashAttackDamage:
                SplashAttackDamage += value;
                break;
            case SpellParamKind.SplashAttackRadius:
                SplashAttackRadius += value;
                break;
            case SpellParamKind.SplashMaxMonsterCount:
                // This is lifted nullable addition: a null count plus any value stays null.
                SplashMaxMonsterCount = SplashMaxMonsterCount + value;
                break;
            case SpellParamKind.Special1:
                Special1 += value;
                break;
            // Parameter kinds with no case here throw instead of being ignored.
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Power scales the whole sum, including the armor subtraction, and MinSplashDamage floors the
    /// result. Example: splash 20, koef 1 (no matching category), bonus 0, armor 4 and power 0.5
    /// give 0.5 × 16 = 8; with armor 30 the product is negative and the floor returns
    /// MinSplashDamage.
    /// </summary>
    public float GetSplashDamage(Attackable someTarget, float power)
    {
        return Mathf.Max(MinSplashDamage, power * (SplashAttackDamage * SplashDamageKoef.GetBonus(someTarget.Category, 1) + SplashDamageBonus.GetBonus(someTarget.Category, 0) - someTarget.GetArmor()));
    }
    
    /// <summary>
    /// Checks run in order: a missing target config throws, enemy spells reject friendly targets
    /// unless FriendlyFire is set, and any excluded category rejects. After that, an empty include
    /// list accepts every remaining target; otherwise one included category is required. With the
    /// default exclude list, an Invul target is rejected even if it also matches an included
    /// category.
    /// </summary>
    public bool FitCategory(PlayerClass player, Attackable otherMob)
    {
        if (otherMob.config == null)
            throw new Exception("U moba " + otherMob.name + " netu configa!");
        if (Kind == SpellTarget.Enemy && !FriendlyFire && player.IsFriend(otherMob.player))
            return false;
        if (ExcludeCategory != null)
            foreach (var c in ExcludeCategory)
                if (otherMob.HasCategory(c))
                    return false;
        if (IncludeCategory.Count == 0)
            return true;
        foreach (var c in IncludeCategory)
            if (otherMob.HasCategory(c))
                return true;
        return false;
    }

    /// <summary>
    /// Koef multiplies the damage (1 when no key matches), the bonus adds to it (0 when no key
    /// matches), and armor is subtracted before MinDamage floors the result. Example: damage 50,
    /// koef 1.5, bonus 0 and armor 5 give 70; with MinDamage 10 and armor 80 the result is 10.
    /// MakeLevel sets MinDamage to 0 when splash damage is present, which still keeps the result
    /// non-negative.
    /// </summary>
    public float GetDamage(Attackable someTarget)
    {
        return Mathf.Max(MinDamage, AttackDamage * DamageKoef.GetBonus(someTarget.Category, 1) + DamageBonus.GetBonus(someTarget.Category, 0) - someTarget.GetArmor());
    }
}
