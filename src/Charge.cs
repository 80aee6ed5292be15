/*
 * Targeted spell whose effect applies a new ChargeBuff with EffectPower and Duration to its own
 * caster. The enemy target, chosen by distance and HP, only decides when to cast; Effect does
 * nothing to it.
 */
using UnityEngine;

class Charge : Spell {

    public ChargeBuff chargeBuff;
    public override bool WantsTarget {
        get {
            return true;
        }
    }
    public override bool RequiresCaster {
        get {
            return true;
        }
    }
    protected internal override void Effect(Vector3 casterPosition, Vector3 targetPosition, Attackable theTarget) {
        var instance = Instantiate(chargeBuff) as ChargeBuff;
        // The buff is attached and the spell animation set only when the buff's ManualStart
        // reports success.
        if (instance.ManualStart(config.EffectPower, config.Duration, monster, caster.player)) {
            caster.AddBuff(instance);
            animator.CurrentSpell(prefabConfig.SpellKind);
        }
    }

    public override bool CanBeTargeted(Attackable victim) {
        // Only enemies in the allowed categories qualify.
        return player.IsEnemy(victim.player) 
            && FitCategory(victim);
    }

    internal override bool IsBetterTarget(Attackable a, Attackable b) {
        return CompareByDistanceAndHp(caster, player, a, b);
    }

    /// <summary>
    /// The popup lists the buff's power and duration under the AccelerationPower and Duration keys.
    /// </summary>
    public override System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> ToPopup(SpellLevelConfig currentConfig, SpellKind kind) {
        var rtn = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>();
        toList("AccelerationPower", currentConfig.EffectPower, rtn);
        toList("Duration", currentConfig.Duration, rtn);
        return rtn;
    }
}
