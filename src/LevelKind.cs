/// <summary>
/// A level belongs either to a campaign or is endless.
/// </summary>
public enum LevelKind
{
    Campaign,
    Endless
}
