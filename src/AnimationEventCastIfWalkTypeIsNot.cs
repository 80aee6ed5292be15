/*
 * Records the latest walk type. Cast notifications reach the effects only while that walk type
 * differs from walkingType.
 */
using UnityEngine;

class AnimationEventCastIfWalkTypeIsNot : AnimationEvent
{

    public SpellKind walkingType = SpellKind.None;
    private SpellKind currentWalkType = SpellKind.None;

    public override void WalkType(SpellKind spell)
    {
        currentWalkType = spell;
        base.WalkType(spell);
    }

    public override void Casting(SpellKind spell, bool isShooting)
    {
        if (currentWalkType != walkingType)
        {
            SpellEffect(spell, isShooting, null);
        }
    }
}
