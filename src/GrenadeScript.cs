using UnityEngine;

/// <summary>
/// Splash damage around the landing point to the caster's enemies of the spell's categories, with
/// the spell's knockback.
/// </summary>
public class GrenadeScript : AbstractGrenadeScript
{
	protected override void Effect(SpellLevelConfig config, PlayerClass casterPlayer)
	{
		AttackSpell.EffectSplash(transform.position, transform.rotation, null, config, null, casterPlayer, a => config.FitCategory(casterPlayer, a) && a.IsAlive());
	}
}
