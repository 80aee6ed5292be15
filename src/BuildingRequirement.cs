/*
 * Requirement met when the player owns the building at this level or higher, with text built from
 * localized names.
 */
using UnityEngine;

public class BuildingRequirement : IRequirement {
	internal readonly BuildingKind buildingKind;
    internal readonly int level;

	public BuildingRequirement(BuildingKind buildingKind, int level) {
		this.buildingKind = buildingKind;
        this.level = level;
    }

    public string GetText() {
		if (level > 1) {
			// The joined localized strings serve as a format pattern with the level as {0}; a
			// level of 1 or less shows just the name.
			return string.Format( Localization.Localize(buildingKind + "") + " " + Localization.Localize("Level"), level);
		}
        return Localization.Localize(buildingKind + "");
    }

    public RequirementType GetRequirementType() {
        return RequirementType.Building;
    }

    public bool Fits(SessionPlayer localPlayer) {
		// A building absent from BuildingLevel fails even when level is 0.
		if (!localPlayer.BuildingLevel.ContainsKey(this.buildingKind)) {
			return false;
		}
		return localPlayer.BuildingLevel[this.buildingKind] >= level;
    }

    public IRequirement Clone() {
        return new BuildingRequirement(buildingKind, level);
    }

    public bool IsAffectedByGeneric<T>(T kind, int currentLevel) {
        // Matches only a BuildingKind argument of this kind at exactly this level.
        return typeof (T) == typeof (BuildingKind) && buildingKind == (BuildingKind) (object) kind && level == currentLevel;
    }
}
