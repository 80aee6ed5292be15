/// <summary>
/// One received gift: who sent it, the target uid and the gift type.
/// </summary>
public class GiftResponse
{
	public string sender;
	public string uid;
	public GiftType type;
}
