/// <summary>
/// Extra details for one friend, filled from the friend info reply; rating starts at 1200.
/// </summary>
public class FriendInfoResponse
{
	public string name;
	public string lastName;
	public int livesAmount;
	public int rating = 1200;
}
