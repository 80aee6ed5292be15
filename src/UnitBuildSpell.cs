using UnityEngine;

/// <summary>
/// Builds one unit of monsterKind at the side's spawn: the cast time is the build time.
/// </summary>
public class UnitBuildSpell : Spell
{
    public delegate void MonsterSpawnDelegate(Monster monster);

    public MonsterKind monsterKind;
    public MonsterSpawnDelegate monsterDelegate;

    /// <summary>
    /// Every build spell has the kind BuildUnit, and a container holds one per unit kind.
    /// </summary>
    public override bool AllowDuplication { get { return true; } }

    public override bool WantsTarget { get { return false; } }

    public override bool RequiresCaster { get { return false; } }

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
        Monster m = player.BuildMonsterRaw(monsterKind);
        if (m != null && monsterDelegate != null)
            monsterDelegate(m);
    }
}
