/*
 * Attack that also drains energy: the caster gains EffectPower, capped by the target's current
 * energy.
 */
using UnityEngine;

public class Disenergize : AttackSpell {

    public override bool RequiresCaster {
        get {
            return true;
        }
    }

    protected internal override void Effect(Vector3 casterPosition, Vector3 targetPosition, Attackable theTarget) {
        base.Effect(casterPosition, targetPosition, theTarget);
        // Targets with no energy capacity only take the base effect.
        if (theTarget.config.MaxEnergy > 0) {
            caster.AddEnergy(Mathf.Min(config.EffectPower, theTarget.Energy));
            // The target loses EffectPower truncated to an int.
            theTarget.ConsumeEnergy((int)config.EffectPower);
        }
    }
}
