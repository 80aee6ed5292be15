/// <summary>
/// Told how a quick-play search ended: cancelled, or matched as host or as client of a game id.
/// </summary>
public interface MultiplayerCallback
{
	void OnMultiplayerCancel();
	void OnRegisterGameServerMode(string gameId);
	void OnRegisterConnectedClientMode(string gameId);
}
