using UnityEngine;

/// <summary>
/// Plays effects on the shot event with the target, and stops them when isShooting is false.
/// </summary>
public class AnimationEventShot : AnimationEvent
{
    public override void Shooting(SpellKind spell, bool isShooting, Attackable target)
    {
        SpellEffect(spell, isShooting, target);
    }
}
