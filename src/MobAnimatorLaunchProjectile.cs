/*
 * Spawns a projectile toward the target on each Play when there is a target; Stop does nothing.
 */
using UnityEngine;

public class MobAnimatorLaunchProjectile : MobAnimatorAbstractEffect
{
	public Projectile rocketPrefab;
	public SoundPool hitSound;
	public float speed;
	public bool keepProjectile;
	public Vector3 defaultOffset;
	public Vector3 initialProjectileSpeed = Vector3.zero;

    internal Spell spell;

    public override void Play(MobAnimator parent, Attackable target)
    {
        if (target != null)
        {
            Projectile r = Instantiate(rocketPrefab) as Projectile;
            Vector3 position = transform.position;
            // While the owner is hidden, the launch point falls back to the owner's position plus
            // defaultOffset, which is applied in world axes without rotation.
            if (!parent.GetAttackable().IsVisible())
            {
                position = parent.GetAttackable().transform.position + defaultOffset;
            }
            // initialProjectileSpeed is given in the owner's local frame and turned into world
            // space by its rotation; spell and a random hit sound are handed on unchanged.
            r.ManualStart(position, target.hitTarget, speed, target, hitSound.GetRandomSound(), keepProjectile, spell, parent.GetAttackable().transform.rotation*initialProjectileSpeed);
        }
    }

	public override void Stop (MobAnimator parent, Attackable target)
	{
		
	}
}
