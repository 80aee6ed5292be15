/*
 * A spell that needs neither a target nor a caster and accepts no victim. Casting it sets the
 * owning player's vision from the x coordinate of that player's default target.
 */
using UnityEngine;

internal class Explore : Spell
{
	public override bool WantsTarget
	{
		get
		{
			return false;
		}
	}

	public override bool RequiresCaster
	{
		get
		{
			return false;
		}
	}
	
	public override bool CanBeTargeted(Attackable victim)
	{
		return false;
	}

	protected internal override void Effect(Vector3 casterPosition, Vector3 targetPosition, Attackable theTarget)
	{
		player.Vision.SetVision(player.DefaultTarget.transform.position.x);
	}

	internal override bool IsBetterTarget(Attackable a, Attackable b)
	{
		return false;
	}
}
