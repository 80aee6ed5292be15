/// <summary>
/// Three target choices; Enemy, being 0, is the default value.
/// </summary>
public enum SpellTarget
{
    Enemy, OnEnemy, OnFriend
}
