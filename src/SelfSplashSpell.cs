/*
 * An attack whose splash is centred on the caster's own position instead of the aimed point.
 */
using UnityEngine;

class SelfSplashSpell : AttackSpell
{
	public override bool RequiresCaster { get { return true; } }

	protected internal override void Effect(Vector3 casterPosition, Vector3 targetPosition, Attackable theTarget) {
		base.Effect(casterPosition, caster.Position, theTarget);
	}
}
