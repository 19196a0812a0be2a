// Stand-in for uLink (networking and its master server), all in this one process. The other
// players are not here: a test or the host plays them through this stand-in (their objects, their
// copies of ours, joining, leaving, a lost connection). The licence key is kept; nothing checks it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace uLink
{
	public enum NetworkPeerType { Disconnected, Server, Client }
	public enum RPCMode { Server, Others, All, OthersBuffered, AllBuffered }
	public enum NetworkDisconnection { Disconnected, LostConnection }

	public struct NetworkPlayer
	{
		public int id;
		public NetworkPlayer(int id) { this.id = id; }
		public static NetworkPlayer server { get { return new NetworkPlayer(0); } }
		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.id == b.id; }
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.id != b.id; }
		public override bool Equals(object o) { return o is NetworkPlayer && ((NetworkPlayer)o).id == id; }
		public override int GetHashCode() { return id; }
	}

	public struct NetworkMessageInfo {}

	public class BitStream
	{
		public bool isWriting;
		internal List<object> values = new List<object>();
		int read;
		void pass<T>(ref T value) { if (isWriting) values.Add(value); else value = (T)values[read++]; }
		public void Serialize(ref Vector3 value) { pass(ref value); }
		public void Serialize(ref Quaternion value) { pass(ref value); }
		public void Serialize(ref int value) { pass(ref value); }
	}

	public class HostData
	{
		public string gameType, gameName, comment;
		public int connectedPlayers, playerLimit;
	}

	// A view: an id shared by the copies of one object that the players see. holder is the player
	// whose game this copy stands in; null for this game's own.
	public class NetworkView : MonoBehaviour
	{
		public int id;
		public NetworkPlayer owner;
		public NetworkPlayer? holder;
		public bool isMine { get { return owner == (holder ?? Network.player); } }
		internal IEnumerable<NetworkView> copies { get { return Network.views.Where(v => v.id == id && v != this); } }

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			if (mode == RPCMode.AllBuffered || mode == RPCMode.OthersBuffered) Network.buffer.Add(new Network.Call { id = id, sender = owner, name = name, args = args });
			if (mode == RPCMode.All || mode == RPCMode.AllBuffered) Network.call(this, name, args);
			foreach (NetworkView v in copies.ToList()) Network.call(v, name, args);
			// A scene's view has no copies here (the scene is shared by every game); a call that reaches
			// the others reaches each joined player's game, whose HUD is not played here.
			if (mode != RPCMode.Server && holder == null && !gameObject.networked)
				foreach (NetworkPlayer p in Network.players) Network.reached(p, name, gameObject);
		}

		// Each frame the owner's instance writes its state and every copy reads it back.
		public void LateUpdate()
		{
			if (owner != (holder ?? Network.player) || Network.peerType == NetworkPeerType.Disconnected || !copies.Any()) return;
			BitStream stream = new BitStream { isWriting = true };
			foreach (MonoBehaviour mb in gameObject.scripts()) Engine.send(mb, "uLink_OnSerializeNetworkView", stream, new NetworkMessageInfo());
			foreach (NetworkView v in copies.ToList())
				foreach (MonoBehaviour mb in v.gameObject.scripts())
					Engine.send(mb, "uLink_OnSerializeNetworkView", new BitStream { values = stream.values }, new NetworkMessageInfo());
		}
	}

	public static class Network
	{
		public static string licenseKey;
		public static NetworkPeerType peerType;
		public static int maxConnections, connections;
		static int next_id = 1000;
		internal class Call { public int id; public NetworkPlayer sender; public string name; public object[] args; }
		internal static List<Call> buffer = new List<Call>();

		public static bool isServer { get { return peerType == NetworkPeerType.Server; } }
		public static NetworkPlayer player { get { return new NetworkPlayer(peerType == NetworkPeerType.Client ? 1 : 0); } }
		internal static IEnumerable<NetworkView> views
		{
			get { return Engine.objects.Where(o => !o.destroyed).SelectMany(o => o.scripts()).OfType<NetworkView>().ToList(); }
		}
		internal static void call(NetworkView v, string name, object[] args)
		{
			if (!v || !v.gameObject.activeInHierarchy) return;
			if (v.holder != null) reached(v.holder.Value, name, v.gameObject);
			foreach (MonoBehaviour mb in v.gameObject.scripts()) Engine.send(mb, name, args);
		}

		internal static void reached(NetworkPlayer p, string name, GameObject o) { Engine.print("player " + p.id + "'s game: " + name + " on " + o.name); }

		public static void InitializeServer(int max, int port, bool nat)
		{
			peerType = NetworkPeerType.Server;
			maxConnections = max;
			connections = joined = 0;
			players.Clear();
			Engine.broadcast("uLink_OnServerInitialized");
		}
		public static void Connect(HostData host)
		{
			peerType = NetworkPeerType.Client;
			host.connectedPlayers++;
			Engine.broadcast("uLink_OnConnectedToServer");
		}
		public static void Disconnect() { Disconnect(0); }
		public static void Disconnect(int timeout)
		{
			bool connected = peerType != NetworkPeerType.Disconnected;
			peerType = NetworkPeerType.Disconnected;
			buffer.Clear();
			players.Clear();
			if (connected) Engine.broadcast("uLink_OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
		}

		public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation, int group)
		{
			return instantiate_for(player, prefab, position, rotation);
		}
		// An object of that player's, as this game sees it.
		public static GameObject instantiate_for(NetworkPlayer owner, GameObject prefab, Vector3 position, Quaternion rotation)
		{
			return make(prefab, position, rotation, next_id++, owner, null);
		}
		// The copy of a view's object that another player's game holds; it gets the buffered calls.
		public static GameObject copy_for(NetworkPlayer holder, NetworkView view)
		{
			GameObject copy = make(view.gameObject, view.transform.position, view.transform.rotation, view.id, view.owner, holder);
			foreach (Call c in buffer.Where(c => c.id == view.id).ToList()) call(copy.GetComponent<NetworkView>(), c.name, c.args);
			return copy;
		}
		static GameObject make(GameObject original, Vector3 position, Quaternion rotation, int id, NetworkPlayer owner, NetworkPlayer? holder)
		{
			Dictionary<object, object> map;
			GameObject go = Engine.copy(original, out map);
			go.transform.position = position;
			go.transform.rotation = rotation;
			foreach (NetworkView v in go.GetComponentsInChildren(typeof(NetworkView)).Cast<NetworkView>()) { v.id = id; v.owner = owner; v.holder = holder; }
			foreach (GameObject o in Engine.tree(go)) { o.away = holder.HasValue ? holder.Value.id : (int?)null; o.networked = true; }
			Engine.wake(go);
			return go;
		}

		// Another player joining (a number not used before in this match; their game gets its copy of
		// each of our objects), leaving (their game's objects go), or this game losing its connection.
		internal static List<NetworkPlayer> players = new List<NetworkPlayer>();
		static int joined;
		public static NetworkPlayer next_player() { return new NetworkPlayer(++joined + 1); }
		public static void join(NetworkPlayer p)
		{
			players.Add(p);
			connections++;
			foreach (NetworkView v in views.Where(v => v.owner == player && v.holder == null && v.gameObject.networked)) copy_for(p, v);
			Engine.broadcast("uLink_OnPlayerConnected", p);
		}
		public static void leave(NetworkPlayer p)
		{
			if (!players.Remove(p)) return;
			connections--;
			foreach (NetworkView v in views.Where(v => v.holder == p)) Object.Destroy(v.gameObject);
			Engine.broadcast("uLink_OnPlayerDisconnected", p);
		}
		public static void lose_connection()
		{
			peerType = NetworkPeerType.Disconnected;
			Engine.broadcast("uLink_OnDisconnectedFromServer", NetworkDisconnection.LostConnection);
		}

		public static void RemoveRPCs(NetworkPlayer p) { buffer.RemoveAll(c => c.sender == p); }
		public static void DestroyPlayerObjects(NetworkPlayer p)
		{
			foreach (NetworkView v in views.Where(v => v.owner == p && v.holder == null)) Object.Destroy(v.gameObject);
		}
	}

	// The master server: the games registered at each address, asked by type.
	public static class MasterServer
	{
		public static string ipAddress = "";
		public static int port;
		public static Dictionary<string, List<HostData>> games = new Dictionary<string, List<HostData>>();
		static HostData hosted;
		static HostData[] polled = new HostData[0];

		public static List<HostData> at(string address)
		{
			if (!games.ContainsKey(address)) games[address] = new List<HostData>();
			return games[address];
		}
		static List<HostData> here { get { return at(ipAddress + ":" + port); } }

		public static void RegisterHost(string type, string name, string comment)
		{
			UnregisterHost();
			hosted = new HostData { gameType = type, gameName = name, comment = comment, connectedPlayers = 1, playerLimit = Network.maxConnections + 1 };
			here.Add(hosted);
		}
		public static void UnregisterHost()
		{
			if (hosted != null) foreach (List<HostData> list in games.Values) list.Remove(hosted);
			hosted = null;
		}
		public static void ClearHostList() { polled = new HostData[0]; }
		public static void RequestHostList(string type) { polled = here.Where(h => h.gameType == type).ToArray(); }
		public static HostData[] PollHostList() { return polled; }
	}
}
