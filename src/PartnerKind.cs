/// <summary>
/// The platform the game runs on; it picks the payment service.
/// </summary>
public enum PartnerKind
{
	None,
	Cheats,
	Facebook,
	Soomla,
	Dalderio,
	Kongregate,
	Vk,
	Inbox,
	Ok,
	Moimir,
	Samsung,
	Nopay,
	Fog,
	NotDoppler
}
