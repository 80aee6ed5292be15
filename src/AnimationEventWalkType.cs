/*
 * Plays effects when the walk type matches the filter. Any other walk type stops the effects of
 * the spell recorded at the last match.
 */
using UnityEngine;

public class AnimationEventWalkType : AnimationEvent
{
    private SpellKind emittingSpell = SpellKind.None;

    public override void WalkType(SpellKind spell)
    {
        if (filter == SpellKind.None || filter == spell)
        {
            emittingSpell = spell;
            SpellEffect(spell, true, null);
        }
        else
        {
            SpellEffect(emittingSpell, false, null);
        }
    }
}
