/// <summary>
/// Requests the player's info from account/playerInfo; it carries no fields of its own.
/// </summary>
internal class PlayerInfoRequest : Request
{
	public PlayerInfoRequest()
	{
	}

	public override string url
	{
		get { return "account/playerInfo"; }
	}
}
