using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Clash and clearance modes, compare and history, and cut-and-fill volume, each run from the program's start
/// on a page that first loads the server stand-in's demo context.
/// </summary>
public class CommandModesTests
{
    static Dictionary<string, JObject> RunOnDemo(params string[] page)
    {
        string folder = Path.Combine(Path.GetTempPath(), "modes-" + Guid.NewGuid().ToString("N"));
        ServerData.Write(folder);
        Process server = ServerData.Start(folder, out string url);
        // Under the stand-in strings the download and cache paths are relative: they land in the working folder.
        string working = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(folder, "work")).FullName);
        try
        {
            var messages = new[] { "init@Init@{\"args\":{\"auth\":\"" + ServerData.Token + "\",\"siteRightsID\":7,\"bimProxyUrl\":\"" + url + "\"}}", "ctx@SetContext@{\"args\":{\"handle\":\"demo\"}}" }.Concat(page).ToArray();
            var callbacks = messages.Select(message => message.Substring(0, message.IndexOf('@'))).ToArray();
            return PageRun.Run(messages, callbacks).Where(reply => reply.Callback != "Notification").ToDictionary(reply => reply.Callback, reply => reply.Json);
        }
        finally
        {
            Directory.SetCurrentDirectory(working);
            server.Kill();
        }
    }

    static JToken Result(Dictionary<string, JObject> replies, string callback)
    {
        Assert.Equal("Success", (string)replies[callback]["status"]);
        return replies[callback]["result"];
    }

    [Fact]
    public void ClashQueriesWithNothingRunAnswerEmptyAndLeavingTheModeRestoresTheColours()
    {
        var replies = RunOnDemo(
            "coll@GetCollidingElements@{\"args\":{\"startId\":0,\"pageSize\":10}}",
            "with@GetCollisionsWith@{\"args\":{\"sourceId\":1,\"pageSize\":10}}",
            "meta@GetCollisionsMetaData@{\"args\":{\"startId\":0,\"pageSize\":10}}",
            "none@RunClashes@{\"args\":{\"clashTaskDescriptions\":[]}}",
            "exit@ExitCollisionsMode@{\"args\":{}}");

        Assert.Equal(0, (int)Result(replies, "coll")["totalCount"]);
        Assert.Empty(Result(replies, "with")["collisions"]);
        Assert.Empty(Result(replies, "meta"));
        Assert.Empty(Result(replies, "none"));
        Assert.Equal(JTokenType.Null, Result(replies, "exit").Type);
    }

    [Fact]
    public void CompareStopsAtTheLicenceCheckWhileHistoryListsTheModelsRevisionsByCache()
    {
        var replies = RunOnDemo(
            "cmp@SetCompareContext@{\"args\":{\"compareHandle\":\"demo\"}}",
            "page@GetComparedElements@{\"args\":{\"pageSize\":10,\"page\":0}}",
            "hist@GetElementHistory@{\"args\":{\"renderColor\":1}}",
            "one@GetElementHistory@{\"args\":{\"renderColor\":1,\"buildingModelIds\":[12]}}",
            "out@GetElementHistory@{\"args\":{\"renderColor\":9}}",
            "off@SetCompareContext@{\"args\":{\"compareHandle\":null}}");

        Assert.Contains("license", (string)replies["cmp"]["result"]["exception"]["message"]);
        Assert.Equal(0, (int)Result(replies, "page")["totalRowCount"]);
        // Both revisions have the same (empty) cache path, so they count as one, and it has no file.
        Assert.Equal((11, false), Result(replies, "hist").Select(entry => ((int)entry["buildingModelId"], (bool)entry["fileExists"])).Single());
        Assert.Equal(12, (int)Result(replies, "one").Single()["buildingModelId"]);
        Assert.Empty(Result(replies, "out"));
        Assert.Equal(JTokenType.Null, Result(replies, "off").Type);

        // With no primary context loaded there is nothing to compare against.
        var alone = PageRun.Run(new[] { "cmp@SetCompareContext@{\"args\":{\"compareHandle\":\"demo\"}}" }, "cmp").Single(reply => reply.Callback == "cmp").Json;
        Assert.Equal("CommandArgumentException", (string)alone["result"]["exception"]["type"]);
    }

    [Fact]
    public void VolumeGridsSpanTheGivenAreaAndMeasureNothingWhereNoSurfaceWasDrawn()
    {
        const string slopedMesh = "{\"Vertices\":[{\"Position\":{\"X\":0,\"Y\":2,\"Z\":0},\"Distance\":1},{\"Position\":{\"X\":4,\"Y\":2,\"Z\":0},\"Distance\":-1},{\"Position\":{\"X\":0,\"Y\":2,\"Z\":2},\"Distance\":1}],\"Indices\":[0,1,2],\"CutAngle\":45,\"FillAngle\":30}";
        var replies = RunOnDemo(
            "vol@CalculateVolumeWithSlope@{\"args\":{\"surfaceDescriptor\":\"1\",\"mesh\":" + slopedMesh + "}}",
            "tex@GenerateVolumeTextureViewWithSlope@{\"args\":{\"surfaceDescriptor\":\"1\",\"mesh\":" + slopedMesh + ",\"bb\":{\"Min\":{\"X\":1,\"Y\":0,\"Z\":2},\"Max\":{\"X\":5,\"Y\":3,\"Z\":4}}}}");

        // The stand-in device draws no heights, so no cell is covered and both volumes are nil.
        Assert.Equal((0.0, 0.0), ((double)Result(replies, "vol")["cutVolume"], (double)Result(replies, "vol")["fillVolume"]));
        JToken view = Result(replies, "tex");
        // A 4 by 2 area gets 512 by 256 cells of four bytes; the texture's corner and axes are the area's.
        Assert.Equal(512 * 256 * 4, Convert.FromBase64String((string)view["texture"]).Length);
        JToken world = view["texture2World"];
        Assert.Equal(new[] { 4.0, 2.0, 1.0, 3.0, 2.0 }, new[] { "m11", "m23", "m41", "m42", "m43" }.Select(m => (double)world[m]));
    }
}
