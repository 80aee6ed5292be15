/// <summary>
/// Quick-play poll with the token from AskForGameRequest; the reply is a LobbyStatus.
/// </summary>
public class CheckGame : Request
{
	public string playerToken;

	public override string url
	{
		get { return "game/check"; }
	}

	public WWWRequest EncodeRequestWWWPost()
	{
		return WWWRequestEncoder.EncodeRequestWWWPost(this);
	}
}
