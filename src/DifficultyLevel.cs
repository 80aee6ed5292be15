/// <summary>
/// Difficulties Easy to Insane are one to four, Random is five, and None is zero.
/// </summary>
public enum DifficultyLevel
{
    None = 0,
    Easy = 1, Normal = 2, Hard = 3, Insane = 4,
    Random = 5
}
