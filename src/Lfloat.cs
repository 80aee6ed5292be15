/*
 * Computes per-level numbers. A Curve yields a linear bonus only inside its inclusive level range
 * and, if it has one, its difficulty. An lfloat adds a quadratic in (level - 1) to the sum of its
 * curves, while an nfloat returns the first curve that covers the level. When no difficulty is
 * passed, both read Session.sessionPlayer.DifficultyLevel. The quadratic's coefficients are stored
 * through the public static constants, so changing those constants changes every existing lfloat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Curve
{
    public int from;
    public int to;
    public float add; // amount gained after adding tech or creating first building
    public float addPerLevel; // value per level

    /// <summary>
    /// Null makes the curve apply at every difficulty. Otherwise it applies only when the requested
    /// difficulty equals this one.
    /// </summary>
    public DifficultyLevel? difficultyLevel;

    public Curve(int from, int to, float add, float addPerLevel = 0)
    {
        this.from = from;
        this.to = to;
        this.add = add;
        this.addPerLevel = addPerLevel;
        difficultyLevel = null;
    }

    public Curve(DifficultyLevel difficultyLevel, int from, int to, float add, float addPerLevel = 0)
    {
        this.from = from;
        this.to = to;
        this.add = add;
        this.addPerLevel = addPerLevel;
        this.difficultyLevel = difficultyLevel;
    }

    public float GetValue(int level, DifficultyLevel difficultyLevel1)
    {
        if (from <= level && level <= to && (difficultyLevel == null || difficultyLevel.Value == difficultyLevel1))
        {
            // With from 2, to 5, add 10 and addPerLevel 4, level 4 gives 10 + 2 * 4 = 18. Level 6
            // falls outside the range and gives 0.
            return add + (level - from) * addPerLevel;
        }
        return 0;
    }

    public int? GetNullableValue(int level, DifficultyLevel difficultyLevel1)
    {
        if (from <= level && level <= to && (difficultyLevel == null || difficultyLevel.Value == difficultyLevel1))
        {
            // The cast truncates toward zero, so 18.7 becomes 18. Null, not 0, marks a level or
            // difficulty the curve does not cover.
            return (int)(add + (level - from) * addPerLevel);
        }
        return null;
    }
}

public class lfloat : List<Curve>
{
    public static float lfloatA1 = -2.345f;
    public static float lfloatA2 = 16.865f;
    public static float lfloatB1 = 1.6976f;
    public static float lfloatB2 = -4.35f;
    public static float lfloatC1 = 0.3112f;
    public static float lfloatC2 = 234.9898f;

    /// <summary>
    /// Each field holds a coefficient after EncodeA, EncodeB or EncodeC. They are decoded again on
    /// every GetValue call.
    /// </summary>
    private float a;
    private float b;
    private float c;

    public lfloat(IEnumerable<Curve> values) : base(values)
    {
        a = EncodeA(0);
        b = EncodeB(0);
        c = EncodeC(0);
    }

    public lfloat(lfloat lf) : base(lf)
    {
        a = lf.a;
        b = lf.b;
        c = lf.c;
    }

    public lfloat(float _a, float _b, float _c = 0)
    {
        a = EncodeA(_a);
        b = EncodeB(_b);
        c = EncodeC(_c);
    }

    public lfloat()
    {
        a = EncodeA(0);
        b = EncodeB(0);
        c = EncodeC(0);
    }

    private static float EncodeC(float x) { return x * lfloatC1 + lfloatC2; }
    private static float DecodeC(float x) { return (x - lfloatC2) / lfloatC1; }

    private static float EncodeB(float x) { return x * lfloatB1 + lfloatB2; }
    private static float DecodeB(float x) { return (x - lfloatB2) / lfloatB1; }

    private static float EncodeA(float x) { return x * lfloatA1 + lfloatA2; }
    private static float DecodeA(float x) { return (x - lfloatA2) / lfloatA1; }

    public static float GetValue(lfloat a, int level)
    {
        if (a == null)
        {
            return 0;
        }
        return a.GetValue(level);
    }

    public static int GetIntValue(lfloat a, int level)
    {
        if (a == null)
        {
            return 0;
        }
        return a.GetIntValue(level);
    }

    public float GetValue(int level, DifficultyLevel? df = null)
    {
        float sum = 0;
        foreach (var curve in this)
        {
            sum += curve.GetValue(level, df != null ? df.Value : Session.sessionPlayer.DifficultyLevel);
        }

        // With decoded coefficients 2, 3 and 0.5 and no curves, level 3 gives 2 + 3 * 2 + 0.5 * 4
        // = 10. Level 1 gives only the first coefficient plus the curves.
        return DecodeA(a) + DecodeB(b) * (level - 1) + DecodeC(c) * (level - 1) * (level - 1) + sum;
    }

    public static lfloat Clone(lfloat original)
    {
        if (original == null)
        {
            return null;
        }
        return original.Clone();
    }

    public lfloat Clone()
    {
        // The copy constructor builds a new list holding the same Curve objects, so editing a
        // curve through the clone also changes the original.
        return new lfloat(this) { a = a, b = b, c = c };
    }

    public int GetIntValue(int level, DifficultyLevel? df = null)
    {
        return GetValue(level, df).CeilToInt();
    }

    public static float ApplyKoef(lfloat param, float koef, int level, int maxLevel)
    {
        // Default level 1
        float value = level >= maxLevel ? koef * level : (level <= 0 ? koef / 2 * (level - 1) : koef * (level - 1));
        return GetValue(param, level) + GetValue(param, 1) * value;
    }

    /// <summary>
    /// A plain float becomes a constant with no curves and zero linear and square terms, so 5f
    /// yields 5 at every level.
    /// </summary>
    public static implicit operator lfloat(float x)
    {
        return new lfloat()
                   {
                       a = EncodeA(x),
                       b = EncodeB(0),
                       c = EncodeC(0)
                   };
    }
}

public class nfloat : List<Curve>
{
    public nfloat()
    {
    }

    /// <summary>
    /// Curves are scanned in list order and the first non-null value is returned, so an earlier
    /// overlapping curve hides later ones. The result is null when no curve covers the level at the
    /// session player's difficulty.
    /// </summary>
    public int? GetIntValue(int level)
    {
        foreach (var c in this)
        {
            var value = c.GetNullableValue(level, Session.sessionPlayer.DifficultyLevel);
            if (value != null)
            {
                return value;
            }
        }
        return null;
    }
}
