/*
 * Chain-lightning effect. Each Play draws a bolt to the new target, starting from the previous
 * target's hit point; the first Play in a chain starts from this object and spawns an explosion
 * parented to the target. Play with a null target, or Stop, resets the chain.
 */
using UnityEngine;

public class MobAnimatorChainLightning : MobAnimatorAbstractEffect
{
	public Transform Explosion;
	public LightningBolt LightningBolt;

	public float duration = 0.2f;
	
	private Attackable previousTarget;
	
	public override void Play(MobAnimator parent, Attackable target = null)
	{
		if (target == null)
		{
			previousTarget = null;
			return;
		}
		
		Transform source;
		if (previousTarget == null)
		{
			previousTarget = target;
			Transform newExplosition = Instantiate(Explosion, target.transform.position, Quaternion.identity) as Transform;
			//fixed positioning.
			//particle system will follow the target with refreshed instantiate position
			newExplosition.parent = target.transform;
			Destroy(newExplosition.gameObject, duration);
			source = transform;
		}
		else
		{
			// The source is read before previousTarget is replaced, so the bolt links the old
			// target to the new one.
			source = previousTarget.hitTarget.transform;
			previousTarget = target;
		}

		Vector3 offset = target.damageZoneOffset;
		GameObject hitTarget = target.hitTarget;
		
		Transform newLightning = Instantiate(LightningBolt.transform, hitTarget.transform.position + offset, Quaternion.identity) as Transform;

		//following the target
		newLightning.parent = hitTarget.transform;

		LightningBolt bolt = newLightning.GetComponent<LightningBolt> ();
		bolt.ManualStart (source, Vector3.zero);
		// The bolt is removed after a fixed 0.5 seconds; duration applies only to the explosion.
		Destroy(newLightning.gameObject, 0.5f);
	}

	public override void Stop(MobAnimator parent, Attackable target = null)
	{
		previousTarget = null;
	}
}
