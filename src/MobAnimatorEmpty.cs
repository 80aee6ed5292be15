/*
 * No-op animator: every notification is ignored, the state is 0, FitsFloat is false and GetFloat
 * returns 0. The shown subclasses build on it and override only the members they need.
 */
using UnityEngine;

public class MobAnimatorEmpty : MobAnimator
{
	public override int CurrentState
	{
		get { return 0; }
	}

	public override void Casting(SpellKind spell, bool isShooting)
	{

	}

	public override void Shooting(SpellKind spell, bool isShooting, Attackable target = null)
	{

	}
	
	public override void CurrentSpell(SpellKind spell)
	{
	
	}
	
	public override void WalkType(SpellKind spell)
	{

	}
	
	public override void UnderEffect(SpellKind effect, bool isUnderEffect)
	{

	}

	public override bool SeeTarget { set {} }

	public override bool Walking { set {} }

	public override bool Running { set {} }

	public override bool Idle { set {} }

	public override bool Death { set {} }

	public override void AimAt(Vector3? target) { }

	public override bool FitsFloat(string paramName, float value)
	{
		return false;
	}

	/// <summary>
	/// Only the string overload is overridden; the int overload falls back to the base, which also
	/// returns 0.
	/// </summary>
	public override float GetFloat(string s)
	{
		return 0;
	}
}
