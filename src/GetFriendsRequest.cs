/// <summary>
/// Requests the player's friend list from integration/getFriends; it adds no fields of its own.
/// </summary>
internal class GetFriendsRequest : Request {
    public override string url => "integration/getFriends";
}
