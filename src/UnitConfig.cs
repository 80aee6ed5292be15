/*
 * Holds a unit's base tuning values and turns them into a fixed UnitLevelConfig for one level
 * through MakeLevel. Every lfloat field is resolved for that level, either by lfloat.GetValue or,
 * when it has a matching Koef float, by lfloat.ApplyKoef, which also gets the maximum level. Plain
 * floats, flags, enums, the ammo count and vectors pass through unchanged, except the health bar
 * size, which is scaled. Drop rates come from the GoldSetup.DropConfig argument and are made for
 * the level there. Clone hands copying to Cloner.
 */
using UnityEngine;

public class UnitConfig
{
    public lfloat Speed;
    /// <summary>
    /// This has no initializer, so it is 0 unless set, whereas MaxHpKoef and AutoHealSpeedKoef
    /// start at 0.05; ArmorKoef also starts at 0.
    /// </summary>
    public float SpeedKoef;
    public lfloat VisionRange;

    public lfloat MaxHP;
    public float MaxHpKoef = 0.05f;
    public lfloat AutoHealSpeed;
    public float AutoHealSpeedKoef = 0.05f;
    public lfloat AutoHealDelay;
    public lfloat EnergyRegenSpeed;
    public lfloat EnergyRegenDelay;

    public lfloat MaxEnergy;
    public lfloat InitialEnergy;
    public bool EnergyRegenDependOnHp;
    /// <summary>
    /// Both energy multipliers default to 1 and are resolved per level with GetValue. MakeLevel
    /// passes them as the last two constructor arguments, EnergyMult first.
    /// </summary>
    public lfloat EnergyMult = 1;
    public lfloat EnergyMaxMult = 1;

    /// <summary>
    /// Unlike the lfloat fields, plain floats such as this reach every level's config unchanged.
    /// </summary>
    public float RotationSpeed = 5;
    public lfloat Armor;
    public float ArmorKoef;
    public lfloat MinDamage;
    public lfloat PunchResistance;
    public bool IgnoreTeleports;
    public UnitCategory Category;
    public DamageEffect DamageEffects;

    public float HalfWidth;
    public Race Race;
    public float ResearchTime;

    public float Mass;

    //Unit AI Settings
    public float AggroTime;
    public float AggroRangeFront;
    public float AggroRangeBack;
    public float AggroMemory;

    //Unit visualization settings
    public Vector3 HealthBarOffset = new Vector3(0, 2, 0);
    /// <summary>
    /// width and lenght for health bar
    /// </summary>
    public Vector3 HealthBarSize = new Vector2(1, 0.1f);
    /// <summary>
    /// MakeLevel multiplies HealthBarSize by this. The Vector2 initializer converts to (1, 0.1, 0),
    /// so a scale of 2 gives (2, 0.2, 0).
    /// </summary>
    public float HealthBarSizeScale = 1;
    public Vector3 PositionOffset;

    //Resources
    [System.Obsolete] public ResourceSpeed DropChance = new ResourceSpeed();
    [System.Obsolete] public ResourceSpeed DropPercent = new ResourceSpeed();

    //Unit constraints
    public float MinZ;
    public float MaxZ;
    public int MaxAmmo;

    public bool AlignHorizontally;

    public UnitLevelConfig MakeLevel(int level, int maxLevel, GoldSetup.DropConfig dropConfig)
    {
        // Only the four stats with a Koef partner (MaxHP, Speed, AutoHealSpeed, Armor) get
        // maxLevel; the rest use the level alone.
        var maxHP = lfloat.ApplyKoef(MaxHP, MaxHpKoef, level, maxLevel);
        var speed = lfloat.ApplyKoef(Speed, SpeedKoef, level, maxLevel);
        var energyMult = lfloat.GetValue(EnergyMult, level);
        // The arguments are positional and mostly float, so their order must match the
        // UnitLevelConfig constructor exactly; swapping two floats still compiles.
        return new UnitLevelConfig(MaxAmmo, 
                                   maxHP,
                                   lfloat.ApplyKoef(AutoHealSpeed, AutoHealSpeedKoef, level, maxLevel), 
                                   lfloat.GetValue(AutoHealDelay, level), 
                                   lfloat.GetValue(EnergyRegenSpeed, level), 
                                   lfloat.GetValue(EnergyRegenDelay, level), 
                                   lfloat.GetValue(MaxEnergy, level),
                                   lfloat.GetValue(InitialEnergy, level),
                                   lfloat.ApplyKoef(Armor, ArmorKoef, level, maxLevel),
                                   lfloat.GetValue(MinDamage, level),
                                   lfloat.GetValue(VisionRange, level),
                                   speed,
                                   RotationSpeed,
                                   IgnoreTeleports,
                                   HealthBarOffset,
                                   HealthBarSize * HealthBarSizeScale,
                                   Category,
                                   DamageEffects,
                                   HalfWidth,
                                   Race,
                                   ResearchTime,
                                   Mass,
                                   AggroTime,
                                   AggroRangeFront,
                                   AggroRangeBack,
                                   AggroMemory,
                                   PositionOffset,
                                   dropConfig.DropChance.MakeLevel(level),
                                   dropConfig.DropPercent.MakeLevel(level),
                                   dropConfig.DropAbsolute.MakeLevel(level),
                                   MinZ,
                                   MaxZ,
                                   lfloat.GetValue(PunchResistance, level),
                                   AlignHorizontally,
                                   EnergyRegenDependOnHp,
                                   energyMult, lfloat.GetValue(EnergyMaxMult, level));
    }

    public UnitConfig Clone()
    {
        return Cloner.Clone(this);
    }
}
