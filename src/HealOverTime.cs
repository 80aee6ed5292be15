/*
 * Turns the total heal into a per-second rate once at start, then adds rate × frame time to the
 * owner while it lives; the owner's death removes the buff.
 */
using UnityEngine;

/// <summary>
/// Heals effectPower in total, spread evenly over the duration.
/// </summary>
public class HealOverTime : Buff
{
    private float healPerSecond;

    public bool ManualStart(float effectPower, float duration, Attackable owner, BuffType type)
    {
        // Rejecting a non-positive duration keeps the rate division below from dividing by zero.
        if (!Attackable.IsAlive(owner) || duration <= 0)
            return false;
        ManualStart(owner, null);
        this.type = type;
        expireTime = Time.time + duration;
        // Example: effectPower 30 over duration 6 gives 5 HP per second.
        healPerSecond = effectPower / duration;
        FollowOwner(transform, owner);
        return true;
    }

    internal override void ManualUpdate()
    {
        if (owner.IsAlive())
            owner.AddHP(healPerSecond * Time.deltaTime);
    }

    internal override void OnOwnerDied()
    {
        owner.buffs.RemoveBuff(this);
    }
}
