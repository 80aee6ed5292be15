/// <summary>
/// Asks chat/get for a room's messages, passing the last known position as pos.
/// </summary>
internal class GetChatRequest : Request
{
    public int pos;
    public string rmNm;

    public GetChatRequest(int lastPos, string room)
	{
		pos = lastPos;
        rmNm = room;
	}

	public override string url
	{
		get { return "chat/get"; }
	}
}
