/// <summary>
/// Message type tags; Msg is zero, the default of an unset field.
/// </summary>
public enum MsgType
{
    Msg,
    Join,
    MGame,
    GArt,
    LWin,
    CDone,
    UUnlock,
    SUnlock,
    BUnlock
}
