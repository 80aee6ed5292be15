/// <summary>
/// None, value zero, means no track, and Music.RestorePrevious skips it.
/// </summary>
public enum MusicTrackKind
{
    None = 0,
    Initial,
    HumanSmallest,
    HumanMedium,
    Human,
    Nature,
    Aliens,
    UpgradeScreen,
    Winner,
    Loser
}
