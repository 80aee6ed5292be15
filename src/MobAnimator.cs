/*
 * Base for components that turn gameplay calls into monster animation: subclasses receive casting,
 * shooting, movement, aiming and death notifications and can expose float parameters. ManualStart
 * stores the attackable and an optional parent animator so that nested animators can be chained.
 */
using UnityEngine;

public abstract class MobAnimator : Script
{
	protected MobAnimator parent;
	protected Attackable attackable;
	
	public virtual void ManualStart(Monster monster, Attackable attackable1, MobAnimator parent1)
	{
		parent = parent1;
		attackable = attackable1;
	}
	
	/// <summary>
	/// Walks up the parents until one has an attackable; returns null if none has.
	/// </summary>
	public Attackable GetAttackable()
	{
		if (attackable != null)
			return attackable;
		else if (parent != null)
			return parent.GetAttackable();
		return null;
	}

	public abstract int CurrentState { get; }
	
	public abstract void Casting(SpellKind spell, bool isShooting);
	
	public abstract void Shooting(SpellKind spell, bool isShooting, Attackable target = null);
	
	public abstract void CurrentSpell(SpellKind spell);
	
	public abstract void WalkType(SpellKind spell);
	
	public abstract void UnderEffect(SpellKind effect, bool isUnderEffect);
	
	public abstract bool SeeTarget { set; }

	public abstract bool Walking { set; }
	
	public abstract bool Running { set; }

	public abstract bool Idle { set; }

	public abstract bool Death { set; }

	public virtual bool IsFading()
	{
		return false;
	}

	public abstract void AimAt(Vector3? target);
	
	public abstract bool FitsFloat(string paramName, float value);

	public virtual float GetFloat(string s) { return 0; }

	public virtual float GetFloat(int hash) { return 0; }
}
