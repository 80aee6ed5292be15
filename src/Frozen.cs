/*
 * A freeze buff that slows its owner's graph movement with a speed modifier and removes that
 * modifier again when it expires.
 */
using UnityEngine;

/// <summary>
/// Slows (or, with power 0, stops) the owner for a while; a second freeze only prolongs the first.
/// </summary>
public class Frozen : Buff
{
    private mfloat.Modifier modifier;

    public static bool TryAddBuff(Frozen prefab, float effectPower, float duration, Attackable owner, BuffType type, PlayerClass attacker)
    {
        // An owner without a graph traveller has no speed to slow, so it is never frozen.
        if (owner.graphTraveler == null)
            return false;
        var existing = (Frozen)owner.buffs.GetFirstBuff(type);
        if (existing != null)
        {
            // Both ends move together so the buff and the modifier expire at once. The new power
            // is ignored, and a shorter duration can also shorten the freeze: 5 s left, refrozen
            // for 2 s, leaves 2 s.
            existing.expireTime = existing.modifier.endTime = Time.time + duration;
            return false;
        }
        var instance = Instantiate(prefab) as Frozen;
        instance.ManualStart(owner, attacker);
        instance.type = type;
        instance.expireTime = Time.time + duration;
        instance.FollowOwner(instance.transform, owner);
        instance.modifier = owner.graphTraveler.AddSpeedModifier(effectPower, duration);
        owner.AddBuff(instance);
        return true;
    }

    internal override void OnExpired()
    {
        owner.graphTraveler.Speed.RemoveModifier(modifier);
        base.OnExpired();
    }
}
