/// <summary>
/// Posts the player's own name, photo and gender to integration/syncMyInfo.
/// </summary>
public class SyncMyInfoRequest : Request 
{
	public string name;
	public string photo;
	public string gender;

	public SyncMyInfoRequest(string name, string photo, string gender)
	{
		this.name = name;
		this.photo = photo;
		this.gender = gender;
	}
		
	public override string url
	{
		get { return "integration/syncMyInfo"; }
	}
}
