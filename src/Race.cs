/// <summary>
/// The numbers are explicit from zero to five, so reordering the names keeps their values.
/// </summary>
public enum Race
{
    None = 0, Human = 1, Nature = 2, Aliens = 3, Neutral = 4, Effects = 5
}
