/// <summary>
/// Profile fields of a Kongregate user: name, avatar URL and gender, which are synced to the
/// server.
/// </summary>
public class KongregateUserVars
{
    public string username;
    public string avatar_url;
    public string gender;
}
