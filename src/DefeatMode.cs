/// <summary>
/// What follows a defeat; None is the first value, zero.
/// </summary>
public enum DefeatMode
{
    None, Resurrect, HeroDeath, Restart
}
