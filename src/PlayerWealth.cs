/// <summary>
/// Marks a holder of the player's wealth (rubies, lives, premium).
/// </summary>
public interface PlayerWealth
{
}
