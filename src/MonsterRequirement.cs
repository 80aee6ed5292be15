/*
 * Requirement met when the player's MonsterLevel for the kind reaches this level, shown as
 * localized text.
 */
using UnityEngine;

public class MonsterRequirement : IRequirement {
    internal readonly int level;
    internal readonly MonsterKind monsterKind;

    public MonsterRequirement(MonsterKind monsterKind, int level) {
		this.monsterKind = monsterKind;
        this.level = level;
    }

    public string GetText() {
        if (level > 1) {
            // The joined localized strings serve as a format pattern with the level as {0}; a
            // level of 1 or less shows the name alone.
            return string.Format(Localization.Localize(monsterKind + "") + " " + Localization.Localize("Level"), level);
        }
        return Localization.Localize(monsterKind + "");
    }

    public RequirementType GetRequirementType() {
        return RequirementType.Monster;
    }

    public bool Fits(SessionPlayer localPlayer) {
		// A kind missing from MonsterLevel fails whatever the level.
		if (!localPlayer.MonsterLevel.ContainsKey(this.monsterKind)) {
			return false;
		}
		return localPlayer.MonsterLevel[this.monsterKind] >= level;
    }

    public IRequirement Clone() {
        return new MonsterRequirement(monsterKind, level);
    }

    public bool IsAffectedByGeneric<T>(T kind, int currentLevel) {
        return typeof (T) == typeof (MonsterKind) && monsterKind == (MonsterKind) (object) kind && level == currentLevel;
    }
}
