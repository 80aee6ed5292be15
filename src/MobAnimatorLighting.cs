/*
 * Shows a lightning bolt to the target for duration seconds, reusing one bolt instance across
 * repeated plays.
 */
using UnityEngine;
using System.Collections;

public class MobAnimatorLighting : MobAnimatorAbstractEffect {
	public LightningBolt LightningBolt;
	public float duration = 0.2f;

	LightningBolt boltScript;
	public override void Play (MobAnimator parent, Attackable target = null)
	{
		if (target == null)
		{
			return;
		}
		// The bolt is created lazily as a child of this object and kept until DestroyAfter removes
		// it.
		if (boltScript == null)
		{
			var l = Instantiate(LightningBolt.transform, transform.position, Quaternion.identity) as Transform;
			l.parent = this.transform;
			boltScript = l.GetComponent<LightningBolt>();
		}
		// When the target is the owner itself, the bolt gets a (0, 20, 0) vector instead of zero.
		boltScript.ManualStart(target.hitTarget.transform, target == parent.GetAttackable() ? new Vector3(0, 20, 0) : Vector3.zero);
        // Restarting the coroutine by name resets the countdown, so plays closer together than
        // duration keep the same bolt alive.
        StopCoroutine("DestroyAfter");
        StartCoroutine ("DestroyAfter");
    }

    IEnumerator DestroyAfter ()
    {
        yield return new WaitForSeconds (duration);
        // Waits two more frames after duration before destroying; clearing boltScript makes the
        // next Play create a fresh bolt.
        yield return null;
        yield return null;
        if (boltScript != null)
        {
            Destroy (boltScript.gameObject);
            boltScript = null;
        }
    }

    public override void Stop (MobAnimator parent, Attackable target = null)
    {
		
    }

}
