/// <summary>
/// Asks save/info about the stored save; it carries no fields of its own.
/// </summary>
public class SaveInfoRequest : Request
{
   	public SaveInfoRequest()
   	{
   	}
   
   	public override string url
   	{
   		get { return "save/info"; }
   	}
   }
