/// <summary>
/// Asks integration/friendInfo for the details of one user, identified by uid and source.
/// </summary>
internal class GetFriendInfoRequest : Request
{
	public string uid;
	public string source;

	public GetFriendInfoRequest(string uid, string source)
	{
		this.uid = uid;
		this.source = source;
	}
	public override string url => "integration/friendInfo";
}
