/// <summary>
/// Equipment slot of an artifact; the names are localisation keys and save data.
/// _LastDoNotUse only ends the list.
/// </summary>
public enum ArtifactSlot
{
	None,
	Head,
	Body,
	Legs,
	Weapon,
	Hand,
	Other,
	Backpack,
	_LastDoNotUse
}
