/*
 * An archer attack that fires by starting the shooting animation at the victim, and does nothing
 * when the rocket is launched.
 */
using UnityEngine;

public class CopterRocket : ArcherAttack {

	protected override void FireProjectile(Attackable victim) {
		animator.Shooting(animatorSpellKind, true, victim);
	}

    public override void RocketLaunched(GameObject projectile) {
    }
}
