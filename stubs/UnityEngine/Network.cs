// Stand-in for Unity's legacy networking (Network, NetworkView, MasterServer and their values): in-process only, no remote peers.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum RPCMode { Server = 0, Others = 1, All = 2, OthersBuffered = 5, AllBuffered = 6 }
	public enum NetworkPeerType { Disconnected, Server, Client, Connecting }
	public enum NetworkConnectionError { NoError = 0, ConnectionFailed = 15, AlreadyConnectedToServer = 16, TooManyConnectedPlayers = 18, CreateSocketOrThreadFailure = -2, IncorrectParameters = -3, EmptyConnectTarget = -4 }
	public enum NetworkDisconnection { Disconnected = 19, LostConnection = 20 }
	public enum MasterServerEvent { RegistrationFailedGameName, RegistrationFailedGameType, RegistrationFailedNoServer, RegistrationSucceeded, HostListReceived }

	public struct NetworkViewID
	{
		internal int id;

		public static NetworkViewID unassigned { get { return default(NetworkViewID); } }
		public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.id == b.id; }
		public static bool operator !=(NetworkViewID a, NetworkViewID b) { return a.id != b.id; }
		public override bool Equals(object o) { return o is NetworkViewID v && v.id == id; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return id == 0 ? "Unassigned" : "AllocatedID: " + id; }
	}

	public struct NetworkPlayer
	{
		internal int index;

		public string ipAddress { get { return "127.0.0.1"; } }
		public int port { get { return Network.listenPort; } }
		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
		public override bool Equals(object o) { return o is NetworkPlayer p && p.index == index; }
		public override int GetHashCode() { return index; }
		public override string ToString() { return index.ToString(); }
	}

	public struct NetworkMessageInfo
	{
		public NetworkPlayer sender { get; internal set; }
		public double timestamp { get; internal set; }
		public NetworkView networkView { get; internal set; }
	}

	public class HostData
	{
		public bool useNat;
		public string gameType, gameName, comment, guid;
		public int connectedPlayers, playerLimit, port;
		public string[] ip;
		public bool passwordProtected;
	}

	public class NetworkView : Behaviour
	{
		public NetworkViewID viewID { get; set; }
		public int group { get; set; }
		public Component observed { get; set; }

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			if (mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && Network.isServer)) CallLocal(name, args);
		}

		public void RPC(string name, NetworkPlayer target, params object[] args)
		{
			if (target == Network.player) CallLocal(name, args);
		}

		void CallLocal(string name, object[] args)
		{
			foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
				for (Type t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						int n = m.GetParameters().Length;
						if (m.Name != name || !m.IsDefined(typeof(RPC), false) || (n != args.Length && n != args.Length + 1)) continue;
						object[] call = args;
						if (n > args.Length) Array.Resize(ref call, n);
						if (n > args.Length) call[n - 1] = new NetworkMessageInfo { sender = Network.player, networkView = this };
						try { m.Invoke(mb, call); }
						catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
						return;
					}
			Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to '" + name + "'");
		}

		public static NetworkView Find(NetworkViewID viewID)
		{
			foreach (NetworkView v in (NetworkView[])Object.FindObjectsOfType(typeof(NetworkView)))
				if (v.viewID == viewID) return v;
			return null;
		}
	}

	public static class Network
	{
		static int nextViewId;
		internal static int listenPort;

		public static NetworkPeerType peerType { get; private set; }
		public static bool isServer { get { return peerType == NetworkPeerType.Server; } }
		public static bool isClient { get { return peerType == NetworkPeerType.Client; } }
		public static NetworkPlayer player { get { return default(NetworkPlayer); } }
		public static NetworkPlayer[] connections { get { return new NetworkPlayer[0]; } }
		public static string natFacilitatorIP { get; set; } = "127.0.0.1";
		public static int natFacilitatorPort { get; set; } = 50005;

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			Network.listenPort = listenPort;
			peerType = NetworkPeerType.Server;
			Runtime.Post(() => Runtime.SendToAll("OnServerInitialized", null));
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(string ip) { return Connect(ip, 0); }
		public static NetworkConnectionError Connect(HostData host) { return Connect(host.ip != null && host.ip.Length > 0 ? host.ip[0] : "", host.port); }

		public static NetworkConnectionError Connect(string ip, int remotePort)
		{
			Debug.Log("Network.Connect(" + ip + ":" + remotePort + "): no remote peers in this stand-in");
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect() { Disconnect(200); }

		public static void Disconnect(int timeout)
		{
			if (peerType == NetworkPeerType.Disconnected) return;
			peerType = NetworkPeerType.Disconnected;
			Runtime.Post(() => Runtime.SendToAll("OnDisconnectedFromServer", NetworkDisconnection.Disconnected));
		}

		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification) { }
		public static NetworkViewID AllocateViewID() { return new NetworkViewID { id = ++nextViewId }; }
		public static void Destroy(GameObject gameObject) { Object.Destroy(gameObject); }
		public static void DestroyPlayerObjects(NetworkPlayer playerID) { }
		public static void RemoveRPCs(NetworkPlayer playerID) { }
		public static bool HavePublicAddress() { return false; }
		public static int GetAveragePing(NetworkPlayer target) { return 0; }

		internal static void Reset()
		{
			peerType = NetworkPeerType.Disconnected;
			listenPort = 0;
			MasterServer.Reset();
		}
	}

	public static class MasterServer
	{
		static readonly List<HostData> hosts = new List<HostData>();
		static HostData mine;
		static string requested;

		public static string ipAddress { get; set; } = "127.0.0.1";
		public static int port { get; set; } = 23466;

		public static void RegisterHost(string gameTypeName, string gameName) { RegisterHost(gameTypeName, gameName, ""); }

		public static void RegisterHost(string gameTypeName, string gameName, string comment)
		{
			hosts.Remove(mine);
			mine = new HostData { gameType = gameTypeName, gameName = gameName, comment = comment, ip = new[] { "127.0.0.1" }, port = Network.listenPort, guid = Guid.NewGuid().ToString("N"), connectedPlayers = 1 };
			hosts.Add(mine);
			Runtime.Post(() => Runtime.SendToAll("OnMasterServerEvent", MasterServerEvent.RegistrationSucceeded));
		}

		public static void UnregisterHost()
		{
			hosts.Remove(mine);
			mine = null;
		}

		public static void RequestHostList(string gameTypeName)
		{
			requested = gameTypeName;
			Runtime.Post(() => Runtime.SendToAll("OnMasterServerEvent", MasterServerEvent.HostListReceived));
		}

		public static HostData[] PollHostList() { return hosts.FindAll(h => h.gameType == requested).ToArray(); }
		public static void ClearHostList() { requested = null; }

		internal static void Reset()
		{
			hosts.Clear();
			mine = null;
			requested = null;
		}
	}
}
