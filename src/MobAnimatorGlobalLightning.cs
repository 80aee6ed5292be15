/*
 * On Play spawns an explosion and a lightning bolt at the target's position, each destroyed after
 * duration seconds; with no target nothing happens, and Stop does nothing.
 */
using UnityEngine;

class MobAnimatorGlobalLightning : MobAnimatorAbstractEffect
{
	public Transform Explosion;
	public LightningBolt LightningBolt;
	public float duration;
	
	public override void Play (MobAnimator parent, Attackable target)
	{
		if (target == null)
			return;

		var g = Instantiate(Explosion, target.Position, Quaternion.identity) as Transform;
		Destroy(g.gameObject, duration);

		var l = Instantiate(LightningBolt.transform, target.Position, Quaternion.identity) as Transform;
		var script = l.GetComponent<LightningBolt>();
		// The bolt is started on the target's transform with a fixed (0, 20, 0) vector.
		script.ManualStart(target.transform, new Vector3(0, 20, 0));
		Destroy(l.gameObject, duration);
	}

	public override void Stop (MobAnimator parent, Attackable target)
	{
		
	}
}
