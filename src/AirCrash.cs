/*
 * Drops the caster straight down onto its graph point and runs the spell effect where it lands. It
 * takes no target. Death stays locked from the start of the fall until the landing, or until
 * Cancel.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class AirCrash : AttackSpell {

    protected override IEnumerator SpellAction(Attackable target)
    {
        caster.graphTraveler.ResetOffset();
        caster.graphTraveler.enabled = false;
        // Paired with UnlockDeath after landing and in Cancel, so the lock is released on either
        // exit.
        caster.monster.LockDeath();

        // Lands on the graph point plus only the x and z parts of the traveler's offset.
        Vector3 dropPosition = caster.monster.graphTraveler.GetGraphPosition() + new Vector3(caster.monster.graphTraveler.offset.x, 0, caster.monster.graphTraveler.offset.z);
        caster.monster.Drop(dropPosition, 0, false);
        // Waits for the fall time derived from the current height above the drop point.
        yield return new WaitForSeconds(Utils.GetDropTime(caster.monster.transform.position.y - dropPosition.y));
        caster.monster.UnlockDeath();
        Effect(caster.Position, Vector3.zero, target);
    }

    public override void Cancel()
    {
        caster.monster.UnlockDeath();
        base.Cancel();
    }

    public override bool RequiresCaster {
        get {
            return true;
        }
    }

    public override bool CheckCaster() {
        return true;
    }

    public override bool WantsTarget {
        get {
            return false;
        }
    }
}
