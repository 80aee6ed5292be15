/// <summary>
/// Seven states numbered 0 to 6; Unlock, at 0, is the default.
/// </summary>
public enum UnlockButtonState
{
    Unlock,
    UnlockNoMoney,
    Upgrade,
    UpgradeNoMoney,
    LockedReqs,
    LockedReqsAll,
    MaxLevel
}
