/// <summary>
/// Settings of one SkirmishAI; the intervals are seconds between its coroutine passes.
/// </summary>
public class SkirmishConfig
{
    public float InitialTier;
    public float MaxAllowedTier = float.MaxValue;
    /// <summary>
    /// Target ratio of max wood income to max crystal income (the campaigns use 250/98).
    /// </summary>
    public float WoodCrystalsRatio = 250f / 98f;
    public float UnitPriorityCheckInterval;
    public float GoalImplementorInterval;
    public float StrategyCheckInterval;
    public float NextTierCheckInterval;
    /// <summary>
    /// Seconds after a building died before the AI builds on that spawn again.
    /// </summary>
    public float BuildingReconstructionDelay = 30f;
}
