/*
 * Records the current walk type. When walking turns on or off, plays or stops the effects for that
 * walk type if it passes walkFilter.
 */
using UnityEngine;

public class AnimationEventWalk : AnimationEvent
{
    public SpellKind walkFilter;
    private SpellKind currentWalk = SpellKind.None;

    public override void WalkType(SpellKind spell)
    {
        currentWalk = spell;
    }

    public override bool Walking
    {
        set
        {
            if (walkFilter == SpellKind.None || walkFilter == currentWalk)
                SpellEffect(currentWalk, value, null);
            // The value is always forwarded to the base setter, whether or not the filter matched.
            base.Walking = value;
        }
    }
}
