/*
 * Wraps a Requirements list as one IRequirement that is met when at least one inner requirement
 * fits the player, so alternatives can sit inside another list.
 */
using System.Text;
using System.Linq;
using UnityEngine;

public class AnyRequirements : IRequirement {
    internal readonly Requirements requirements;

    public AnyRequirements(Requirements requirements) {
        this.requirements = requirements;
    }

    public RequirementType GetRequirementType() {
        return RequirementType.Any;
    }

    /// <summary>
    /// An empty list never fits.
    /// </summary>
    public bool Fits(SessionPlayer localPlayer) {
        foreach (var requirement in requirements) {
            if (requirement.Fits(localPlayer)) {
                return true;
            }
        }
        return false;
    }

    public IRequirement Clone() {
        // The new instance shares the same inner list reference.
        return new AnyRequirements(requirements);
    }

    public string GetText() {
        var sb = new StringBuilder();
        sb.Append(Localization.Localize("RequiresAnyOf"));
        for (var i = 0; i < requirements.Count; i++) {
            var requirement = requirements[i];
            sb.AppendFormat(" {0}", requirement.GetText());
            // Commas go only between items, so three items give "A, B, C" after the localized
            // prefix.
            if (i < requirements.Count - 1) {
                sb.Append(",");
            }
        }
        return sb.ToString();
    }

    public bool IsAffectedByGeneric<T>(T kind, int currentLevel) {
        return false;
    }
}
