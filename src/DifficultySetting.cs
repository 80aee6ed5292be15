/// <summary>
/// Settings that vary by difficulty: wave delays, starting resources and the hero spell delay.
/// </summary>
public enum DifficultySetting
{
    FirstWaveDelay, DelayBetweenWaves, InitialResources, HeroDefaultSpellDelay
}
