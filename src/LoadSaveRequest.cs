/// <summary>
/// Requests the stored save from save/load; it adds no fields of its own.
/// </summary>
internal class LoadSaveRequest : Request
{
	public LoadSaveRequest()
	{
	}

	public override string url
	{
		get { return "save/load"; }
	}
}
