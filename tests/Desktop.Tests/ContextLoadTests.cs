using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Desktop;
using Desktop.RPC;
using Xunit;

/// <summary>
/// Loading a context from the server stand-in through the program's loaders.
/// </summary>
public class ContextLoadTests
{
    static string S(int id) => StringResolver.GetString(id);

    [Fact]
    public void AContextLoadsFromTheStandInAndAComparisonStopsAtTheLicenceCheck()
    {
        string folder = Path.Combine(Path.GetTempPath(), "load-" + Guid.NewGuid().ToString("N"));
        ServerData.Write(folder);
        Process server = ServerData.Start(folder, out string url);
        // Under the stand-in strings the download and cache paths are relative: they land in the working folder.
        string working = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(folder, "work")).FullName);
        try
        {
            Settings.Instance = new Settings { Auth = ServerData.Token, SiteRightID = 7, ProxyUrl = url };
            ValueRule client = ClientFactory.CreateDefaultClient();
            Response3DContext context = client.GetResponse3DContext("demo", true, RenderCache.GetCacheVersion());
            var progress = new List<bool>();

            List<TileRecord> records = new ResultCollector(context.Models, new List<string>(), context.CachePath, client, CancellationToken.None).Collect(1f, 1f, (downloading, text) => progress.Add(downloading));

            TileRecord record = records.Single();
            Assert.Equal((2, 1, "demo.ifc"), (record.Id, record.Group, record.Title));
            Assert.Equal((true, false), (progress.First(), progress.Last()));
            // The package was downloaded and unpacked where DownloadBatch puts it.
            string downloaded = S(1490389908) + Path.GetFileNameWithoutExtension(record.BaseKey) + S(1490389949);
            Assert.Equal(ServerData.Merged, File.ReadAllBytes(RenderFiles.GetQuaternaryPath(downloaded, Directory.GetParent(record.BaseKey).FullName)));

            Settings.Context = context;
            ModelImporterException refused = Assert.Throws<ModelImporterException>(() => new ContextLoader().Load(records, "demo", new Vector3(0, 0, 0), (downloading, text) => { }, CancellationToken.None));
            Assert.Contains("license", refused.Message);
        }
        finally
        {
            Directory.SetCurrentDirectory(working);
            server.Kill();
        }
    }

    [Fact]
    public void ACancelledBackgroundLoadCountsNothingAndEndsItsWaitWithoutThrowing()
    {
        var cancelled = new CancellationTokenSource();
        cancelled.Cancel();
        AsyncLoadResult load = AsyncLoadResult.Start(null, new List<string> { "demo" }, cancelled.Token);
        load.ApplyToFirstReady(10000);
        Assert.True(load.IsDone());
        Assert.Equal((-1, -1, -1L, -1L), (load.SumPrimary(), load.SumSecondary(), load.SumSizeA(), load.SumSizeB()));
    }
}
