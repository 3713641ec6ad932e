using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Clash and clearance modes, compare and history, and cut-and-fill volume, each run from the program's start
/// on a page that first loads the server stand-in's demo context.
/// </summary>
public class CommandModesTests : IClassFixture<CommandsTests.Server>
{
    private readonly CommandsTests.Server server;

    public CommandModesTests(CommandsTests.Server server) { this.server = server; }

    static JToken Result(Dictionary<string, JObject> replies, string callback)
    {
        Assert.Equal("Success", (string)replies[callback]["status"]);
        return replies[callback]["result"];
    }

    [Fact]
    public void ClashQueriesWithNothingRunAnswerEmptyAndLeavingTheModeRestoresTheColours()
    {
        var replies = PageRun.RunPage("clash", server.Url);

        Assert.Equal(0, (int)Result(replies, "coll")["totalCount"]);
        Assert.Empty(Result(replies, "with")["collisions"]);
        Assert.Empty(Result(replies, "meta"));
        Assert.Empty(Result(replies, "none"));
        Assert.Equal(JTokenType.Null, Result(replies, "exit").Type);
    }

    [Fact]
    public void CompareStopsAtTheLicenceCheckWhileHistoryListsTheModelsRevisionsByCache()
    {
        var replies = PageRun.RunPage("compare", server.Url);

        Assert.Contains("license", (string)replies["cmp"]["result"]["exception"]["message"]);
        Assert.Equal(0, (int)Result(replies, "page")["totalRowCount"]);
        // Both revisions have the same (empty) cache path, so it is read once and listed for each; it has no file.
        Assert.Equal(new[] { (11, false), (12, false) }, Result(replies, "hist").Select(entry => ((int)entry["buildingModelId"], (bool)entry["fileExists"])));
        Assert.Equal(12, (int)Result(replies, "one").Single()["buildingModelId"]);
        Assert.Empty(Result(replies, "hist9"));
        Assert.Equal(JTokenType.Null, Result(replies, "off").Type);

        // With no primary context loaded there is nothing to compare against.
        var alone = PageRun.Run(new[] { "cmp@SetCompareContext@{\"args\":{\"compareHandle\":\"demo\"}}" }, "cmp").Single(reply => reply.Callback == "cmp").Json;
        Assert.Equal("CommandArgumentException", (string)alone["result"]["exception"]["type"]);
    }

    [Fact]
    public void VolumeGridsSpanTheGivenAreaAndMeasureNothingWhereNoSurfaceWasDrawn()
    {
        var replies = PageRun.RunPage("volume", server.Url);

        // The stand-in device draws no heights, so no cell is covered and both volumes are nil.
        Assert.Equal((0.0, 0.0), ((double)Result(replies, "slope")["cutVolume"], (double)Result(replies, "slope")["fillVolume"]));
        JToken view = Result(replies, "texs");
        // A 4 by 2 area gets 512 by 256 cells of four bytes; the texture's corner and axes are the area's.
        Assert.Equal(512 * 256 * 4, Convert.FromBase64String((string)view["texture"]).Length);
        JToken world = view["texture2World"];
        Assert.Equal(new[] { 4.0, 2.0, 1.0, 3.0, 2.0 }, new[] { "m11", "m23", "m41", "m42", "m43" }.Select(m => (double)world[m]));
    }
}
