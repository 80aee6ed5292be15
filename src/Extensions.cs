/// <summary>
/// Set on a pfloat only forwards the value to its SetValue.
/// </summary>
public static class Extensions
{
    public static void Set(this pfloat p, float value)
    {
        p.SetValue(value);
    }
}
