/*
 * Plays the effects while a cast reports shooting and stops them otherwise.
 */
using UnityEngine;

public class AnimationEventCast : AnimationEvent
{
    public override void Casting(SpellKind spell, bool isShooting)
    {
        SpellEffect(spell, isShooting, null);
    }
}
