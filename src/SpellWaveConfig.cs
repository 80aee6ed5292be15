/*
 * Holds a serializable spell kind together with a start time and an interval, all set through the
 * constructor.
 */
using System;
[Serializable]
public class SpellWaveConfig
{
    public SpellWaveConfig(SpellKind spellKind, float startTime, float interval)
    {
        this.SpellKind = spellKind;
        this.StartTime = startTime;
        this.Interval = interval;
    }
    public float Interval;

    public SpellKind SpellKind;


    public float StartTime;
}
