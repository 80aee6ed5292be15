/// <summary>
/// Request to the ping/2 endpoint; it carries no fields of its own.
/// </summary>
public class PingRequest : Request
{
	public PingRequest() {}

	public override string url
	{
		get { return "ping/2"; }
	}
}
