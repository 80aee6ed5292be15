/// <summary>
/// The category of a kind value; level-up and win shares use None.
/// </summary>
public enum KindKind
{
    None = 0,
    Monster,
    Spell,
    Building,
    Artifact
}
