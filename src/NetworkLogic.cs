/*
 * Coordinates a two-peer Unity network match. Start registers prefabs under integer ids, so an
 * object spawned on one peer can be recreated on the others by id with the same view id. A client
 * sends ready to the server every 0.1 seconds. Once all players are ready, the server syncs node
 * ids and starts the game on every peer, and each peer then sends its hero data and periodic
 * resource totals. A reported loser lets the server pick and broadcast the winner. Disconnects,
 * timeouts and quitting tear the network down and finish the level.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;


using UnityEngine;

public class NetworkLogic : Script {
	internal GameLogic logic;

	/// <summary>
	/// Id-to-prefab lookup, used when another peer asks for an instance by id.
	/// </summary>
	private Dictionary<int, Transform> networkPrefabs = new Dictionary<int, Transform>();

	/// <summary>
	/// Prefab-to-id lookup, read by the static NetworkInstantiate through The.networkLogic before
	/// it sends an instantiation to others.
	/// </summary>
	internal Dictionary<Transform, int> prefabMap = new Dictionary<Transform, int>();

	/// <summary>
	/// Set once every player is ready, so ServerStarted runs only once even though clients keep
	/// resending ready.
	/// </summary>
	private bool checkedAllReady;

	public NetworkPrefabs prefabLibrary;

	private void Start() {
		// register network prefabs
		if (prefabLibrary != null) {
			// Library prefabs get their list index as id; Add throws if the same prefab appears
			// twice.
			for (int i = 0, l = prefabLibrary.prefabLibrary.Count; i < l; i++) {
				var prefab = prefabLibrary.prefabLibrary[i];

				prefabMap.Add(prefab, i);
				networkPrefabs.Add(i, prefab);
			}
		}

		// add building and monster prefabs by kind
		foreach (var prefabConfig in The.gameLogic.prefabConfig) {
			foreach (var building in prefabConfig.Buildings) {
				const int id1Offset = 1000;
				// Buildings take 1000 plus their kind, e.g. kind 3 gives 1003; the indexer
				// overwrites, so a building repeated across configs keeps a single entry.
				var id = id1Offset + (int)building.BuildingKind;

				prefabMap[building.transform] = id;
				networkPrefabs[id] = building.transform;
			}

			foreach (var monsterPrefab in prefabConfig.Monsters) {
				const int id1Offset = 2000;
				// Monsters take 2000 plus their kind, kept apart from building ids only while
				// building kinds stay below 1000.
				var id = id1Offset + (int)monsterPrefab.MonsterKind;

				prefabMap[monsterPrefab.transform] = id;
				networkPrefabs[id] = monsterPrefab.transform;
			}
		}

		checkedAllReady = false;
	}

	private void OnDisconnectedFromServer(NetworkDisconnection info) {
		// Reacts only during an unfinished network match, so a disconnect after the result doesn't
		// replace it.
		if (Session.GameType == GameType.Network && !The.gameLogic.GameEnded) {
			PeerDisconnected();
		}
	}

	private void OnPlayerDisconnected(NetworkPlayer player) {
		if (Session.GameType == GameType.Network && !The.gameLogic.GameEnded) {
			PeerDisconnected();
		}
	}

	private void PeerDisconnected() {
		The.ui.messages.Add(
			Localization.Localize("PeerDisconnected"), MessageKind.SubCentred, string.Empty, 5f);
			
		Disconnected();
	}

	/// <summary>
	/// Networking is torn down first; the level is finished as Disconnected only if no result
	/// exists yet.
	/// </summary>
	private void Disconnected() {
		RemoveNetwork();

		if (!The.gameLogic.GameEnded) {
			Session.FinishLevel(FinishState.Disconnected);
		}
	}

	private void LoadMultiplayerScene() {
		Session.LoadScene("Multiplayer", false);
	}

	#region Game start
	public void TryStartGame() {
		// Both peers show the waiting message. The client then polls the server, while the server
		// marks itself ready and checks whether the clients already reported.
		StartCoroutine(WaitingForPlayers());

		if (IsClient()) {
			StartCoroutine(SendClientReady());
		}
		else {
			The.Players.Local.Ready = true;

			CheckReady();
		}
	}

	private IEnumerator WaitingForPlayers() {
		while (!The.gameLogic.GameStarted) {
			// Progress is turned from a fraction into a percent for the format string, e.g. 0.42
			// becomes 42; the message is re-added every frame until the game starts.
			The.ui.messages.Add(
                string.Format(Localization.Localize("WaitingSecondPlayerToConnect"), The.Players.RemotePlayer.LoadingProgress * 100.0f),
				MessageKind.SubCentred,
				"WaitingForPlayers",
				0f);
			yield return null;
		}
	}

	private IEnumerator SendClientReady() {
		while (!The.gameLogic.GameStarted) {
			// Repeats until the game starts; a repeat only sets Ready to true again.
			networkView.RPC("OnClientReady", RPCMode.Server);
			yield return new WaitForSeconds(0.1f);
		}
	}

	[RPC]
	private void OnClientReady(NetworkMessageInfo info) {
		// Runs on the server; the sender tells which player became ready.
		The.Players.GetPlayer(info.sender).Ready = true;

		CheckReady();
	}

	private void CheckReady() {
		if (IsServer() && !checkedAllReady) {
			// Every registered player must be ready, including the server's own local player.
			if (The.Players.players.All(x => x.Value.Ready)) {
				checkedAllReady = true;

				ServerStarted();
			}
		}
	}

	private void ServerStarted() {
		// Node ids are synchronized before the start broadcast.
		foreach (var node in The.Graph.nodes) {
			node.SyncronizeId();
		}
		
		// RPCMode.Others doesn't run the method on this peer, hence the direct call after it.
		networkView.RPC("OnGameStart", RPCMode.Others);
		OnGameStart();
	}

	[RPC]
	private void OnGameStart() {
		// Runs on every peer; each sends only its own local hero data and resource totals.
		logic.StartGame();

		if (GameLogic.UseCampaignProgress) {
			SendHeroLevel();
		}

		StartCoroutine(SendResourcesCoroutine());
	}

	private IEnumerator SendResourcesCoroutine() {
		// The wait comes first, so the first report goes out 5 seconds after the start; reports
		// stop once the game has ended.
		while (!The.gameLogic.GameEnded) {
			const float sendingInterval = 5.0f;
			yield return new WaitForSeconds(sendingInterval);

			SendPlayerCollectedResources();
		}
	}

	private void SendHeroLevel() {
		// Each RPC carries the local NetworkPlayer so receivers update the right player. Skills
		// and artifacts go out one RPC per entry, with enums sent as ints.
		networkView.RPC("ReceiveHeroLevelRPC", RPCMode.Others, The.Players.Local.NetworkPlayer, The.Players.Local.sessionPlayer.CurrentHeroLevel);

		foreach (var kvp in The.Players.Local.sessionPlayer.CurrentHeroSkillLevel) {
			networkView.RPC("ReceiveHeroSkillRPC", RPCMode.Others, The.Players.Local.NetworkPlayer, (int)kvp.Key, kvp.Value.GetValue());
		}

		foreach (var artifact in The.Players.Local.sessionPlayer.GetEquippedArtifacts(false)) {
			networkView.RPC("ReceiveHeroArtifactRPC", RPCMode.Others, The.Players.Local.NetworkPlayer, (int)artifact.ArtifactKind, artifact.Level.GetValue());
		}
	}

	[RPC]
	private void ReceiveHeroLevelRPC(NetworkPlayer player, int heroLevel) {
		Debug.Log("set remote hero level = " + heroLevel);
		The.Players.GetPlayer(player).sessionPlayer.SetCurrentHeroLevel(heroLevel);
	}

	[RPC]
	private void ReceiveHeroSkillRPC(NetworkPlayer player, int skillKind, int skillLevel) {
		SkillKind pSkillKind = (SkillKind)skillKind;

		Debug.Log("set remote hero skill = " + pSkillKind + " " + skillLevel);
		The.Players.GetPlayer(player).sessionPlayer.SetCurrentHeroSkillLevel(pSkillKind, skillLevel);
	}

	[RPC]
	private void ReceiveHeroArtifactRPC(NetworkPlayer player, int artfactKind, int artifactLevel) {
		ArtifactKind pArtifactKind = (ArtifactKind)artfactKind;

		Debug.Log("set remote artifact = " + pArtifactKind + " " + artifactLevel);
		PlayerClass p = The.Players.GetPlayer(player);
		// The artifact is created, collected and equipped on the remote player's session copy, and
		// the equip result is logged.
		Artifact newArtifact = p.sessionPlayer.CreateArtifact(pArtifactKind, artifactLevel);
		p.sessionPlayer.CollectArtifactRaw(newArtifact);
		Debug.Log(p.sessionPlayer.EquipArtifact(newArtifact));
	}
	#endregion

	public static bool IsNetworkGame() {
		return Session.GameType == GameType.Network;
	}

	public static bool IsClient() {
		return IsNetworkGame() && Network.peerType == NetworkPeerType.Client;
	}

	public static bool IsServer() {
		return IsNetworkGame() && Network.peerType == NetworkPeerType.Server;
	}

	public static Transform NetworkInstantiate(Transform transform) {
		return NetworkInstantiate(transform, Vector3.zero, Quaternion.identity);
	}

	/// <param name="transform">Prefab!</param>
	/// <returns>Instance</returns>
	public static Transform NetworkInstantiate(Transform transform, Vector3 position, Quaternion rotation) {
		if (IsNetworkGame()) {
			// The allocated view id goes to the others with the prefab id, so every copy shares
			// one networkView id.
			NetworkViewID id = Network.AllocateViewID();

			int prefabId;
			// An unregistered prefab yields null, and nothing is instantiated on any peer.
			if (!The.networkLogic.prefabMap.TryGetValue(transform, out prefabId)) {
				Debug.LogError("Prefab not registered:" + transform.name);
				return null;
			}

			The.networkLogic.networkView.RPC("NetworkInstantiateRPC", RPCMode.Others, prefabId, id, position, rotation);

			// The local copy joins networkLogic's networkView group.
			Transform instance = Instantiate(transform, position, rotation) as Transform;
			instance.networkView.viewID = id;
			instance.networkView.group = The.networkLogic.networkView.group;

			return instance;
		}

		return Instantiate(transform, position, rotation) as Transform;
	}

	[RPC]
	private void NetworkInstantiateRPC(int prefabId, NetworkViewID id, Vector3 position, Quaternion rotation) {
		// An id missing from this peer's map throws, so every peer must build the same maps in
		// Start.
		Transform instance = Instantiate(networkPrefabs[prefabId], position, rotation) as Transform;
		instance.networkView.viewID = id;
	}

	public static void NetworkDestroy(GameObject o) {
		if (IsNetworkGame()) {
			Network.Destroy(o);
		}
		else {
			Destroy(o);
		}
	}

	public static void NetworkDestroy(GameObject o, float delay) {
		if (IsNetworkGame()) {
			// Network.Destroy takes no delay, so the wait runs as a coroutine on the shared
			// networkLogic instance.
			The.networkLogic.StartCoroutine(The.networkLogic.NetworkDestroyCoroutine(o, delay));
		}
		else {
			Destroy(o, delay);
		}
	}

	private IEnumerator NetworkDestroyCoroutine(GameObject o, float delay) {
		yield return new WaitForSeconds(delay);

		Network.Destroy(o);
	}

	public void SetLoser(PlayerClass loser) {
		// Resource totals are sent before the loser is reported.
		The.networkLogic.SendPlayerCollectedResources();
		networkView.RPC("SetLoserRPC", RPCMode.Server, loser.NetworkPlayer);
	}

	[RPC]
	public void SetLoserRPC(NetworkPlayer loser) {
		// Runs on the server: of the two network players, the winner is whichever isn't the loser.
		PlayerClass winner = loser == The.Players.Network1.NetworkPlayer ? The.Players.Network2 : The.Players.Network1;

		The.networkLogic.SendPlayerCollectedResources();
		networkView.RPC("SetWinnerRPC", RPCMode.Others, winner.NetworkPlayer);
		SetWinnerRPC(winner.NetworkPlayer);
	}

	[RPC]
	public void SetWinnerRPC(NetworkPlayer winnerPlayer) {
		PlayerClass winner = The.Players.GetPlayer(winnerPlayer);

		if (!The.gameLogic.GameEnded) {
			// Reference equality with the local player chooses Win or Loose for this peer.
			Session.FinishLevel((object)winner == (object)The.Players.Local ? FinishState.Win : FinishState.Loose);
		}
	}

	private static void RemoveNetwork() {
		// Changing GameType first makes IsNetworkGame false and stops the disconnect handlers from
		// acting.
		Session.GameType = GameType.AfterNetwork;

		foreach (PlayerClass p in The.Players.players.Values) {
			Network.RemoveRPCs(p.NetworkPlayer);
		}

		Network.Disconnect();

		Ping.StopSendRequiests();
	}

	public void OnQuit() {
		// Quitting counts as a loss. The loss goes out before RemoveNetwork, which then
		// disconnects.
		SetLoser(The.Players.Local);

		Session.IntegrationService.FinishMultiplayerGame(false);

		RemoveNetwork();
	}

	public void SendPlayerCollectedResources() {
		PlayerClass local = The.Players.Local;
		networkView.RPC("ReceiveCollectedResourcesRPC", RPCMode.Others, local.NetworkPlayer,
			local.gameInfo.TotalResourcesGenerated[ResourceType.Wood], local.gameInfo.TotalResourcesGenerated[ResourceType.Crystal]);
	}

	[RPC]
	private void ReceiveCollectedResourcesRPC(NetworkPlayer player, int wood, int crystals) {
		// The whole totals object is replaced and holds only wood and crystal.
		The.Players.GetPlayer(player).gameInfo.TotalResourcesGenerated = new GameResources {
			{ ResourceType.Wood, wood },
			{ ResourceType.Crystal, crystals }
		};
	}

	public void OnPlayerTimeout(PlayerClass player) {
		The.ui.messages.Add(
			Localization.Localize("PeerTimeout"), MessageKind.SubCentred, string.Empty, 5f);

		// Same teardown as a disconnect, with a timeout message instead.
		Disconnected();
	}
}
