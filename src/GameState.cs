/// <summary>
/// Two values: Waiting is zero and Stopping is one.
/// </summary>
public enum GameState
{
    Waiting,
    Stopping
}
