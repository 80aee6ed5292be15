/// <summary>
/// Wood and Crystal are pinned to 0 and 1; later values count upward.
/// </summary>
public enum ResourceType
{
    Wood = 0, Crystal = 1, Gold, Energy, Ruby, Life, Star, Gift, PremiumAccount
}
