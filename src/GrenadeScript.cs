/// <summary>
/// The splash grenade's script (GrenadeSpell, DropTheBombSpell, CallTheBombScript): on landing, the spell's splash around it.
/// </summary>
public class GrenadeScript : AbstractGrenadeScript
{
	protected override void Effect(SpellLevelConfig config, PlayerClass casterPlayer)
	{
		AttackSpell.EffectSplash(transform.position, transform.rotation, null, config, null, casterPlayer, a => a.IsAlive());
	}
}
