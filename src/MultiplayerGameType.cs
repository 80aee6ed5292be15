/// <summary>
/// Whether a network game is ranked; None is the zero default.
/// </summary>
public enum MultiplayerGameType
{
	None,
	Ranked
}
