// Stand-in for the engine's network layer: one peer per process, no sockets. RPCs meant for this peer
// run at once; those meant for other peers are kept for the host, which can deliver them here as the
// other peers would run them on their copies. Not the engine's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class RPC : Attribute { }

	public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }
	public enum NetworkPeerType { Disconnected, Server, Client, Connecting }
	public enum NetworkConnectionError { NoError }

	public struct NetworkPlayer
	{
		public string guid;
		/// <summary>
		/// Every player reports this fixed loopback address, whereas Unity gives the player's real
		/// address.
		/// </summary>
		public string ipAddress { get { return "127.0.0.1"; } }
	}

	public struct NetworkViewID
	{
		internal int id;
		public NetworkPlayer owner { get; internal set; }
		public static bool operator == (NetworkViewID a, NetworkViewID b) { return a.id == b.id; }
		public static bool operator != (NetworkViewID a, NetworkViewID b) { return a.id != b.id; }
		public override bool Equals (object o) { return o is NetworkViewID && ((NetworkViewID)o).id == id; }
		public override int GetHashCode () { return id; }
	}

	// An RPC sent to the other peers, kept for the host to read and deliver.
	public class SentRPC
	{
		public NetworkView view;
		public string name;
		public RPCMode mode;
		public object[] args;
		public NetworkPlayer sender;
	}

	public class NetworkView : Behaviour
	{
		public NetworkViewID viewID = new NetworkViewID { id = Network.nextId++, owner = Network.player };
		Component watched;
		public Component observed { get { return watched ?? transform; } set { watched = value; } }
		public bool isMine { get { return viewID.owner.guid == Network.player.guid; } }

		public void RPC (string name, RPCMode mode, params object[] args)
		{
			bool here = mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && Network.isServer);
			if (!(mode == RPCMode.Server && Network.isServer))
				Network.sent.Add (new SentRPC { view = this, name = name, mode = mode, args = args, sender = Network.player });
			if (here)
				Run (name, args);
		}

		internal void Run (string name, object[] args)
		{
			foreach (MonoBehaviour b in gameObject.components.OfType<MonoBehaviour> ().ToList ())
				foreach (MethodInfo m in b.GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && m.IsDefined (typeof(UnityEngine.RPC), true) && m.GetParameters ().Length == args.Length) {
						m.Invoke (b, args);
						break;
					}
		}

		public static NetworkView Find (NetworkViewID id)
		{
			return Scene.Live ().SelectMany (g => g.components).OfType<NetworkView> ().FirstOrDefault (v => v.viewID == id);
		}

		internal override void Copied () { viewID = new NetworkViewID { id = Network.nextId++, owner = viewID.owner }; }
	}

	public static class Network
	{
		internal static int nextId = 1, nextPlayer = 1;
		public static NetworkPlayer player { get; internal set; }
		public static NetworkPeerType peerType { get; private set; }
		public static int maxConnections;
		public static bool isServer { get { return peerType == NetworkPeerType.Server; } }
		public static bool isClient { get { return peerType == NetworkPeerType.Client; } }
		internal static List<SentRPC> sent = new List<SentRPC> ();
		public static List<NetworkPlayer> connections = new List<NetworkPlayer> ();

		internal static void Reset ()
		{
			nextId = 1;
			nextPlayer = 1;
			player = new NetworkPlayer { guid = "player0" };
			peerType = NetworkPeerType.Disconnected;
			maxConnections = 0;
			sent = new List<SentRPC> ();
			connections = new List<NetworkPlayer> ();
		}

		static void Broadcast (string message)
		{
			foreach (GameObject g in Scene.Live ())
				g.SendMessage (message, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>
		/// The connections, port and useNat arguments are ignored here and maxConnections is left
		/// as it is, unlike Unity, which listens on the port and caps connections at the given
		/// count.
		/// </summary>
		public static NetworkConnectionError InitializeServer (int connections, int port, bool useNat)
		{
			peerType = NetworkPeerType.Server;
			Broadcast ("OnServerInitialized");
			return NetworkConnectionError.NoError;
		}

		/// <summary>
		/// The ip and port are ignored and the connection succeeds at once, with
		/// OnConnectedToServer sent inside this call, whereas Unity connects asynchronously and may
		/// send OnFailedToConnect instead.
		/// </summary>
		public static NetworkConnectionError Connect (string ip, int port)
		{
			peerType = NetworkPeerType.Client;
			Broadcast ("OnConnectedToServer");
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect ()
		{
			peerType = NetworkPeerType.Disconnected;
			connections.Clear ();
		}

		public static void CloseConnection (NetworkPlayer target, bool sendDisconnectionNotification)
		{
			connections.RemoveAll (p => p.guid == target.guid);
		}

		// copies the prefab and gives the copy's views new ids owned by this player
		public static Object Instantiate (Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			Object copy = Object.Instantiate (prefab, position, rotation);
			Own (copy as GameObject ?? ((Component)copy).gameObject, player);
			return copy;
		}

		internal static void Own (GameObject go, NetworkPlayer owner)
		{
			foreach (NetworkView v in go.Tree ().SelectMany (g => g.components).OfType<NetworkView> ())
				v.viewID = new NetworkViewID { id = v.viewID.id, owner = owner };
		}

		public static void Destroy (NetworkViewID viewID)
		{
			NetworkView v = NetworkView.Find (viewID);
			if (v != null)
				Object.Destroy (v.gameObject);
		}
		public static void Destroy (GameObject go) { Object.Destroy (go); }

		// the buffered RPCs that the player sent or that its objects' views carry; unbuffered ones have gone out
		public static void RemoveRPCs (NetworkPlayer owner) { sent.RemoveAll (r => (r.mode == RPCMode.OthersBuffered || r.mode == RPCMode.AllBuffered) && (r.sender.guid == owner.guid || r.view.viewID.owner.guid == owner.guid)); }
		/// <summary>
		/// The group is ignored, so all of the player's buffered RPCs are removed, whereas Unity
		/// removes only those sent in that group.
		/// </summary>
		public static void RemoveRPCs (NetworkPlayer owner, int group) { RemoveRPCs (owner); }

		public static void DestroyPlayerObjects (NetworkPlayer owner)
		{
			foreach (NetworkView v in Scene.Live ().SelectMany (g => g.components).OfType<NetworkView> ().Where (v => v.viewID.owner.guid == owner.guid).ToList ())
				Object.Destroy (v.gameObject);
		}
	}
}
