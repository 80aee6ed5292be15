/*
 * Starts particles on Play only while the owner is visible, emitting emits particles at once or
 * playing continuously when emits is 0; Stop halts the system.
 */
using UnityEngine;

public class MobAnimatorParticles : MobAnimatorAbstractEffect
{
	public int emits;
	
	public override void Play (MobAnimator parent, Attackable target)
	{
		// Unity's equality reports a destroyed component as null, so calls on a destroyed effect
		// return early.
		if (this == null)
		{
			return;
		}
		var r = parent.GetAttackable();
		if (r != null)
		{
			if (r.IsVisible())
			{
				if (particleSystem != null)
				{
					if (emits != 0)
					{
						particleSystem.Emit(emits);
					}
					else
					{
						particleSystem.Play();
					}
				}
				else
				{
					Debug.LogError("MobAnimatorParticles dobavlen na objekt na kotorom net particleSystem");
				}
			}
		}
	}
	
	public override void Stop(MobAnimator parent, Attackable target)
	{
		if (this == null)
		{
			return;
		}
		if (particleSystem != null)
		{
			particleSystem.Stop();
		}
		else
		{
			Debug.LogError("Pochemu-to particle system = null in " + name);
			// Logs every ancestor's name to locate the object in the hierarchy.
			for(var a = transform.parent; a != null; a = a.parent)
			{
				Debug.LogError("in " + a.name);
			}
		}
	}
}
