/// <summary>
/// Unity QualitySettings level indices: cast to and from int, saved and looped over, so they stay contiguous.
/// </summary>
public enum Quality
{
    Fastest = 0,
    Mobile = 1,
    Fast = 2,
    Simple = 3,
    Good = 4,
    Beautiful = 5,
    Fantastic = 6
}
