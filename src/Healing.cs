using UnityEngine;

/// <summary>
/// The hero's self-heal (med pack): heals the target, or else the caster, by AttackDamage.
/// </summary>
public class Healing : Spell
{
    /// <summary>
    /// Set by the first heal of the app session; the tutorial levels stop teaching healing then.
    /// </summary>
    public static bool wereUsed;

    public override bool WantsTarget
    {
        get { return false; }
    }

    public override bool RequiresCaster
    {
        get { return true; }
    }

    public override bool CanBeTargeted(Attackable victim)
    {
        return victim == caster;
    }

    internal override bool IsBetterTarget(Attackable a, Attackable b)
    {
        return false;
    }

    protected internal override void Effect(Vector3 casterPosition, Vector3 targetPosition, Attackable theTarget)
    {
        wereUsed = true;
        (theTarget != null ? theTarget : caster).AddHP(config.AttackDamage);
    }
}
