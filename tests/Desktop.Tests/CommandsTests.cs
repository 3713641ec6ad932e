using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Desktop;
using Desktop.Commands;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// The page's job groups: each page of tests/pages runs from the program's start against the server stand-in,
/// and each reply is checked against what the command computes from its input.
/// </summary>
public class CommandsTests : IClassFixture<CommandsTests.Server>
{
    public sealed class Server : IDisposable
    {
        public readonly string Url;
        private readonly Process process;
        private readonly string working = Directory.GetCurrentDirectory();

        public Server()
        {
            string folder = Path.Combine(Path.GetTempPath(), "jobs-" + Guid.NewGuid().ToString("N"));
            ServerData.Write(folder);
            process = ServerData.Start(folder, out Url);
            // Downloads and caches land in the working folder under the stand-in strings.
            Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(folder, "work")).FullName);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(working);
            process.Kill();
        }
    }

    private readonly Server server;

    public CommandsTests(Server server) { this.server = server; }

    /// <summary>Runs tests/pages/name.txt; gives each callback's reply (result and status).</summary>
    private Dictionary<string, JObject> Run(string name) => PageRun.RunPage(name, server.Url);

    private static object Field(object owner, string name)
    {
        Type type = owner.GetType();
        while (type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance) == null) type = type.BaseType;
        return type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    private static Commands PageCommands() => (Commands)Field(Field(AppState.MainWindow, "session"), "_webpageCommands");

    private static void AllSucceed(Dictionary<string, JObject> replies, params string[] except)
    {
        Assert.All(replies.Where(reply => !except.Contains(reply.Key)), reply => Assert.Equal("Success", (string)reply.Value["status"]));
    }

    private static double[] Position(JToken hit) => new[] { (double)hit["position"]["x"], (double)hit["position"]["y"], (double)hit["position"]["z"] };

    [Fact]
    public void CameraSetsTheViewAndTheRebuiltProjectionForTheNextFrame()
    {
        AllSucceed(Run("camera"));
        Assert.Equal(-12, Commands.TargetView.M43);
        Assert.Equal((1.5, 2), (RenderSettings.GetProjection().M11, RenderSettings.GetProjection().M22));
    }

    [Fact]
    public void PicksTracesAndSnapsHitWhatLiesOnTheirRays()
    {
        var replies = Run("pick");
        AllSucceed(replies);
        Assert.Equal(new[] { new[] { 0.5, 0, 0.25 }, new[] { 1.0, 0, 1 } }, replies["trace"]["result"].Select(Position));
        Assert.Equal(new[] { 0.5, 0, 0.25 }, Position(replies["snap3"]["result"]["hit"]));
        // The laser's downward probe (slot 1 of 6) meets the ground grid under its start; the others meet nothing.
        JToken[] laser = replies["laser"]["result"].ToArray();
        Assert.Equal(new[] { 0.5, 0, 0 }, Position(laser[1]));
        Assert.Equal(5, laser.Count(slot => slot.Type == JTokenType.Null));
        // The GPU passes of the stand-in device write nothing: no snap line, no bounds, no cut lines.
        Assert.False((bool)replies["snap2"]["result"]["validLine"]);
        Assert.Equal(JTokenType.Null, replies["box"]["result"].Type);
        Assert.Empty(replies["cut"]["result"]);
        Assert.Equal(1, (int)replies["count"]["result"]);
    }

    [Fact]
    public void ClipPlanesAndTheReverseBoxCutShapeTheClipVolume()
    {
        AllSucceed(Run("clip"));
        Commands commands = PageCommands();
        ClipVolume clip = (ClipVolume)Field(commands, "_clipState");
        Line3 plane = clip.ToPlanes().Single();
        Assert.Equal((0, -1, 0, 2), (plane.Direction().X, plane.Direction().Y, plane.Direction().Z, plane.offset));
        Assert.Equal((1, 0.5), (clip.ReverseCut.Value.Extent.X, clip.ReverseCut.Value.Rotation));
        Assert.Equal(new uint[] { 0x00FFFFFF, 0xFF0000FF, 0xFF00FF00 }, commands.Map.ColorMask);
    }

    [Fact]
    public void FiltersAndTheColourMapDecideWhatIsVisible()
    {
        var replies = Run("filter");
        AllSucceed(replies);
        Assert.Equal(new[] { 1, 0, 1, 0 }, new[] { "count0", "count1", "count2", "count3" }.Select(count => (int)replies[count]["result"]));
        Assert.True(PageCommands().Map.IsHidden(2));
    }

    [Fact]
    public void OverlayCommandsReachTheRendererAtTheEndOfTheFrame()
    {
        AllSucceed(Run("overlay"));
        SceneOverlayRenderer overlays = ((ViewRenderer)Field(AppState.MainWindow, "renderer")).postProcessor;
        // A named layer keeps what was recorded into it until it is cleared, and a cleared one is dropped.
        Assert.Equal((true, false), (overlays.IsLayerVisible("c"), overlays.IsLayerHidden("c")));
        Assert.False(overlays.IsLayerVisible("b"));
    }

    [Fact]
    public void ScreenshotTitleBarSettingsAndCleanup()
    {
        var replies = Run("misc");
        AllSucceed(replies);
        Assert.Equal(4 * 2 * 4, Convert.FromBase64String((string)replies["shot"]["result"]).Length);
        Assert.NotEmpty((string)replies["info"]["result"]);
        Assert.Equal(new double[] { 90, 200, 110 }, (double[])Field(AppState.MainWindow, "segments"));
        Assert.Equal(32.0, (double)Field(AppState.MainWindow, "titleBarHeight"));
        Assert.Equal((true, 16), (Settings.Instance.GhostHidden, Settings.Instance.TargetMS));
        Assert.Null(Settings.Context);
    }

    [Fact]
    public void UnknownMethodsAndBadArgumentsAnswerWithTheirErrors()
    {
        var replies = Run("errors");
        Func<string, (string, string)> error = name => ((string)replies[name]["status"], (string)replies[name]["result"]["exception"]["type"]);
        Assert.Equal(("MethodNotFound", "MethodNotFoundException"), error("fly"));
        Assert.Equal(("Failure", "CommandArgumentException"), error("cut"));
        Assert.Equal(("Failure", "CommandArgumentException"), error("snap2"));
        Assert.Equal(("InvalidArgument", "InvalidValueException"), error("cam"));
        Assert.Equal(("MissingArgument", "MissingElementException"), error("miss"));
        // An icon that can't be loaded answers with its error; the next call of it gets the fallback icon.
        Assert.Equal(("Failure", "UriFormatException"), error("icon3"));
        Assert.Equal("Success", (string)replies["icon"]["status"]);
    }

    [Fact]
    public void ACallSupersededByALaterOneStillQueuedIsDropped()
    {
        var replies = Run("superseded");
        AllSucceed(replies);
        Assert.Equal(JTokenType.Null, replies["s1"]["result"].Type);
        Assert.Equal(new[] { 1.0, 0, 1 }, Position(replies["s2"]["result"]["hit"]));
        Assert.Equal(JTokenType.Null, replies["f1"]["result"].Type);
        // Laser traces give way only to a later one of the same handle.
        Assert.Equal(JTokenType.Null, replies["l1"]["result"].Type);
        Assert.Equal(new[] { JTokenType.Array, JTokenType.Array }, new[] { "l2", "l3" }.Select(name => replies[name]["result"].Type).ToArray());
    }
}
