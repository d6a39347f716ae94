// Stand-in for UNet's server, client, connection and networked objects (UnityEngine.Networking; Unity is not here): this player is the host and its own local client; nobody else connects.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnityEngine.Networking
{
    /// <summary>
    /// These three attributes carry no behaviour in this stub: a Command or ClientRpc method runs
    /// as a plain local call and SyncVar fields are never sent, whereas UNet's build step turns
    /// them into network messages.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute { public int channel; }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { public int channel; }

    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute { public string hook; }

    public class PlayerController
    {
        public short playerControllerId;
        public GameObject gameObject;
    }

    public class NetworkConnection
    {
        public int connectionId;
        public bool isReady;
        public bool isConnected;
        public List<PlayerController> playerControllers { get; } = new();

        public virtual void Disconnect()
        {
            isReady = false;
            isConnected = false;
        }
    }

    public static class NetworkServer
    {
        static readonly List<NetworkConnection> list = new();

        public static bool active { get; private set; }
        public static ReadOnlyCollection<NetworkConnection> connections { get; } = list.AsReadOnly();

        internal static void Listen() => active = true;

        internal static void Reset()
        {
            list.Clear();
            active = false;
            ClientScene.readyConnection = null;
        }

        internal static NetworkConnection AddLocalClient()
        {
            var conn = new NetworkConnection { connectionId = 0, isConnected = true };
            list.Add(conn);
            return conn;
        }

        internal static void RemoveConnection(NetworkConnection conn)
        {
            DestroyPlayersForConnection(conn);
            list.Remove(conn);
        }

        public static void SetClientReady(NetworkConnection conn) => conn.isReady = true;

        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            // A player without a NetworkIdentity gets one added here, whereas UNet logs an error
            // and returns false.
            var view = player.GetComponent<NetworkIdentity>();
            if (view == null) view = player.AddComponent<NetworkIdentity>();
            conn.playerControllers.Add(new PlayerController { playerControllerId = playerControllerId, gameObject = player });
            bool local = ClientScene.readyConnection == conn;
            view.isServer = true;
            view.isClient = local;
            view.isLocalPlayer = view.hasAuthority = local;
            foreach (var b in player.GetComponents<NetworkBehaviour>()) b.OnStartServer();
            if (!local) return true;
            foreach (var b in player.GetComponents<NetworkBehaviour>()) b.OnStartClient();
            foreach (var b in player.GetComponents<NetworkBehaviour>()) b.OnStartLocalPlayer();
            return true;
        }

        public static void DestroyPlayersForConnection(NetworkConnection conn)
        {
            foreach (var p in conn.playerControllers) Object.Destroy(p.gameObject);
            conn.playerControllers.Clear();
        }

        public static void DisconnectAll()
        {
            foreach (var conn in list.ToArray())
            {
                conn.Disconnect();
                RemoveConnection(conn);
            }
        }

        public static void Shutdown()
        {
            DisconnectAll();
            active = false;
        }
    }

    public class NetworkClient
    {
        static readonly List<NetworkClient> clients = new();

        public static bool active => clients.Count > 0;
        public NetworkConnection connection { get; internal set; }
        public bool isConnected => connection != null && connection.isConnected;

        public NetworkClient() => clients.Add(this);

        public void Disconnect()
        {
            if (connection == null) return;
            if (ClientScene.readyConnection == connection) ClientScene.readyConnection = null;
            connection.Disconnect();
            NetworkServer.RemoveConnection(connection);
            connection = null;
        }

        public void Shutdown() => clients.Remove(this);
    }

    public static class ClientScene
    {
        public static NetworkConnection readyConnection { get; internal set; }
        public static bool ready => readyConnection != null;

        public static NetworkClient ConnectLocalServer() => new() { connection = NetworkServer.AddLocalClient() };

        public static bool Ready(NetworkConnection conn)
        {
            if (ready || conn == null) return false;
            readyConnection = conn;
            NetworkServer.SetClientReady(conn);
            return true;
        }

        public static bool AddPlayer(short playerControllerId)
        {
            if (!ready || NetworkManager.singleton == null) return false;
            NetworkManager.singleton.OnServerAddPlayer(readyConnection, playerControllerId);
            return true;
        }
    }

    public sealed class NetworkIdentity : MonoBehaviour
    {
        public bool isServer { get; internal set; }
        public bool isClient { get; internal set; }
        public bool isLocalPlayer { get; internal set; }
        public bool hasAuthority { get; internal set; }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        NetworkIdentity view => GetComponent<NetworkIdentity>();

        public bool isServer => view != null && view.isServer;
        public bool isClient => view != null && view.isClient;
        public bool isLocalPlayer => view != null && view.isLocalPlayer;
        public bool hasAuthority => view != null && view.hasAuthority;

        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStartLocalPlayer() { }
    }
}
