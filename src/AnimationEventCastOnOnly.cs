using UnityEngine;

/// <summary>
/// Starts effects when a cast begins shooting; a cast notification never stops them.
/// </summary>
public class AnimationEventCastOnOnly : AnimationEvent
{
    public override void Casting(SpellKind spell, bool isShooting)
    {
        if (isShooting)
            SpellEffect(spell, isShooting, null);
    }
}
