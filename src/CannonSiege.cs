/*
 * Casting deals no damage. Instead it puts the caster into siege mode with a SiegeModeBuff lasting
 * config.Special1 seconds, and target prediction is turned off.
 */
using UnityEngine;
using System.Collections.Generic;

public class CannonSiege : AttackSpell {

    public SiegeModeBuff buff;

    protected override bool UsePrediction {
        get {
            return false;
        }
    }
    public override bool RequiresCaster {
        get {
            return true;
        }
    }

    protected internal override void Effect(Vector3 casterPosition, Vector3 targetPosition, Attackable theTarget) {
        // If the buff is already present, TryAdd only pushes its expiry back, so repeated casts
        // extend it rather than stack.
        SiegeModeBuff.TryAdd(buff, config.Special1, caster, BuffType.SiegeMode);
    }
    /// <summary>
    /// Empty list, so the popup shows no stats.
    /// </summary>
    public override List<KeyValuePair<string, string>> ToPopup(SpellLevelConfig currentConfig, SpellKind kind) {
        return new List<KeyValuePair<string, string>>();
    }
}
