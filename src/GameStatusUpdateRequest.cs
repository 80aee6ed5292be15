/// <summary>
/// Sends a game's result, a winner flag and a status, to a path built from the game id and a status
/// segment.
/// </summary>
internal class GameStatusUpdateRequest : Request
{
    public string gameId;
    public bool isWinner = false;
    public string status = "COMPLETE";
    string urlStatus;
    
    public GameStatusUpdateRequest(string gameId, bool isWinner, string status, string urlStatus)
    {
        this.gameId = gameId;
        this.isWinner = isWinner;
        this.status = status;
        this.urlStatus = urlStatus;
    }

    public override string url
    {
        get
        {
            // Example: gameId g7 with urlStatus done gives game/game/g7/done.
            return string.Format("{0}/{1}/{2}", "game/game", gameId, urlStatus);
        }
    }
}
