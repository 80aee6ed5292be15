/*
 * Friend list returned by the server and decoded after a friends sync.
 */
using System.Collections.Generic;

internal class GetFriendsResponse
{
	public List<FriendInfo> friends;
}
