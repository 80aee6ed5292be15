/*
 * Points the inherited charge buff at friends: it only picks other friendly monsters in category
 * and in the cast angle that are more than 0.5 units from the caster.
 */
using UnityEngine;

class Accelerate : Charge {
    public override bool CanBeTargeted(Attackable victim) {
        return caster != victim 
            && victim.monster != null
            && player.IsFriend(victim.player) 
            && FitCategory(victim) 
            && IsInAngle(victim.transform) 
            && Vector3.Distance(victim.Position, caster.Position) > 0.5f;
    }
}
