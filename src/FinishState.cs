/// <summary>
/// Match outcomes; Passed, Failed and Loose are aliases of Win and Lose.
/// </summary>
public enum FinishState
{
    Win, Lose, Disconnected,
    Passed = Win, Failed = Lose, Loose = Lose
}
