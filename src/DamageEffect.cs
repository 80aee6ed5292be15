using System;

/// <summary>
/// Single bits are the damage visuals; StealUnitEffect stays the highest so a real damage visual wins in Attackable.CrossDamageEffect.
/// </summary>
[Flags]
public enum DamageEffect
{
    None = 0,
    Blood = 1,
    Sparks = 2,
    Fire = 4,
    StealUnitEffect = 8,
    AnyDamage = Blood | Sparks | Fire,
    Any = AnyDamage | StealUnitEffect
}
