/// <summary>
/// A chat message received for a room, with a type that decides how GetText renders the stored
/// text.
/// </summary>
public class ChatMsg
{
	public string roomName;
	public int id;
	public string name;
	public long time;
	public string text;
	public MsgType type;

	public string GetText()
	{
		// Join is the only type that changes the output, formatting the text through the
		// PlayerJoined localization key; Msg and every other type, including those with an empty
		// case, return text unchanged.
		switch (type)
		{
			case MsgType.Msg:
			{
				return text;
			}
			case MsgType.Join:
			{
				return Utils.LocalizeFormat("PlayerJoined", text);
			}
			case MsgType.MGame:
			{
				break;
			}
			case MsgType.GArt:
			{
				break;
			}
			case MsgType.LWin:
			{
				break;
			}
			case MsgType.CDone:
			{
				break;
			}
			case MsgType.UUnlock:
			{
				break;
			}
			case MsgType.SUnlock:
			{
				break;
			}
			case MsgType.BUnlock:
			{
				break;
			}
		}
		return text;
	}

	public override string ToString()
	{
		return string.Format("RoomName: {0}, ID: {1}, Name: {2}, Time: {3}, Text: {4}, Type: {5}", roomName, id, name, time, text, type);
	}
}
