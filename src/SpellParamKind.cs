/// <summary>
/// Names double as localization keys in Spell.GetPopupParam, so renaming one changes its label
/// lookup.
/// </summary>
public enum SpellParamKind
{
    AttackDamage, AttackRange, AttackRange2, CastTime, CooldownDelay, Duration, EffectDuration, EffectPower, Special1, SplashAttackDamage, SplashAttackRadius, SplashMaxMonsterCount
}
