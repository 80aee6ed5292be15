/// <summary>
/// Languages the game knows, with All first as value zero.
/// </summary>
public enum Language
{
    All,
    English,
    Russian,
    Chinese
}
