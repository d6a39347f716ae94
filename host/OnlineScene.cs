// Online versus in the Home scene: NetworkManagerCustom (UNet's singleton, kept across scenes) with its
// player prefab (the game's NetworkPlayer), and the matching dialog's forced-escape timer.
using UnityEngine;
using UnityEngine.Networking;

public static partial class Scenes
{
    /// <summary>The network manager once (it persists), a two-player match; MatchingDialog on the Home's matching dialog.</summary>
    static void OnlineScene(HomeManager hm)
    {
        hm.transform.Find("Matching").gameObject.AddComponent<MatchingDialog>();
        if (NetworkManagerCustom.Instance != null) return;
        StandIn.RegisterPrefab("Online/NetworkPlayer", () =>
        {
            var player = new GameObject("NetworkPlayer");
            player.AddComponent<NetworkIdentity>();
            player.AddComponent<NetworkPlayer>();
            return player;
        });
        var go = Build.Obj("NetworkManager");
        var nm = go.AddComponent<NetworkManagerCustom>();
        nm.playerPrefab = Resources.Load<GameObject>("Online/NetworkPlayer");
        nm.matchSize = 2;
        Build.Add<Canvas>(go);
        nm.loadingObject = Build.Obj("Loading", go, false);
        var wait = Label(go, "MatchingWaitNumber", "");
        wait.gameObject.SetActive(false);
        Build.Set(nm, "matchinWaitNumberText", wait);
    }
}
