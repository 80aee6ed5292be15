/// <summary>
/// Eight states numbered 0 to 7 in order; Normal, at 0, is the default.
/// </summary>
public enum UIStatus
{
    Normal,
    BuildingMode,
    UpgradeMode,
    WaitForSpellTarget,
    Popup,
    RemovedGameGui,
    Off,
    Null
}
