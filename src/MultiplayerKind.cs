/// <summary>
/// Network game modes; the names are localisation keys.
/// </summary>
public enum MultiplayerKind
{
	None,
	Skirmish,
	Deathmatch,
	Cooperative
}
