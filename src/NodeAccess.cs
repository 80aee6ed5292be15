/// <summary>
/// Node access levels; All, value zero, is an unset field's default.
/// </summary>
public enum NodeAccess
{
    All = 0, OnlyMobs, None
}
