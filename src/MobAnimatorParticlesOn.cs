/*
 * Keeps particles started by Play running, since Stop does nothing.
 */
using UnityEngine;

public class MobAnimatorParticlesOn : MobAnimatorParticles
{
	public override void Stop(MobAnimator parent, Attackable target)
	{
		
	}
}
