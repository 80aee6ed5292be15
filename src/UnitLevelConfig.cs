/*
 * Stores one unit's stats for a single level as read-only values, all set once by the constructor,
 * which UnitConfig.MakeLevel calls. MaxHP and Armor are kept in private fields as fastFloat.Encode
 * output and decoded on every read; the other stats are auto-properties with private setters.
 * ToPopupList and ToPopup both present HP, armor and, when positive, speed and max energy.
 * ToPopupList returns them as localized label and value pairs, and ToPopup returns them as
 * formatted text lines.
 */
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class UnitLevelConfig
{
    /// <summary>
    /// These hold encoded values, not the stat itself, so read them only through MaxHP and Armor,
    /// which decode.
    /// </summary>
    private float maxHP;
    private float armor;

    /// <summary>
    /// Some parameter names differ from the property they fill: autoHealSpeed sets HpRegenSpeed,
    /// autoEnergySpeed and autoEnergyDelay set EnergyRegenSpeed and EnergyRegenDelay, and
    /// punchArmor sets PunchResistance.
    /// </summary>
    public UnitLevelConfig(int maxAmmo, float maxHP, float autoHealSpeed, float autoHealDelay, float autoEnergySpeed, float autoEnergyDelay, float maxEnergy, float initialEnergy, float armor, float minDamage, float visionRange, float speed, float rotationSpeed, bool ignoreTeleports, Vector3 healthBarOffset, Vector3 healthBarSize, UnitCategory category, DamageEffect damageEffects, float halfWidth, Race race, float researchTime, float mass, float aggroTime, float aggroRangeFront, float aggroRangeBack, float aggroMemory, Vector3 positionOffset, ResourceSpeed dropChance, ResourceSpeed dropPercent, ResourceSpeed dropAbsolute, float minZ, float maxZ, float punchArmor, bool alignHorizontally, bool energyRegenDependOnHp, float energyMult, float energyMaxMult)
    {
        MaxAmmo = maxAmmo;
        // This goes through the setter, so maxHP receives the encoded form; Armor below works the
        // same way.
        MaxHP = maxHP;
        HpRegenSpeed = autoHealSpeed;
        AutoHealDelay = autoHealDelay;
        EnergyRegenSpeed = autoEnergySpeed;
        EnergyRegenDelay = autoEnergyDelay;
        MaxEnergy = maxEnergy;
        InitialEnergy = initialEnergy;
        Armor = armor;
        MinDamage = minDamage;
        VisionRange = visionRange;
        Speed = speed;
        RotationSpeed = rotationSpeed;
        IgnoreTeleports = ignoreTeleports;
        HealthBarOffset = healthBarOffset;
        HealthBarSize = healthBarSize;
        Category = category;
        DamageEffects = damageEffects;
        HalfWidth = halfWidth;
        Race = race;
        ResearchTime = researchTime;
        Mass = mass;
        AggroTime = aggroTime;
        AggroRangeFront = aggroRangeFront;
        AggroRangeBack = aggroRangeBack;
        AggroMemory = aggroMemory;
        PositionOffset = positionOffset;
        DropChance = dropChance;
        DropPercent = dropPercent;
        DropAbsolute = dropAbsolute;
        MinZ = minZ;
        MaxZ = maxZ;
        PunchResistance = punchArmor;
        AlignHorizontally = alignHorizontally;
        EnergyRegenDependOnHp = energyRegenDependOnHp;
        EnergyMult = energyMult;
        EnergyMaxMult = energyMaxMult;
    }

    /// <summary>
    /// Every setter is private and is called only from the constructor, so an instance's property
    /// values do not change after construction.
    /// </summary>
    public int MaxAmmo { get; private set; }

    /// <summary>
    /// Each read decodes the stored field again and casts the result to float.
    /// </summary>
    public float MaxHP { get { return (float)fastFloat.Decode(maxHP); } private set { maxHP = fastFloat.Encode(value); } }
    public float Armor { get { return (float)fastFloat.Decode(armor); } private set { armor = fastFloat.Encode(value); } }
    
    public float HpRegenSpeed { get; private set; }
    public float AutoHealDelay { get; private set; }

    public float EnergyRegenSpeed { get; private set; }
    public float EnergyRegenDelay { get; private set; }

    public float MaxEnergy { get; private set; }
    public float InitialEnergy { get; private set; }
    public bool EnergyRegenDependOnHp { get; private set; }
    public float EnergyMaxMult { get; private set; }
    public float EnergyMult { get; private set; }
    public float MinDamage { get; private set; }
    public float VisionRange { get; private set; }
    public float Speed { get; private set; }
    public float PunchResistance { get; private set; }

    public float RotationSpeed { get; private set; }
    public bool IgnoreTeleports { get; private set; }
    public Vector3 HealthBarOffset { get; private set; }
    /// <summary>
    /// This is already multiplied by HealthBarSizeScale when UnitConfig.MakeLevel builds it.
    /// </summary>
    public Vector3 HealthBarSize { get; private set; }

    public UnitCategory Category { get; private set; }
    public DamageEffect DamageEffects { get; private set; }
    public float HalfWidth { get; private set; }
    public Race Race { get; private set; }
    public float ResearchTime { get; private set; }

    public float Mass { get; private set; }

    public float AggroTime { get; private set; }
    public float AggroRangeFront { get; private set; }
    public float AggroRangeBack { get; private set; }
    public float AggroMemory { get; private set; }

    public Vector3 PositionOffset { get; private set; }

    //Resources
    public ResourceSpeed DropChance { get; private set; }
    public ResourceSpeed DropPercent { get; private set; }
    /// <summary>
    /// MakeLevel takes all three drop settings from GoldSetup.DropConfig, each made for the unit's
    /// level.
    /// </summary>
    public ResourceSpeed DropAbsolute { get; private set; }

    //Unit constraints
    public float MinZ { get; private set; }
    public float MaxZ { get; private set; }
    public bool AlignHorizontally { get; private set; }

    /// <summary>
    /// Labels are localized keys, and values are the plain numbers formatted by ToString with the
    /// current culture. Speed and max energy rows appear only above float.Epsilon, so zero or
    /// negative values are left out. For example, Speed 0 with MaxEnergy 10 yields three rows: HP,
    /// armor and max energy.
    /// </summary>
    public virtual List<KeyValuePair<string, string>> ToPopupList()
    {
        var popupList = new List<KeyValuePair<string, string>>();
        popupList.Add(new KeyValuePair<string, string>(Localization.Localize("HP"), MaxHP.ToString()));
        popupList.Add(new KeyValuePair<string, string>(Localization.Localize("UnitArmor"), Armor.ToString()));
        if (Speed > float.Epsilon)
        {
            popupList.Add(new KeyValuePair<string, string>(Localization.Localize("UnitSpeed"), Speed.ToString()));
        }
        if (MaxEnergy > float.Epsilon)
        {
            popupList.Add(new KeyValuePair<string, string>(Localization.Localize("MaxEnergy"), MaxEnergy.ToString()));
        }
        return popupList;
    }

    public string ToPopup()
    {
        var sb = new StringBuilder(256);

        // Here the localized strings serve as format strings with the value at {0}, while
        // ToPopupList uses the same keys as labels. A string without {0} leaves the number out,
        // and one referencing {1} or higher throws FormatException. Each line, the last included,
        // ends with a newline.
        sb.Append(string.Format(Localization.Localize("HP"), MaxHP)).Append("\n");
        sb.Append(string.Format(Localization.Localize("UnitArmor"), Armor)).Append("\n");
        // This > 0 test differs from ToPopupList's > float.Epsilon only for a value equal to
        // float.Epsilon, the smallest positive float.
        if (Speed > 0) sb.Append(string.Format(Localization.Localize("UnitSpeed"), Speed)).Append("\n");
        if (MaxEnergy > 0) sb.Append(string.Format(Localization.Localize("MaxEnergy"), MaxEnergy)).Append("\n");

        return sb.ToString();
    }
}
