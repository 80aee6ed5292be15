/// <summary>
/// Posts a chat message of a given type to a room through chat/send, along with a position pos.
/// </summary>
internal class SendMessageRequest : Request
{
	public int pos;
	public string msg;
	public string rmNm;
	public MsgType type;

	public SendMessageRequest(int pos, string msg, string rmNm, MsgType type)
	{
		this.pos = pos;
		this.msg = msg;
        this.rmNm = rmNm;
        this.type = type;
	}

	public override string url
	{
		get { return "chat/send"; }
	}
}
