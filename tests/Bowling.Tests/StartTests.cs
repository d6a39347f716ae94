/*
 * Play starts the game the way the host does and runs its commands. Boot picks the save folder,
 * free loopback ports and the server address through environment variables, writes an optional
 * seed, then boots HostApp. Run sends commands and returns their combined output, and ServerState
 * reads the server's JSON file from the folder. StartTests use it to check the start-up paths, one
 * test at a time because Play and the game keep static state.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does: a save folder, the server stand-in on a free loopback port.</summary>
public static class Play
{
    /// <summary>
    /// Holds the folder of the last Boot or NewFolder call; ServerState, Server and the shop
    /// helpers read under it.
    /// </summary>
    public static string Folder;

    /// <summary>
    /// Creates the path of a fresh temp folder named with a GUID and also makes it current.
    /// </summary>
    public static string NewFolder() => Folder = Path.Combine(Path.GetTempPath(), "bowling-test-" + Guid.NewGuid().ToString("N"));

    public static void Boot(string folder, bool serverReachable = true, JObject seed = null)
    {
        Folder = folder;
        var port = FreePort();
        Environment.SetEnvironmentVariable("BOWLING_SERVER_PORT", port.ToString());
        // Without a reachable server, the address points at a second free port where nothing
        // listens, so requests fail.
        Environment.SetEnvironmentVariable("BOWLING_SERVER", "http://127.0.0.1:" + (serverReachable ? port : FreePort()) + "/");
        if (seed != null)
        {
            Directory.CreateDirectory(Path.Combine(folder, "server"));
            // The seed is written before boot so it is in place when the server starts.
            File.WriteAllText(Path.Combine(folder, "server", "seed.json"), seed.ToString());
        }
        HostApp.Boot(folder);
    }

    public static string Run(params string[] commands)
    {
        var output = new StringWriter();
        // All commands write to one writer, so the result is their output in order.
        foreach (var command in commands) HostApp.Execute(command, output);
        return output.ToString();
    }

    /// <summary>
    /// Reads the seed shipped with the build, not the test folder; tests edit this copy and pass it
    /// to Boot.
    /// </summary>
    public static JObject Seed() => JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServer", "seed.json")));

    /// <summary>Stops the game's server (a network error from then on) or starts it again on the same port and data.</summary>
    public static void Server(bool up)
    {
        // The server is started in both cases and stopped at once when up is false.
        var server = GameServer.GameServer.Start(int.Parse(Environment.GetEnvironmentVariable("BOWLING_SERVER_PORT")), Path.Combine(Folder, "server"));
        if (!up) server.Stop();
    }

    public static JObject ServerState() => JObject.Parse(File.ReadAllText(Path.Combine(Folder, "server", "server.json")));

    static int FreePort()
    {
        // Port 0 lets the system choose a free port, and the listener is stopped so the game's
        // server can bind it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}

public class StartTests
{
    [Fact]
    public void StartWithoutServerReachesReloadDialog()
    {
        Play.Boot(Play.NewFolder(), serverReachable: false);

        var screen = Play.Run("frames 1200", "scene", "texts");

        Assert.StartsWith("Load", screen);
        Assert.Contains("LoadCanvas/ReloadDialog/Message:", screen);
        Assert.Matches(@"LoadCanvas/LoadManager/loadPercentText: \d+%", screen);
        // Returns the text of the tip message line; tapping the tips area must change it.
        static string Tip(string texts) => texts.Split("Tips/messageText: ")[1].Split('\n')[0];
        Assert.NotEqual(Tip(screen), Tip(Play.Run("tap LoadCanvas/Tips", "wait 1", "texts")));
    }

    [Fact]
    public void FirstRunRegistersAndReachesTutorialThenSecondRunLogsInAndReachesHome()
    {
        var folder = Play.NewFolder();
        Play.Boot(folder);

        Assert.Equal("Game\n", Play.Run("frames 1200", "scene"));
        var id = SaveData.GenerateId;
        Assert.False(string.IsNullOrEmpty(id));
        // A first run registers, gets an id and goes into the tutorial game with the initial ball,
        // head and box.
        Assert.True(GameController.isTutorial);
        Assert.Equal(MstDatas.SetIDInitialize[6], SaveData.BallID);
        Assert.Equal(MstDatas.SetIDInitialize[0], SaveData.CharacterHeadID);
        Assert.Equal(MstDatas.BoxMstList.Find(b => b.bt == -1).i, BoxManager.BoxIDs[0]);
        Assert.Equal(((JArray)Play.Seed()["tipsList"]).Count, TipsManager.TipsMasterList.Count);

        SaveData.TutorialEnd = 1;
        // Restarting on the same folder keeps the id, and the server counts a second login.
        Play.Boot(folder);

        Assert.Equal("Home\n", Play.Run("frames 1200", "scene"));
        Assert.Equal(id, SaveData.GenerateId);
        Assert.Equal(2, (int)Play.ServerState()["users"][id]["login_count"]);
    }

    [Fact]
    public void NewerVersionStopsStartUpUntilLaterUnlessForced()
    {
        var seed = Play.Seed();
        // A newer version in the seed shows the market dialog with a close button, and No
        // continues the start.
        seed["generalList"][0]["string1"] = "1.1.0";
        Play.Boot(Play.NewFolder(), seed: seed);

        var screen = Play.Run("frames 600", "scene", "texts");
        Assert.StartsWith("Load", screen);
        Assert.Contains("LoadCanvas/MarketInduction/Dialog/CloseButton/Text:", screen);
        Assert.Equal("Game\n", Play.Run("call MarketInduction.NoButton", "frames 1200", "scene"));

        // With int2 set, the dialog has no close button and the start stays on Load.
        seed["generalList"][0]["int2"] = 1;
        Play.Boot(Play.NewFolder(), seed: seed);

        screen = Play.Run("frames 1200", "scene", "texts");
        Assert.StartsWith("Load", screen);
        Assert.Contains("LoadCanvas/MarketInduction/Dialog/Message:", screen);
        Assert.DoesNotContain("CloseButton", screen);
    }

    [Fact]
    public void FailedTipsRequestDoesNotHoldUpStartUp()
    {
        var seed = Play.Seed();
        seed.Remove("tipsList");
        Play.Boot(Play.NewFolder(), seed: seed);

        Assert.Equal("Game\n", Play.Run("frames 1200", "scene"));
    }

    [Fact]
    public void NoIdWithCheatDiamondsNeverStartsLoading()
    {
        var folder = Play.NewFolder();
        UnityEngine.StandIn.Reset(folder);
        // A save with no id and this diamond count stays on Load, registers nothing and creates no
        // server file.
        SaveData.Diamond = 99998;
        Play.Boot(folder);

        Assert.StartsWith("Load", Play.Run("frames 1200", "scene"));
        Assert.True(string.IsNullOrEmpty(SaveData.GenerateId));
        Assert.False(File.Exists(Path.Combine(folder, "server", "server.json")));
    }

    [Fact]
    public void NextTipsButtonChangesTheTip()
    {
        Play.Boot(Play.NewFolder(), serverReachable: false);
        Play.Run("frames 120");
        var tip = Play.Run("texts");

        var next = Play.Run("call TipsManager.NextTipsButton", "frames 60", "texts");

        Assert.Contains("LoadCanvas/Tips/titleText:", next);
        Assert.NotEqual(tip, next);
    }

    [Fact]
    public void ATipWithAnUnreadableTimeShowsItsTenSeconds()
    {
        var tips = TipsManager.TipsMasterList;
        // The list is replaced by one tip and restored in finally, since it is static.
        TipsManager.TipsMasterList = new() { new TipsManager.TipsMaster(1, 1, 0, "", "Tips", "ONLY", "Tips", "ONLY") };
        try
        {
            Play.Boot(Play.NewFolder(), serverReachable: false);
            Play.Run("wait 5");
            var group = StandIn.SceneObjects.First(g => g.name == "tipsCanvasGroup").GetComponent<CanvasGroup>();
            Assert.True(group.alpha >= 1);
            // The only tip is fully shown after 5 seconds and is still shown 4 seconds later.
            Assert.Contains("LoadCanvas/Tips/messageText: ONLY", Play.Run("wait 4", "texts"));
        }
        finally { TipsManager.TipsMasterList = tips; }
    }
}
