/*
 * Serializable holder of two identifier strings, a game id and a session id.
 */
using UnityEngine;

[System.Serializable]
public class LobbyGameInfo
{
	public string gameId;
	public string sessionId;
}
