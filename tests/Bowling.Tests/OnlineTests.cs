/*
 * Runs online matching where no one else joins. Search reaches Home, names the player and starts
 * matching, after which the player hosts the room alone and a bot match follows. The tests read
 * NetworkManagerCustom's static state and the disconnect dialog's text. Statics changed here, the
 * force-escape time and OnlineMode, are set back before the test ends.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

/// <summary>Online versus from Home: nobody else is online here, so the player hosts a room alone and a bot steps in.</summary>
public class OnlineTests
{
    static void Search()
    {
        HomeTests.StartAtHome();
        GameController.isTutorial = GameController.isOnePersonPlay = false;
        SaveData.UserName = "Taro";
        Play.Run("call HomeManager.OnLinePlayCheck", "frames 3");
        // The matching panel is shown and the manager is waiting for an opponent.
        Assert.True(HomeTests.Shown("HomeCanvas/Matching") && NetworkManagerCustom.IsWaiting);
    }

    // a bot match after matching is no net play: the dialog stays hidden, its message is set all the same
    static string Disconnected() => StandIn.SceneObjects.Last(g => g.name == "NetworkDisconnectDialog").GetComponentInChildren<UnityEngine.UI.Text>(true).text;

    [Fact]
    public void OnlineButtonHostsARoomAloneThenABotPlaysAndHomeFollows()
    {
        Search();
        // The room name is '*'-separated: the generated id, ending in '&' exactly when IsSente is
        // true, then five "0" fields.
        var room = NetworkManagerCustom.FinalRoomName.Split('*');
        Assert.Equal(new[] { SaveData.GenerateId, "0", "0", "0", "0", "0" }, new[] { room[0].TrimEnd('&'), room[1], room[2], room[3], room[4], room[5] });
        Assert.Equal(NetworkManagerCustom.IsSente, room[0].EndsWith("&"));
        var me = Object.FindObjectOfType<NetworkPlayer>();
        Assert.True(me.isLocalPlayer && NetworkServer.active && me.generateId == SaveData.GenerateId);

        Assert.Equal("Home\n", Play.Run("wait 14", "scene"));
        Assert.Equal("Game\n", Play.Run("wait 10", "scene"));
        Assert.Contains("Name: " + MstDatas.GetBotMst(SaveData.StageSelect + 1).GetUserName, Play.Run("texts"));
        // The manager is offline once the bot match starts, and the destroyed NetworkPlayer
        // compares equal to null, as Unity objects do once destroyed.
        Assert.True(NetworkManagerCustom.IsOffline && me == null);
        Object.FindObjectOfType<GameController>().TitleButton();
        Assert.Equal("Home\n", Play.Run("wait 5", "scene"));
    }

    [Fact]
    public void StatsAndBallChangeCrossWholeFromACommaDecimalPhone()
    {
        HomeTests.StartAtHome();
        var mine = PlayerParameter.MyParameterCheck.ToArray();
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        var comma = (System.Globalization.CultureInfo)culture.Clone();
        (comma.NumberFormat.NumberDecimalSeparator, comma.NumberFormat.NumberGroupSeparator) = (",", ".");
        try
        {
            System.Globalization.CultureInfo.CurrentCulture = comma;
            PlayerParameter.ReceiveStatus(true, PlayerParameter.SendStatus());
            Assert.Equal(mine, PlayerParameter.Player2Parameter);
            PlayerParameter.ReceiveBallChange(false, PlayerParameter.SendBallChange());
            Assert.Equal(mine, PlayerParameter.Player2Parameter);
        }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        // At least one stat has a fraction, so the round trips above really cross a decimal
        // separator.
        Assert.Contains(mine, v => v % 1 != 0);
    }

    [Fact]
    public void CancelOrForcedEscapeEndsTheSearch()
    {
        Search();
        Play.Run("call HomeManager.MatchingCancelButton", "wait 20");
        Assert.True(!HomeTests.Shown("HomeCanvas/Matching") && NetworkManagerCustom.IsOffline);
        Assert.Equal("Home\n", Play.Run("scene"));

        // The escape time is 5 seconds instead of the restored 60, so a wait of 6 passes the
        // forced escape.
        ServerSave.OnlineMatchingForceEscapeTime = 5;
        try
        {
            AudioSource.Played.Clear();
            Play.Run("call HomeManager.OnLinePlayCheck", "wait 6");
            Assert.Contains("BGM_matching", AudioSource.Played);
            Assert.True(!HomeTests.Shown("HomeCanvas/Matching") && NetworkManagerCustom.IsOffline);
            Assert.Equal("Home\n", Play.Run("wait 15", "scene"));
        }
        finally { ServerSave.OnlineMatchingForceEscapeTime = 60; }
    }

    [Fact]
    public void DisconnectWinsForTheOneLeftOnce()
    {
        Search();
        Play.Run("wait 25");
        NetworkManagerCustom.Instance.DisconnectResult();
        // The second call, with false, must not replace the first message.
        NetworkManagerCustom.Instance.DisconnectResult(false);
        Assert.Equal("相手の接続が切れました", Disconnected());

        Object.FindObjectOfType<GameController>().NetworkRetryAnother();
        Play.Run("frames 3");
        NetworkManagerCustom.Instance.OnClientDisconnect(NetworkManagerCustom.Instance.client.connection);
        Assert.Equal("あなたの接続が切れました", Disconnected());
        Object.FindObjectOfType<GameController>().NetworkRetryAnother();
        Play.Run("frames 3");
        NetworkManagerCustom.Instance.OnServerDisconnect(NetworkManagerCustom.Instance.client.connection);
        Assert.True(Disconnected() == "相手の接続が切れました" && !NetworkServer.active);
        // Clears the static online flag so it does not carry into later tests.
        GameController.OnlineMode = false;
    }
}
