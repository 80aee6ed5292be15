// Stand-in for Unity's legacy networking (Network, NetworkView, MasterServer and their values): game processes on this machine play over loopback TCP; the MasterServer is a small registry served by the first process that uses it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine.Hosting;

namespace UnityEngine
{
	public enum RPCMode { Server = 0, Others = 1, All = 2, OthersBuffered = 5, AllBuffered = 6 }
	public enum NetworkPeerType { Disconnected, Server, Client, Connecting }
	public enum NetworkConnectionError { NoError = 0, ConnectionFailed = 15, AlreadyConnectedToServer = 16, TooManyConnectedPlayers = 18, CreateSocketOrThreadFailure = -2, IncorrectParameters = -3, EmptyConnectTarget = -4 }
	public enum NetworkDisconnection { Disconnected = 19, LostConnection = 20 }
	public enum MasterServerEvent { RegistrationFailedGameName, RegistrationFailedGameType, RegistrationFailedNoServer, RegistrationSucceeded, HostListReceived }

	/// <summary>Allocated ids are positive and carry the allocating peer; scene views get negative ids in build order, the same in every process.</summary>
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

	/// <summary>Index 0 is the server, clients count from 1.</summary>
	public struct NetworkPlayer
	{
		internal int index;

		/// <summary>
		/// Every player reports the loopback address; in Unity this is the address the player
		/// connects from.
		/// </summary>
		public string ipAddress { get { return "127.0.0.1"; } }
		/// <summary>
		/// Every player reports this process's own listen port from its last InitializeServer,
		/// where Unity gives that player's port.
		/// </summary>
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

		/// <summary>
		/// Buffered modes send like All and Others, and nothing is kept for players who join later,
		/// unlike Unity, which replays buffered calls to them.
		/// </summary>
		public void RPC(string name, RPCMode mode, params object[] args)
		{
			if (mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && Network.isServer)) Call(name, args, Network.player);
			if (mode != RPCMode.Server || Network.isClient) Network.Send(Network.Frame(Network.RpcFrame, mode == RPCMode.Server ? 0 : -1, w => Network.WriteRpc(w, viewID, name, args)));
		}

		public void RPC(string name, NetworkPlayer target, params object[] args)
		{
			if (target == Network.player) Call(name, args, target);
			else Network.Send(Network.Frame(Network.RpcFrame, target.index, w => Network.WriteRpc(w, viewID, name, args)));
		}

		internal void Call(string name, object[] args, NetworkPlayer sender)
		{
			foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
				for (Type t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						int n = m.GetParameters().Length;
						if (m.Name != name || !m.IsDefined(typeof(RPC), false) || (n != args.Length && n != args.Length + 1)) continue;
						object[] call = args;
						if (n > args.Length) Array.Resize(ref call, n);
						if (n > args.Length) call[n - 1] = new NetworkMessageInfo { sender = sender, networkView = this };
						try { m.Invoke(mb, call); }
						catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
						return;
					}
			Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to '" + gameObject.name + "'");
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
		/// <summary>A TCP link to another process; read on its own thread, written from the frame loop.</summary>
		internal class Link
		{
			internal Socket socket;
			internal NetworkStream stream;
			internal int index;
			internal volatile bool closed;

			internal void Close()
			{
				closed = true;
				try { socket.Shutdown(SocketShutdown.Both); } catch (Exception) { }
				socket.Close();
			}
		}

		internal const byte WelcomeFrame = 1, RpcFrame = 2, DestroyFrame = 3, RegisterFrame = 10, ListFrame = 11;
		static readonly Type[] argTypes = { typeof(int), typeof(float), typeof(bool), typeof(string), typeof(Vector3), typeof(Quaternion), typeof(NetworkViewID), typeof(NetworkPlayer) };
		static readonly List<KeyValuePair<Link, byte[]>> inbox = new List<KeyValuePair<Link, byte[]>>();
		static readonly List<Link> clients = new List<Link>();
		static TcpListener listener;
		static Link server;
		static int nextViewId, nextClient, maxConnections, myIndex;
		internal static int listenPort;
		internal static bool useNat;

		public static NetworkPeerType peerType { get; private set; }
		public static bool isServer { get { return peerType == NetworkPeerType.Server; } }
		public static bool isClient { get { return peerType == NetworkPeerType.Client; } }
		public static NetworkPlayer player { get { return new NetworkPlayer { index = myIndex }; } }
		public static string natFacilitatorIP { get; set; } = "127.0.0.1";
		public static int natFacilitatorPort { get; set; } = 50005;

		/// <summary>
		/// Only the loopback address is bound, so only processes on this machine can join, unlike
		/// Unity, which listens on every interface; useNat only goes into master server
		/// registration.
		/// </summary>
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			if (peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToServer;
			TcpListener l = new TcpListener(IPAddress.Loopback, listenPort);
			try { l.Start(); }
			catch (SocketException e)
			{
				Debug.LogError("Network.InitializeServer: " + e.Message);
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			}
			listener = l;
			Network.listenPort = listenPort;
			Network.useNat = useNat;
			maxConnections = connections;
			myIndex = 0;
			peerType = NetworkPeerType.Server;
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						Socket s = l.AcceptSocket();
						s.NoDelay = true;
						Link c = new Link { socket = s, stream = new NetworkStream(s) };
						lock (inbox) inbox.Add(new KeyValuePair<Link, byte[]>(c, new byte[0]));
					}
				}
				catch (Exception) { }
			}) { IsBackground = true }.Start();
			Runtime.Post(() => Runtime.SendToAll("OnServerInitialized", null));
			return NetworkConnectionError.NoError;
		}

		/// <summary>By GUID, as a NAT client does: the host of that GUID in the last host list.</summary>
		public static NetworkConnectionError Connect(string guid)
		{
			// A GUID missing from the last host list is dialed as a host name with port 0; Unity
			// would connect through the NAT facilitator.
			HostData host = Array.Find(MasterServer.list, h => h.guid == guid);
			return host != null ? Connect(host) : Connect(guid, 0);
		}

		public static NetworkConnectionError Connect(HostData host) { return Connect(host.ip.Length > 0 ? host.ip[0] : "", host.port); }

		/// <summary>
		/// No remote address is dialed: Loopback turns ip into a port on this machine.
		/// </summary>
		public static NetworkConnectionError Connect(string ip, int remotePort)
		{
			if (string.IsNullOrEmpty(ip)) return NetworkConnectionError.EmptyConnectTarget;
			if (peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToServer;
			peerType = NetworkPeerType.Connecting;
			Link link = server = new Link { socket = new Socket(SocketType.Stream, ProtocolType.Tcp) { NoDelay = true } };
			IPEndPoint to = Loopback(ip, remotePort);
			new Thread(() =>
			{
				try
				{
					link.socket.Connect(to);
					link.stream = new NetworkStream(link.socket);
				}
				catch (Exception)
				{
					Lost(link);
					return;
				}
				Read(link);
			}) { IsBackground = true }.Start();
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect() { Disconnect(200); }

		/// <summary>
		/// The timeout is ignored and links close at once; in Unity it bounds the wait for
		/// disconnect notifications.
		/// </summary>
		public static void Disconnect(int timeout)
		{
			if (peerType == NetworkPeerType.Disconnected) return;
			Close();
			Runtime.Post(() => Runtime.SendToAll("OnDisconnectedFromServer", NetworkDisconnection.Disconnected));
		}

		/// <summary>
		/// sendDisconnectionNotification is ignored: the link is closed without a message to the
		/// client.
		/// </summary>
		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
		{
			Link c = clients.Find(l => l.index == target.index);
			if (c == null) return;
			clients.Remove(c);
			c.Close();
			Runtime.Post(() => Runtime.SendToAll("OnPlayerDisconnected", target));
		}

		public static NetworkViewID AllocateViewID() { return new NetworkViewID { id = (myIndex + 1) << 22 | ++nextViewId }; }

		public static void Destroy(GameObject gameObject)
		{
			NetworkView view = gameObject.GetComponent<NetworkView>();
			if (view != null) Send(Frame(DestroyFrame, -1, w => w.Write(view.viewID.id)));
			Object.Destroy(gameObject);
		}

		/// <summary>
		/// Empty here; Unity destroys every object the player instantiated over the network.
		/// </summary>
		public static void DestroyPlayerObjects(NetworkPlayer playerID) { }
		/// <summary>
		/// Empty here; Unity removes the player's buffered RPCs.
		/// </summary>
		public static void RemoveRPCs(NetworkPlayer playerID) { }
		/// <summary>
		/// Always false here; Unity checks the machine's own addresses.
		/// </summary>
		public static bool HavePublicAddress() { return false; }
		/// <summary>
		/// Always 0 here; Unity returns the average ping to the target.
		/// </summary>
		public static int GetAveragePing(NetworkPlayer target) { return 0; }

		/// <summary>Numbers the views of a scene just built in build order, in a range of its name, as Unity's scene files hold them.</summary>
		internal static void SceneBuilt(string scene, List<GameObject> built)
		{
			uint h = 2166136261;
			foreach (char c in scene) h = (h ^ c) * 16777619;
			int id = (int)(h & 0x7FF00000 | 0x80000000);
			foreach (GameObject g in built)
				if (!g.IsAsset)
					foreach (NetworkView v in g.GetComponents<NetworkView>())
						if (v.viewID.id == 0) v.viewID = new NetworkViewID { id = ++id };
		}

		// ---- transport ----
		/// <summary>Every address is this machine: a host-map entry for the name may give another port.</summary>
		internal static IPEndPoint Loopback(string host, int port)
		{
			string url = HostMap.Rewrite("tcp://" + host + ":" + port);
			return new IPEndPoint(IPAddress.Loopback, int.Parse(url.Substring(url.LastIndexOf(':') + 1)));
		}

		internal static byte[] Frame(byte kind, int target, Action<BinaryWriter> body)
		{
			MemoryStream m = new MemoryStream();
			BinaryWriter w = new BinaryWriter(m);
			w.Write(kind);
			w.Write(myIndex);
			w.Write(target);
			body(w);
			return m.ToArray();
		}

		internal static void Write(Link link, byte[] frame)
		{
			try
			{
				lock (link)
				{
					link.stream.Write(BitConverter.GetBytes(frame.Length), 0, 4);
					link.stream.Write(frame, 0, frame.Length);
				}
			}
			catch (Exception) { }
		}

		internal static byte[] ReadFrame(Stream s)
		{
			BinaryReader r = new BinaryReader(s);
			try
			{
				int n = r.ReadInt32();
				byte[] frame = r.ReadBytes(n);
				return frame.Length == n ? frame : null;
			}
			catch (Exception) { return null; }
		}

		/// <summary>A frame from this peer: a client hands everything to the server, the server sends to its target client or to all.</summary>
		internal static void Send(byte[] frame) { Route(frame, null); }

		static void Route(byte[] frame, Link from)
		{
			int target = BitConverter.ToInt32(frame, 5);
			if (isClient) Write(server, frame);
			else if (isServer)
				foreach (Link c in clients)
					if (c != from && (target == -1 || target == c.index)) Write(c, frame);
		}

		static void Read(Link link)
		{
			byte[] frame;
			while ((frame = ReadFrame(link.stream)) != null)
				lock (inbox) inbox.Add(new KeyValuePair<Link, byte[]>(link, frame));
			Lost(link);
		}

		static void Lost(Link link)
		{
			lock (inbox) inbox.Add(new KeyValuePair<Link, byte[]>(link, null));
		}

		internal static void WriteRpc(BinaryWriter w, NetworkViewID view, string name, object[] args)
		{
			w.Write(view.id);
			w.Write(name);
			w.Write((byte)args.Length);
			foreach (object a in args)
			{
				int type = a == null ? -1 : Array.IndexOf(argTypes, a.GetType());
				if (type < 0) throw new ArgumentException("RPC " + name + ": argument type not sent over the network: " + a);
				w.Write((byte)type);
				switch (a)
				{
					case int i: w.Write(i); break;
					case float f: w.Write(f); break;
					case bool b: w.Write(b); break;
					case string s: w.Write(s); break;
					case Vector3 v: w.Write(v.x); w.Write(v.y); w.Write(v.z); break;
					case Quaternion q: w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); break;
					case NetworkViewID id: w.Write(id.id); break;
					case NetworkPlayer p: w.Write(p.index); break;
				}
			}
		}

		static object ReadArg(BinaryReader r)
		{
			switch (r.ReadByte())
			{
				case 0: return r.ReadInt32();
				case 1: return r.ReadSingle();
				case 2: return r.ReadBoolean();
				case 3: return r.ReadString();
				case 4: return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
				case 5: return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
				case 6: return new NetworkViewID { id = r.ReadInt32() };
				default: return new NetworkPlayer { index = r.ReadInt32() };
			}
		}

		/// <summary>Frame loop: delivers what arrived since the last frame, in order.</summary>
		internal static void Dispatch()
		{
			KeyValuePair<Link, byte[]>[] due;
			lock (inbox)
			{
				due = inbox.ToArray();
				inbox.Clear();
			}
			foreach (var e in due)
				if (!e.Key.closed) Receive(e.Key, e.Value);
		}

		static void Receive(Link link, byte[] frame)
		{
			if (frame == null)
			{
				link.closed = true;
				if (link != server)
				{
					clients.Remove(link);
					Runtime.SendToAll("OnPlayerDisconnected", new NetworkPlayer { index = link.index });
					return;
				}
				bool connecting = peerType == NetworkPeerType.Connecting;
				Close();
				if (connecting) Runtime.SendToAll("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
				else Runtime.SendToAll("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
				return;
			}
			if (frame.Length == 0)
			{
				if (!isServer || clients.Count >= maxConnections)
				{
					link.Close();
					return;
				}
				link.index = ++nextClient;
				clients.Add(link);
				Write(link, Frame(WelcomeFrame, link.index, w => { }));
				new Thread(() => Read(link)) { IsBackground = true }.Start();
				Runtime.SendToAll("OnPlayerConnected", new NetworkPlayer { index = link.index });
				return;
			}
			BinaryReader r = new BinaryReader(new MemoryStream(frame));
			byte kind = r.ReadByte();
			NetworkPlayer sender = new NetworkPlayer { index = r.ReadInt32() };
			int target = r.ReadInt32();
			if (kind == WelcomeFrame)
			{
				myIndex = target;
				peerType = NetworkPeerType.Client;
				Runtime.SendToAll("OnConnectedToServer", null);
				return;
			}
			if (isServer) Route(frame, link);
			if (target != -1 && target != myIndex) return;
			NetworkView view = NetworkView.Find(new NetworkViewID { id = r.ReadInt32() });
			if (kind == DestroyFrame)
			{
				if (view != null) Object.Destroy(view.gameObject);
				return;
			}
			string name = r.ReadString();
			object[] args = new object[r.ReadByte()];
			for (int i = 0; i < args.Length; i++) args[i] = ReadArg(r);
			if (view != null) view.Call(name, args, sender);
			else Debug.LogWarning("View ID not found during lookup for RPC " + name + " from " + sender + "; the view is not (or no longer) in this scene");
		}

		static void Close()
		{
			foreach (Link c in clients) c.Close();
			clients.Clear();
			if (server != null) server.Close();
			server = null;
			if (listener != null) listener.Stop();
			listener = null;
			peerType = NetworkPeerType.Disconnected;
			myIndex = 0;
		}

		internal static void Reset()
		{
			Close();
			lock (inbox) inbox.Clear();
			listenPort = 0;
			MasterServer.Reset();
		}
	}

	public static class MasterServer
	{
		static readonly List<KeyValuePair<Network.Link, HostData>> registry = new List<KeyValuePair<Network.Link, HostData>>();
		static readonly string guid = Guid.NewGuid().ToString("N");
		static Network.Link registration;
		internal static HostData[] list = new HostData[0];

		public static string ipAddress { get; set; } = "127.0.0.1";
		public static int port { get; set; } = 23466;

		public static void RegisterHost(string gameTypeName, string gameName) { RegisterHost(gameTypeName, gameName, ""); }

		/// <summary>The host stays listed while its registration link is open.</summary>
		public static void RegisterHost(string gameTypeName, string gameName, string comment)
		{
			UnregisterHost();
			registration = Open();
			if (registration == null) return;
			Network.Write(registration, Network.Frame(Network.RegisterFrame, 0, w =>
			{
				foreach (string s in new[] { gameTypeName, gameName, comment, guid }) w.Write(s ?? "");
				w.Write(Network.listenPort);
				w.Write(Network.useNat);
			}));
			// Success is posted once the frame is written, without an answer from the registry;
			// Unity waits for the master server to reply.
			Runtime.Post(() => Runtime.SendToAll("OnMasterServerEvent", MasterServerEvent.RegistrationSucceeded));
		}

		public static void UnregisterHost()
		{
			if (registration != null) registration.Close();
			registration = null;
		}

		/// <summary>
		/// This call blocks until the registry answers, unlike Unity's, which returns at once; the
		/// list is still swapped in through Runtime.Post.
		/// </summary>
		public static void RequestHostList(string gameTypeName)
		{
			Network.Link link = Open();
			if (link == null) return;
			Network.Write(link, Network.Frame(Network.ListFrame, 0, w => w.Write(gameTypeName)));
			byte[] reply = Network.ReadFrame(link.stream);
			link.Close();
			if (reply == null) return;
			BinaryReader r = new BinaryReader(new MemoryStream(reply));
			HostData[] hosts = new HostData[r.ReadInt32()];
			for (int i = 0; i < hosts.Length; i++) hosts[i] = ReadHost(r);
			Runtime.Post(() =>
			{
				list = hosts;
				Runtime.SendToAll("OnMasterServerEvent", MasterServerEvent.HostListReceived);
			});
		}

		public static HostData[] PollHostList() { return list; }
		public static void ClearHostList() { list = new HostData[0]; }

		static HostData ReadHost(BinaryReader r)
		{
			// Every listed host gets the loopback address, one connected player, a limit of two
			// and no password, where Unity reports the host's own values.
			return new HostData { gameType = r.ReadString(), gameName = r.ReadString(), comment = r.ReadString(), guid = r.ReadString(), port = r.ReadInt32(), useNat = r.ReadBoolean(), ip = new[] { "127.0.0.1" }, connectedPlayers = 1, playerLimit = 2 };
		}

		/// <summary>A link to the registry; the first process that finds none serves it.</summary>
		static Network.Link Open()
		{
			IPEndPoint at = Network.Loopback(ipAddress, port);
			for (int attempt = 0; attempt < 2; attempt++)
			{
				Socket s = new Socket(SocketType.Stream, ProtocolType.Tcp);
				try
				{
					s.Connect(at);
					return new Network.Link { socket = s, stream = new NetworkStream(s) };
				}
				catch (SocketException)
				{
					s.Close();
					if (attempt == 0) Serve(at);
				}
			}
			Runtime.Post(() => Runtime.SendToAll("OnFailedToConnectToMasterServer", NetworkConnectionError.ConnectionFailed));
			return null;
		}

		static void Serve(IPEndPoint at)
		{
			TcpListener l = new TcpListener(at);
			try { l.Start(); }
			catch (SocketException) { return; }
			new Thread(() =>
			{
				while (true)
				{
					Socket s = l.AcceptSocket();
					new Thread(() => Answer(new Network.Link { socket = s, stream = new NetworkStream(s) })) { IsBackground = true }.Start();
				}
			}) { IsBackground = true }.Start();
		}

		static void Answer(Network.Link link)
		{
			byte[] frame;
			while ((frame = Network.ReadFrame(link.stream)) != null)
			{
				BinaryReader r = new BinaryReader(new MemoryStream(frame));
				byte kind = r.ReadByte();
				r.ReadInt64();
				if (kind == Network.RegisterFrame)
				{
					HostData host = ReadHost(r);
					lock (registry) registry.Add(new KeyValuePair<Network.Link, HostData>(link, host));
					continue;
				}
				string type = r.ReadString();
				MemoryStream m = new MemoryStream();
				BinaryWriter w = new BinaryWriter(m);
				lock (registry)
				{
					List<HostData> found = registry.ConvertAll(e => e.Value).FindAll(h => h.gameType == type);
					w.Write(found.Count);
					foreach (HostData h in found)
					{
						foreach (string s in new[] { h.gameType, h.gameName, h.comment, h.guid }) w.Write(s);
						w.Write(h.port);
						w.Write(h.useNat);
					}
				}
				Network.Write(link, m.ToArray());
			}
			lock (registry) registry.RemoveAll(e => e.Key == link);
			link.socket.Close();
		}

		internal static void Reset()
		{
			UnregisterHost();
			list = new HostData[0];
		}
	}
}
