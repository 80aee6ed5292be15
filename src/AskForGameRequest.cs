/// <summary>
/// Joins the quick-play queue; the reply is a PlayerToken. The protocol version lets the server
/// pair only compatible clients.
/// </summary>
internal class AskForGameRequest : Request
{
	public string type;
	public string email;
	public string ip;
	public int version;

	public AskForGameRequest(string gameType, string email, string ip, int protocolVersion)
	{
		type = gameType;
		this.email = email;
		this.ip = ip;
		version = protocolVersion;
	}

	public override string url
	{
		get { return "game/ask"; }
	}
}
