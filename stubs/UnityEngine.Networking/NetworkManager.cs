// Stand-in for UNet's NetworkManager (UnityEngine.Networking; Unity is not here): match-making, host start/stop and the local player's spawn as UNet does them, with nobody else online.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;

        public bool dontDestroyOnLoad = true;
        public GameObject playerPrefab;
        public bool autoCreatePlayer = true;
        public uint matchSize = 4;

        public NetworkMatch matchMaker { get; set; }
        public MatchInfo matchInfo { get; set; }
        public List<MatchInfoSnapshot> matches { get; set; }
        public NetworkClient client { get; set; }
        public bool isNetworkActive { get; set; }
        public int numPlayers => NetworkServer.connections.Sum(c => c.playerControllers.Count);

        void Awake()
        {
            if (singleton == this) return;
            if (dontDestroyOnLoad && singleton != null)
            {
                Destroy(gameObject);
                return;
            }
            singleton = this;
            if (dontDestroyOnLoad) DontDestroyOnLoad(gameObject);
        }

        public void StartMatchMaker() => matchMaker = gameObject.AddComponent<NetworkMatch>();

        public void StopMatchMaker()
        {
            if (matchMaker != null && matchInfo != null && matchInfo.networkId != NetworkID.Invalid)
                matchMaker.DropConnection(matchInfo.networkId, matchInfo.nodeId, matchInfo.domain, null);
            if (matchMaker != null) Destroy(matchMaker);
            matchMaker = null;
            matchInfo = null;
            matches = null;
        }

        public virtual NetworkClient StartHost(MatchInfo info)
        {
            OnStartHost();
            matchInfo = info;
            NetworkServer.Listen();
            isNetworkActive = true;
            OnStartServer();
            client = ClientScene.ConnectLocalServer();
            OnServerConnect(client.connection);
            OnStartClient(client);
            OnClientConnect(client.connection);
            return client;
        }

        /// <summary>
        /// The new client is given no connection, so isConnected stays false and OnClientConnect
        /// never runs, whereas UNet would connect through the relay and then call it.
        /// </summary>
        public NetworkClient StartClient(MatchInfo info)
        {
            matchInfo = info;
            isNetworkActive = true;
            client = new NetworkClient();
            OnStartClient(client);
            return client;
        }

        public void StopHost()
        {
            OnStopHost();
            StopServer();
            StopClient();
        }

        public void StopServer()
        {
            if (!NetworkServer.active) return;
            OnStopServer();
            isNetworkActive = false;
            NetworkServer.Shutdown();
            StopMatchMaker();
        }

        public void StopClient()
        {
            OnStopClient();
            isNetworkActive = false;
            if (client != null)
            {
                client.Disconnect();
                client.Shutdown();
                client = null;
            }
            StopMatchMaker();
        }

        public virtual void OnStartHost() { }
        public virtual void OnStopHost() { }
        public virtual void OnStartServer() { }
        public virtual void OnStopServer() { }
        public virtual void OnStartClient(NetworkClient client) { }
        public virtual void OnStopClient() { }
        public virtual void OnServerConnect(NetworkConnection conn) { }
        public virtual void OnServerDisconnect(NetworkConnection conn) => NetworkServer.DestroyPlayersForConnection(conn);
        public virtual void OnClientDisconnect(NetworkConnection conn) => StopClient();

        public virtual void OnClientConnect(NetworkConnection conn)
        {
            ClientScene.Ready(conn);
            if (autoCreatePlayer) ClientScene.AddPlayer(0);
        }

        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            if (playerPrefab == null)
            {
                Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object.");
                return;
            }
            NetworkServer.AddPlayerForConnection(conn, Instantiate(playerPrefab), playerControllerId);
        }

        public virtual void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
        {
            if (success) StartHost(matchInfo);
        }

        public virtual void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
        {
            if (success) StartClient(matchInfo);
        }

        public virtual void OnMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matchList) => matches = matchList;
    }
}
