/// <summary>
/// Request posted to "account/changeUid" carrying a uid and an accompanying data string.
/// </summary>
public class ChangeUidRequest : Request 
{
	public string uid;
	public string data;

	public ChangeUidRequest(string uid, string data)
	{
		this.uid = uid;
		this.data = data;
	}
		
	public override string url
	{
		get { return "account/changeUid"; }
	}	
}
