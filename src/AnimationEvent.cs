/*
 * Base for animator listeners that drive every MobAnimatorAbstractEffect on the same object.
 * Subclasses decide when to call SpellEffect, which plays or stops all cached effects for the
 * matching spell.
 */
using UnityEngine;

public abstract class AnimationEvent : MobAnimatorEmpty
{
    private MobAnimatorAbstractEffect[] animationEffects;

    public SpellKind filter;

    public void Awake()
    {
        animationEffects = GetComponents<MobAnimatorAbstractEffect>();
    }

    protected void SpellEffect(SpellKind spell, bool active, Attackable target)
    {
        // A filter of None accepts every spell; any other filter accepts only that spell.
        if (filter == SpellKind.None || filter == spell)
        {
            if (active)
            {
                foreach (var effect in animationEffects)
                {
                    effect.Play(parent, target);
                }
            }
            else
            {
                foreach (var effect in animationEffects)
                {
                    effect.Stop(parent, target);
                }
            }
        }
    }
}
