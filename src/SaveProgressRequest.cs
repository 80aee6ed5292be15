/// <summary>
/// Uploads save data to the save endpoint with a description, the current and last save hashes, and
/// a format number.
/// </summary>
internal class SaveProgressRequest : Request
{
    public string data;
    public string desc;
    public string currentSaveHash;
    public string lastSaveHash;
    public int format;
    
    public SaveProgressRequest()
	{
	}

    public override string url
    {
        get { return "save"; }
    }
}
