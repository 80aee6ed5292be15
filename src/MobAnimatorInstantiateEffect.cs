using UnityEngine;

public class MobAnimatorInstantiateEffect : MobAnimatorAbstractEffect
{
	public Transform effectPrefab;
	public float duration;

	public override void Play (MobAnimator parent, Attackable target)
	{
		// The copy is placed at the target, if there is one, and destroyed after duration seconds,
		// so Stop has nothing to clean up.
		var g = Instantiate(effectPrefab) as Transform;
		Destroy (g.gameObject, duration);
		if (target != null)
			g.position = target.transform.position;
	}

	public override void Stop (MobAnimator parent, Attackable target)
	{

	}
}
