/*
 * Fans each mob animation call out to the MobAnimator components found under this object's
 * children, so one call on the root reaches every effect and sub-animator. ManualStart must run
 * first: it stores the monster, parent and attackable and fills childAnimators, which every
 * forwarding member reads. A nested passthrough animator receives the calls and forwards them to
 * its own subtree. Walking and Running reach children only while the attackable is visible;
 * CurrentState, IsFading and FitsFloat return fixed defaults.
 */
using UnityEngine;
using System.Collections.Generic;

public class MobAnimatorSimplePassthrow : MobAnimator
{
	protected Monster monster;

	/// <summary>
	/// Appended to by ManualStart, not replaced; a repeated ManualStart adds the children again.
	/// </summary>
	List<MobAnimator> childAnimators = new List<MobAnimator>();
	
	public  override int CurrentState
	{
		get
		{
			return 0;
		}
	}

	public override void WalkType(SpellKind spell)
	{
		foreach (var o in childAnimators)
		{
			o.WalkType(spell);
		}
	}

	public override void UnderEffect(SpellKind effect, bool isUnderEffect)
	{
		foreach (var o in childAnimators)
		{
			o.UnderEffect(effect, isUnderEffect);
		}
	}
	
	public override bool SeeTarget
	{
		set {
			foreach (var o in childAnimators)
			{
				o.SeeTarget = value;
			}
		}
	}
	
	public override bool Walking
	{
		set {
            if (attackable.IsVisible())
            {
                foreach (var o in childAnimators)
                {
                    o.Walking = value;
                }
            }
		}
	}
	
	public override bool Running
	{
		set {
            if (attackable.IsVisible())
            {
                foreach (var o in childAnimators)
                {
                    o.Running = value;
                }
            }
		}
	}
	
	public override bool Idle
	{
		set {
            foreach (var o in childAnimators)
            {
                o.Idle = value;
            }
		}
	}
	
	public override bool Death
	{
		set {
			foreach (var o in childAnimators)
			{
				o.Death = value;
			}
		}
	}

	public override void Casting (SpellKind spell, bool isShooting)
	{
		foreach (var o in childAnimators)
		{
			o.Casting(spell, isShooting);
		}
	}
	
	public override void Shooting(SpellKind spell, bool isShooting, Attackable target = null)
	{
		foreach (var o in childAnimators)
		{
			o.Shooting(spell, isShooting, target);
		}
	}
	
	public override void CurrentSpell(SpellKind spell)
	{
		foreach (var o in childAnimators)
		{
			o.CurrentSpell(spell);
		}
	}

	/// <summary>
	/// Each child's animators get this as parent; animators below a nested passthrough animator
	/// are left to that animator.
	/// </summary>
	public override void ManualStart(Monster monster1, Attackable attackable1, MobAnimator parent1)
	{
		monster = monster1;
		parent = parent1;
		attackable = attackable1;
		// Only children are searched, so MobAnimators on this object itself are not included.
		for(int j=0;j<gameObject.transform.childCount;j++)
		{
			var t = gameObject.transform.GetChild(j);
			var childrens = new List<MobAnimator>();
			foreach (var found in t.GetComponentsInChildren<MobAnimator>())
			{
				if (!IsUnderNestedPassthrow(found.transform))
					childrens.Add(found);
			}
			foreach (var script in childrens)
			{
				// Each child is started with this as its parent before being added.
				script.ManualStart(monster, attackable, this);
			}
			childAnimators.AddRange(childrens);
		}
	}

	private bool IsUnderNestedPassthrow(Transform t)
	{
		// Checks the ancestors strictly between the found object and this one: for this > B
		// (passthrough) > C, C is skipped while B itself is kept.
		for (var p = t.parent; p != null && p != transform; p = p.parent)
		{
			if (p.GetComponent<MobAnimatorSimplePassthrow>() != null)
				return true;
		}
		return false;
	}
	public override void AimAt (Vector3? target)
	{
		foreach (var o in childAnimators)
		{
			o.AimAt(target);
		}
	}
	public override bool IsFading()
	{
		return false;
	}

	public override bool FitsFloat(string paramName, float value)
	{
		return false;
	}
}
