/// <summary>
/// Spell moves only among Idle, Casting and Cooldown; the other four values are never set there.
/// </summary>
public enum SpellState
{
    Idle, Casting, Cooldown, Locked, Unlocked, Researching, Researched
}
