/*
 * Attack that applies its base effect and then destroys its own caster, so each mine goes off
 * once.
 */
using UnityEngine;

public class MineExplode : AttackSpell {

    public override bool RequiresCaster {
        get {
            return true;
        }
    }

    protected internal override void Effect(Vector3 casterPosition, Vector3 targetPosition, Attackable theTarget) {
        base.Effect(casterPosition, targetPosition, theTarget);
        caster.monster.Destroy();
    }
}
