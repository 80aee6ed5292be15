/*
 * Request to "integration/syncFriends" carrying a list of friend entries, each with a uid, name,
 * photo and last name.
 */
using System.Collections.Generic;

public class SyncFriendsRequest : Request 
{
	public List<SyncFriend> friends;

	public SyncFriendsRequest(List<SyncFriend> friends)
	{
		this.friends = friends;
	}
		
	public override string url
	{
		get { return "integration/syncFriends"; }
	}
}


public class SyncFriend
{
	public string uid;
	public string name;
	public string photo;
	public string lastName;

	/// <summary>
	/// The parameterless constructor allows creating an entry and setting its fields afterwards.
	/// </summary>
	public SyncFriend()
	{
	}

	public SyncFriend(string uid, string name, string photo, string lastName)
	{
		this.uid = uid;
		this.name = name;
		this.photo = photo;
		this.lastName = lastName;
	}
}
