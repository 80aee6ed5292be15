/// <summary>
/// Reply to CheckGame: the quick-play queue state, and once "MATCHED_READY" the game id and whether
/// this player hosts it.
/// </summary>
public class LobbyStatus
{
	public string state;
	public long queueSize;
	public string gameId;
	public bool isHost;
	public string opponentInfo;

	public override string ToString()
	{
		return string.Format("LobbyStatus: {0}, queue {1}, game {2}, host {3}", state, queueSize, gameId, isHost);
	}
}
