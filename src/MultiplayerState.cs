/// <summary>
/// Tracks one multiplayer session. The game type and callback are fixed at construction; the game
/// id, state, token and queue size are left for other code to set.
/// </summary>
public class MultiplayerState
{
	public MultiplayerGameType GameType;

	public string gameId;

	public GameState gameState;

	public string playerToken;

    public long queueSize;
    
    public readonly MultiplayerCallback multiplayerCallback;

	public MultiplayerState(MultiplayerGameType type, MultiplayerCallback multiplayerCallback)
	{
		GameType = type;
		this.multiplayerCallback = multiplayerCallback;
	}
}
