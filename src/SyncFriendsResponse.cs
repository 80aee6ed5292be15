/// <summary>
/// One synced friend entry from the server: uid, name and photo.
/// </summary>
public class SyncFriendsResponse

{

    public string uid;
    public string name;
    public string photo;

}
