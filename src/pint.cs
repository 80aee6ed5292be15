using UnityEngine;

/// <summary>
/// A tamper-checked int, the sibling of pfloat: kept scrambled in two differently encoded copies;
/// a mismatch on read counts in JsonHelper.Hacking.
/// </summary>
public class pint
{
    private int value;
    private int random;

    internal void SetValue(int plain)
    {
        value = (plain ^ GlobalSetup.pintRandom1) + GlobalSetup.pintRandom2;
        random = (plain + GlobalSetup.pintRandom3) ^ GlobalSetup.pintRandom4;
    }

    internal int GetValue()
    {
        int result = (value - GlobalSetup.pintRandom2) ^ GlobalSetup.pintRandom1;
        if (result != (random ^ GlobalSetup.pintRandom4) - GlobalSetup.pintRandom3)
        {
            JsonHelper.Hacking++;
        }
        return result;
    }

    public override string ToString()
    {
        return GetValue().ToString();
    }

    public pint Clone()
    {
        return (pint)GetValue();
    }

    public static implicit operator pint(int x)
    {
        pint result = new pint();
        result.SetValue(x);
        return result;
    }

    public static implicit operator int(pint x)
    {
        return x == null ? 0 : x.GetValue();
    }
}
