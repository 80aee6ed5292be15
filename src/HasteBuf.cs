using UnityEngine;

/// <summary>
/// Multiplies the owner's speed by effectPower for the duration; attacks do not end it.
/// </summary>
public class HasteBuf : Buff
{
    private mfloat.Modifier modifier;

    public void ManualStart(float effectPower, float duration, Attackable owner, BuffType type, PlayerClass caster)
    {
        ManualStart(owner, caster);
        this.type = type;
        expireTime = Time.time + duration;
        modifier = owner.graphTraveler.AddSpeedModifier(effectPower, duration);
        FollowOwner(transform, owner);
    }

    internal override void OnExpired()
    {
        owner.graphTraveler.Speed.RemoveModifier(modifier);
        base.OnExpired();
    }
}
