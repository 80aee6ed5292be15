/// <summary>
/// Gift kinds; LIFE is the only member, so its value is zero.
/// </summary>
public enum GiftType
{
    LIFE
}
