using UnityEngine;

/// <summary>
/// A spell without target or effect of its own: the cast time, then the cooldown.
/// </summary>
public class SimpleSpell : Spell
{
    public override bool WantsTarget { get { return false; } }

    public override bool RequiresCaster { get { return true; } }

    public override bool CanBeTargeted(Attackable victim)
    {
        return false;
    }

    internal override bool IsBetterTarget(Attackable a, Attackable b)
    {
        return false;
    }

    protected internal override void Effect(Vector3 casterPosition, Vector3 targetPosition, Attackable theTarget)
    {
    }
}
