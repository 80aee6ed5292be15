using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Grenade drop that aims at the target before running the shared grenade routine. It spends one of
/// the monster's ammo on each launch, and MaxPower is 3.
/// </summary>
class DropTheBombSpell : GrenadeSpell {

    protected override float MaxPower {
        get {
            return 3;
        }
    }
    public override bool WantsTarget {
        get {
            return true;
        }
    }

    protected override void LaunchGrenade(Vector3 velocity, float flightTime) {
        // Ammo is decremented before the base launch runs.
        monster.ammoCount--;
        base.LaunchGrenade(velocity, flightTime);
    }

    protected override IEnumerator SpellAction(Attackable target) {
        AimAt(target);
        yield return StartCoroutine(GrenadeSpellAction(target));
    }
}
