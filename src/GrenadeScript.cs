using UnityEngine;

/// <summary>
/// The thrown grenade of GrenadeSpell and CallTheBombScript: the spell's splash where it lands.
/// </summary>
public class GrenadeScript : AbstractGrenadeScript
{
	protected override void Effect(SpellLevelConfig config, PlayerClass casterPlayer)
	{
		AttackSpell.EffectSplash(transform.position, Quaternion.identity, null, config, null, casterPlayer, a => config.FitCategory(casterPlayer, a));
	}
}
