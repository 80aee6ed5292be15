/*
 * Fires the effects once per shot, when the animator float named by eventName rises above limit.
 */
using System;
using UnityEngine;

public class AnimationEventCurve : AnimationEvent
{
    public string eventName;
    public float limit;

    private bool received = false;
    private SpellKind lastSpell;

    private void Start()
    {
        if (eventName == string.Empty)
        {
            throw new Exception("EventName not set on " + name);
        }
    }

    /// <summary>
    /// A shooting cast re-arms the trigger and remembers which spell to report.
    /// </summary>
    public override void Casting(SpellKind spell, bool isShooting)
    {
        base.Casting(spell, isShooting);
        lastSpell = spell;

        if (isShooting)
        {
            received = false;
        }
    }

    /// <summary>
    /// Until triggered, each frame at or below limit stops the effects. The first frame above limit
    /// plays them and latches until the next shooting cast.
    /// </summary>
    private void Update()
    {
        if (!received)
        {
            var time = parent.GetFloat(eventName);
            if (time > limit)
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
