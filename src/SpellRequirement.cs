/*
 * Requirement met when the level in HeroSpellLevel for the spell kind is at least this level.
 */
using UnityEngine;

public class SpellRequirement : IRequirement {
	internal readonly SpellKind spellKind;
    internal readonly int level;

    public SpellRequirement(SpellKind spellKind, int level) {
		this.spellKind = spellKind;
        this.level = level;
    }

    public string GetText() {
        // Above level 1, the joined localized strings serve as a format pattern with the level as
        // {0}.
        if (level > 1) {
            return string.Format(Localization.Localize(spellKind + "") + " " + Localization.Localize("Level"), level);
        }
        return Localization.Localize(spellKind + "");
    }

    public RequirementType GetRequirementType() {
        return RequirementType.Spell;
    }

    public bool Fits(SessionPlayer localPlayer) {
		// A kind missing from HeroSpellLevel fails even for level 0.
		if (!localPlayer.HeroSpellLevel.ContainsKey(this.spellKind)) {
			return false;
		}
		return localPlayer.HeroSpellLevel[this.spellKind] >= level;
    }

    public IRequirement Clone() {
        return new SpellRequirement(spellKind, level);
    }

    public bool IsAffectedByGeneric<T>(T kind, int currentLevel) {
        // Matches only a SpellKind argument of the same kind at exactly this level.
        return typeof (T) == typeof (SpellKind) && spellKind == (SpellKind) (object) kind && level == currentLevel;
    }
}
