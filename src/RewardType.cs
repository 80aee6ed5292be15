/// <summary>
/// Reward categories; RUBIES is zero, the default of an unset field.
/// </summary>
public enum RewardType
{
    RUBIES, STARS, GOLD, LIFE, ITEM
}
