/// <summary>
/// Player info reply: rating, league id, division, nickname and photo.
/// </summary>
public class PlayerInfoResponse

{

    public long rating;

    public long leagueId;

    public int division;

    public string nick;

    public string photo;

}
