/// <summary>
/// Smoke at the landing point: units within EffectPower of it are hidden for EffectDuration, once
/// the smoke has spread after Special1 seconds.
/// </summary>
public class SmokeGrenadeScript : AbstractGrenadeScript
{
	protected override void Effect(SpellLevelConfig config, PlayerClass casterPlayer)
	{
		The.gameLogic.AddInvisibleRegion(transform.position, config.EffectPower, config.EffectDuration, config.Special1);
	}
}
