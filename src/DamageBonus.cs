/*
 * Maps unit categories to damage numbers. GetBonus returns the value of the first entry whose key
 * shares any flag bit with the target category, or the given default if none does, and Clone
 * builds a new DamageBonus from this one.
 */
using UnityEngine;

public class DamageBonus : Map<UnitCategory, float>
{
    public DamageBonus(Map<UnitCategory, float> b) : base(b) {}
    public DamageBonus() {}

    public float GetBonus(UnitCategory targetCategory, float defaultValue)
    {
        foreach (var c in this)
        {
            if ((targetCategory & c.Key) != 0)
                return c.Value;
        }
        return defaultValue;
    }

    public DamageBonus Clone()
    {
        return new DamageBonus(this);
    }

    public override string ToString()
    {
        var result = string.Empty;
        foreach (var c in this)
        {
            result += c.Key + " - " + c.Value + "\n";
        }
        return result;
    }
}
