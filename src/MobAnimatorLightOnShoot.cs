/*
 * Switches this object's light on when the effect plays and off when it stops.
 */
using UnityEngine;

public class MobAnimatorLightOnShoot : MobAnimatorAbstractEffect {
	public override void Play (MobAnimator parent, Attackable target)
	{
		light.enabled = true;

	}

	public override void Stop (MobAnimator parent, Attackable target)
	{
		light.enabled = false;
	}
}
