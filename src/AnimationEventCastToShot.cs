using UnityEngine;

/// <summary>
/// Starts effects when a cast begins shooting. Shooting notifications both start and stop them and
/// pass the shot's target along.
/// </summary>
class AnimationEventCastToShot : AnimationEvent
{
    public override void Casting(SpellKind spell, bool isShooting)
    {
        if (isShooting)
            SpellEffect(spell, isShooting, null);
    }

    public override void Shooting(SpellKind spell, bool isShooting, Attackable target)
    {
        SpellEffect(spell, isShooting, target);
    }
}
