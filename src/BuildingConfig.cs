/*
 * Holds building data. BuildingConfig carries per-kind settings, including per-level tables, and
 * MakeLevel turns them into a BuildingLevelConfig for one level. BuildingLevelConfig values are
 * set once in its constructor and read-only afterwards, and both classes format localized popup
 * text.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingLevelConfig
{
  public BuildingLevelConfig(UnitLevelConfig unitConfig, float upgradeTime, GameResources resourceGenerationSpeed, GameResources upgradeIngameCost, BuildingRole buildingRole, int researchUnlockCost)
  {
    UnitLevelConfig = unitConfig;
    UpgradeTime = upgradeTime;
    ResourceGenerationSpeed = resourceGenerationSpeed;
    UpgradeIngameCost = upgradeIngameCost;
    // The int is converted to the pint type that the property exposes.
    ResearchUnlockCost = (pint)researchUnlockCost;
    BuildingRole = buildingRole;
  }

  public UnitLevelConfig UnitLevelConfig { get; private set; }
  public float UpgradeTime { get; private set; }
  public GameResources ResourceGenerationSpeed { get; private set; }
  public GameResources UpgradeIngameCost { get; private set; }
  public pint ResearchUnlockCost { get; private set; }
  public BuildingRole BuildingRole { get; private set; }

  public List<KeyValuePair<string, string>> ToPopup()
  {
    List<KeyValuePair<string, string>> result = new List<KeyValuePair<string, string>>();
    // The generation line is added only when some resource is generated.
    if (ResourceGenerationSpeed.GetTotalResources() > 0)
    {
      toList("ResourceGenerationSpeed", ResourceGenerationSpeed.ToString(), result);
    }

    return result;
  }

  /// <summary>
  /// Only the parameter name is localized; the value is added as given.
  /// </summary>
  public static void toList(string paramName, string value, List<KeyValuePair<string, string>> paramList)
  {
    paramList.Add(new KeyValuePair<string, string>(Localization.Localize(paramName), value));
  }
}

public class BuildingConfig 
{
  public BuildingKind BuildingKind;
  public BuildingRole BuildingRole;
  public UnitConfig UnitConfig;
  public float Zoffset;
  /// <summary>
  /// A single level by default.
  /// </summary>
  public int MaxLevel = 1;
  public float ConstructionTime;
  public GameResources ConstructionCost = new GameResources();
  /// <summary>
  /// Generation speeds are amounts per this period, which Building divides by when generating.
  /// </summary>
  public float ResourceGenerationPeriod = 60;
  public GameResourcesLevel UpgradeIngameCost = new GameResourcesLevel();
  public GameResourcesLevel ResourceGenerationSpeed = new GameResourcesLevel();
  public lfloat UpgradeTime;
  public List<SpellConfig> SpellConfig = new List<SpellConfig>();
  public Requirements Reqs;
  public bool AllowInverseForRightPlayer;

  public BuildingLevelConfig MakeLevel(int level)
  {
    var upgradeCost = new GameResources(UpgradeIngameCost, level);
    // Each level value is looked up from the per-level tables; a negative research unlock cost is
    // raised to 0.
    return new BuildingLevelConfig(UnitConfig.MakeLevel(level, MaxLevel, GoldSetup.BuildingDrop[this.BuildingKind]), lfloat.GetValue(UpgradeTime, level),
      new GameResources(ResourceGenerationSpeed, level), //ResourceGenerated is now calculated in "World time". Refs Bug 2306.
      upgradeCost, BuildingRole, Mathf.Max(0, lfloat.GetIntValue(GoldSetup.BuildingResearchUnlockCost[this.BuildingKind], level)));
  }

  public string ToPopup(SessionPlayer player)
  {
    // The initial capacity is only a size hint; the builder grows as needed.
    System.Text.StringBuilder popup = new System.Text.StringBuilder(128);

    popup.AppendFormat(Localization.Localize("MaxLevel"), MaxLevel).Append("\n");
    popup.AppendFormat(Localization.Localize("ConstructionTime"), ConstructionTime).Append("\n");
    popup.AppendFormat(Localization.Localize("ConstructionCost"), ConstructionCost).Append("\n");
    // The requirements line appears only when there is at least one requirement.
    if (Reqs.Count > 0)
      popup.Append(string.Format(Localization.Localize("Reqs"), Reqs.ToString(player))).Append("\n");

    return popup.ToString();
  }
}
