/// <summary>
/// An AuthRequest that also carries the platform's data string alongside the uid and auth method.
/// </summary>
internal class FbAuthRequest : AuthRequest
{
	public string data;

	public FbAuthRequest(string anUid, string authMethod, string data) : base(anUid, authMethod)
	{
		this.data = data;
	}
}
