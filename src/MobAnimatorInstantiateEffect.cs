using UnityEngine;

public class MobAnimatorInstantiateEffect : MobAnimatorAbstractEffect
{
	public Transform effectPrefab;
	public float duration;

	public override void Play (MobAnimator parent, Attackable target)
	{
		// The copy is placed at the target and destroyed after duration seconds, so Stop has
		// nothing to clean up.
		var g = Instantiate(effectPrefab) as Transform;
		g.position = target.transform.position;
		Destroy (g.gameObject, duration);
	}

	public override void Stop (MobAnimator parent, Attackable target)
	{

	}
}
