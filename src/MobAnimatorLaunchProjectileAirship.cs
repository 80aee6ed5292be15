/*
 * Lets only every other Play launch: with even set it fires on the 2nd, 4th and later even calls,
 * otherwise on the 1st, 3rd and so on.
 */
using UnityEngine;
public class MobAnimatorLaunchProjectileAirship : MobAnimatorLaunchProjectile
{
	public bool even;
	
	int shot = 0;
	override public void Play (MobAnimator parent, Attackable target)
	{
		shot++;
		if (shot % 2 == (even ? 0 : 1))
		{
			base.Play (parent, target);
		}
	}
}
