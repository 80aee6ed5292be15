/*
 * Takes an enemy unit out of play: it plays the effect animation, disables the unit's AI, stops it
 * and flies it off, destroying it when the flight ends, then applies the base hit. The target must
 * have a monster.
 */
using UnityEngine;

public class StealUnit : AttackSpell
{
	public override bool WantsTarget { get { return true; } }
	
	public override TouchInputKind RequiresTouchInput { get { return TouchInputKind.Attackable; } }

	public override bool RequiresCaster { get { return false; } }

	protected internal override void Effect(Vector3 casterPosition, Vector3 targetPosition, Attackable theTarget)
	{
		theTarget.monster.animator.UnderEffect(animatorSpellKind, true);
		theTarget.ai.Disable();
		theTarget.graphTraveler.StopMove();
		theTarget.graphTraveler.FlyAndDelegate(1, 3, () =>
		{
			theTarget.monster.Destroy();
		});

		base.Effect(casterPosition, targetPosition, theTarget);
	}
}
