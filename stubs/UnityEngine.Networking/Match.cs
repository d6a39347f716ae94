// Stand-in for UNet's match-maker (UnityEngine.Networking.Match; Unity's relay service is not here): nobody else is online, so a listed page is empty and a created match is hosted by this player alone. Replies come next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking.Types
{
    public enum NetworkID : ulong { Invalid = ulong.MaxValue }
    public enum NodeID : ushort { Invalid = 0 }
}

namespace UnityEngine.Networking.Match
{
    public class MatchInfo
    {
        public NetworkID networkId { get; internal set; }
        public NodeID nodeId { get; internal set; }
        public int domain { get; internal set; }
    }

    public class MatchInfoSnapshot
    {
        public string name { get; internal set; }
        public NetworkID networkId { get; internal set; }
        public int currentSize { get; internal set; }
    }

    public class NetworkMatch : MonoBehaviour
    {
        public delegate void BasicResponseDelegate(bool success, string extendedInfo);
        public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);

        static readonly HashSet<NetworkID> hosted = new();
        static ulong lastId;

        Coroutine Reply(Action answer) => StartCoroutine(Next(answer));
        static IEnumerator Next(Action answer)
        {
            yield return null;
            answer();
        }

        /// <summary>
        /// Every page, filter and domain argument is ignored and the list always comes back empty,
        /// whereas UNet asks the relay service for matching games.
        /// </summary>
        public Coroutine ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatchesFromResults,
            int eloScoreTarget, int requestDomain, DataResponseDelegate<List<MatchInfoSnapshot>> callback) =>
            Reply(() => callback(true, "", new List<MatchInfoSnapshot>()));

        /// <summary>
        /// Always succeeds and ignores name, size, password and addresses, with ids counting up
        /// from 1 per process; in UNet the reply comes from the relay service.
        /// </summary>
        public Coroutine CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, string publicClientAddress,
            string privateClientAddress, int eloScoreForMatch, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            var info = new MatchInfo { networkId = (NetworkID)(++lastId), nodeId = (NodeID)1, domain = requestDomain };
            hosted.Add(info.networkId);
            return Reply(() => callback(true, "", info));
        }

        /// <summary>
        /// Always fails with "Match not found", since nobody else hosts a match here.
        /// </summary>
        public Coroutine JoinMatch(NetworkID netId, string matchPassword, string publicClientAddress, string privateClientAddress,
            int eloScoreForClient, int requestDomain, DataResponseDelegate<MatchInfo> callback) =>
            Reply(() => callback(false, "Match not found", null));

        public Coroutine DestroyMatch(NetworkID netId, int requestDomain, BasicResponseDelegate callback)
        {
            bool ok = hosted.Remove(netId);
            return Reply(() => callback?.Invoke(ok, ok ? "" : "Match not found"));
        }

        public Coroutine DropConnection(NetworkID netId, NodeID dropNodeId, int requestDomain, BasicResponseDelegate callback) =>
            DestroyMatch(netId, requestDomain, callback);

        public Coroutine SetMatchAttributes(NetworkID networkId, bool isListed, int requestDomain, BasicResponseDelegate callback)
        {
            bool ok = hosted.Contains(networkId);
            return Reply(() => callback?.Invoke(ok, ok ? "" : "Match not found"));
        }
    }
}
