/// <summary>
/// Two range classes, Melee (0) and Ranged (1).
/// </summary>
public enum SpellRange
{
    Melee, Ranged
}
