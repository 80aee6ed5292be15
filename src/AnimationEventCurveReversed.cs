/*
 * Fires the effects once per shot, when the animator float named by eventName is at or below limit
 * while the animator is in the state named animationName.
 */
using System;
using UnityEngine;

class AnimationEventCurveReversed : AnimationEvent
{
    public string eventName = string.Empty;
    public float limit;
    public string animationName = string.Empty;

    private bool received = false;
    private SpellKind lastSpell;

    private void Start()
    {
        if (eventName == string.Empty)
        {
            throw new Exception("EventName not set on " + name);
        }
    }

    public override void Casting(SpellKind spell, bool isShooting)
    {
        base.Casting(spell, isShooting);
        lastSpell = spell;

        if (isShooting)
        {
            received = false;
        }
    }

    private void Update()
    {
        // Nothing happens while parent is null. The state is matched by comparing its hash with
        // Animator.StringToHash of animationName, and each non-matching frame stops the effects.
        if (!received && parent != null)
        {
            var time = parent.GetFloat(eventName);
            if (time <= limit && parent.CurrentState == Animator.StringToHash(animationName))
            {
                SpellEffect(lastSpell, true, null);
                received = true;
            }
            else
            {
                SpellEffect(lastSpell, false, null);
            }
        }
    }
}
