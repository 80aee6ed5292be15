/// <summary>
/// A monster's state; Idle, being zero, is an unset field's default.
/// </summary>
public enum MonsterState
{
    Idle = 0, Walk, Casting, Death
}
