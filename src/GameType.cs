/// <summary>
/// Game types; Unknown shares None's zero and the rest count up from one.
/// </summary>
public enum GameType
{
    None = 0,
    Unknown = None,
    Campaign,
    Skirmish,
    Dev,
    Network,
    AfterNetwork
}
