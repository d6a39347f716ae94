using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    /// <summary>Starts the game as the host does, with no game server: the load screen ends in its reload dialog.</summary>
    [Fact]
    public void StartWithoutServerReachesReloadDialog()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Environment.SetEnvironmentVariable("BOWLING_SERVER", "http://127.0.0.1:" + port + "/");
        HostApp.Boot(Path.Combine(Path.GetTempPath(), "bowling-test-" + Guid.NewGuid().ToString("N")));

        var output = new StringWriter();
        HostApp.Execute("frames 600", output);
        HostApp.Execute("scene", output);
        HostApp.Execute("texts", output);

        var screen = output.ToString();
        Assert.StartsWith("Load", screen);
        Assert.Contains("LoadCanvas/ReloadDialog/Message:", screen);
        Assert.Matches(@"LoadCanvas/LoadManager/loadPercentText: \d+%", screen);
    }
}
