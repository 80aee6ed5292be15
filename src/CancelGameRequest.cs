/// <summary>
/// Leaves the quick-play queue.
/// </summary>
internal class CancelGameRequest : Request
{
	public string playerToken;

	public CancelGameRequest(string playerToken)
	{
		this.playerToken = playerToken;
	}

	public override string url
	{
		get { return "game/cancel"; }
	}
}
