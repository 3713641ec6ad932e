/*
 * Tests the RPC client from ClientFactory.CreateClient against local HTTP endpoints. A Probe
 * listener records each request's path, content type and body, and answers with queued XML replies
 * built by Reply. This lets the tests check both how a call is serialized and how the client reads
 * results, error codes and retries. Other tests unpack a package written by ServerData through
 * RenderFiles, reopen a FileCache over the same root, and make a full round trip against the
 * server process started by ServerData.Start over its data folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Desktop.Commands;
using Desktop.RPC;
using Xunit;

public class RpcTests
{
    /// <summary>
    /// Every element and attribute name in requests and replies is resolved through StringResolver,
    /// so the assertions compare against whatever it returns for each id.
    /// </summary>
    static string S(int id) => StringResolver.GetString(id);

    static int FreePort()
    {
        // Binding port 0 lets the system pick an unused loopback port. The listener is stopped
        // again so the probe, or nobody at all, can take that port.
        TcpListener socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        int port = ((IPEndPoint)socket.LocalEndpoint).Port;
        socket.Stop();
        return port;
    }

    /// <summary>
    /// An HTTP listener on 127.0.0.1 that keeps each request and answers with the next reply given.
    /// </summary>
    sealed class Probe : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly string Url = "http://127.0.0.1:" + FreePort();
        public readonly List<(string Path, string ContentType, byte[] Body)> Requests = new List<(string, string, byte[])>();

        public Probe(params XElement[] replies)
        {
            // HttpListener requires each prefix to end with a slash.
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            // One background thread serves the replies in order, one request per reply, so it
            // never keeps the test process alive.
            new Thread(() =>
            {
                // Ends when the replies are used up, or quietly when a failed test closes the listener first.
                try
                {
                    foreach (XElement reply in replies)
                    {
                        HttpListenerContext context = listener.GetContext();
                        MemoryStream body = new MemoryStream();
                        context.Request.InputStream.CopyTo(body);
                        // The request is recorded before the reply is written, so by the time the
                        // client call returns its entry is already in Requests for the test thread
                        // to read.
                        Requests.Add((context.Request.Url.AbsolutePath, context.Request.ContentType, body.ToArray()));
                        byte[] bytes = Encoding.UTF8.GetBytes(reply.ToString());
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Parses a recorded body and returns the root's only child, the call element whose
        /// attributes carry the arguments; Single throws if there is not exactly one child.
        /// </summary>
        public XElement Call(int index) => XElement.Parse(Encoding.UTF8.GetString(Requests[index].Body)).Elements().Single();

        /// <summary>
        /// Closing the listener makes a pending GetContext throw, which the thread's catch
        /// swallows.
        /// </summary>
        public void Dispose() => listener.Close();
    }

    /// <summary>A reply in the service's shape: its code and text, and the result under the name the client reads.</summary>
    static XElement Reply(string code, string text = "", Type type = null, object value = null)
    {
        // The root carries the code and the text. A value is written only when a type is given, so
        // Reply(Ok) answers calls whose result is not read.
        XElement reply = new XElement("reply", new XAttribute(S(1490409763), code), new XAttribute(S(1490409782), text));
        if (type != null)
            new NullableValueSerializer().WriteMember(type, S(1490386369), value, reply, null);
        return reply;
    }

    static readonly string Ok = S(1490409672);

    [Fact]
    public void CallsSendTheirArgumentsAndReadTheirReplies()
    {
        // BuildingID is left unset so the read-back can show that a missing nullable stays null,
        // and VersionHash is negative so its sign is checked too.
        var context = new Response3DContext { Handle = "h", VersionHash = -3, BuildingModelID = 9, State3D = Response3DContextReadinessEnum.Available, Models = new List<Response3DContextModel> { new Response3DContextModel { Path = "p", OffsetX = 1.5 } } };
        var capture = new ViewCaptureElement { FileType = CaptureElementTypeEnum.Image360, RecordingTime = new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc) };
        // The five replies are consumed by the five calls below in order, so probe.Requests[i] and
        // probe.Call(i) belong to the i-th call.
        using (var probe = new Probe(Reply(Ok, "", typeof(Response3DContext), context), Reply(Ok, "", typeof(ViewCaptureElement), capture),
            Reply(Ok, "", typeof(List<ViewModelCache>), new List<ViewModelCache>()), Reply(Ok), Reply(Ok, "", typeof(ViewElementFilter), new ViewElementFilter())))
        {
            ValueRule client = ClientFactory.CreateClient("token", 7, probe.Url);

            Response3DContext read = client.GetResponse3DContext("h", true, 58);
            Assert.Equal(("h", -3, 9, (int?)null, Response3DContextReadinessEnum.Available), (read.Handle, read.VersionHash, read.BuildingModelID, read.BuildingID, read.State3D));
            Assert.Equal(1.5, read.Models.Single().OffsetX);
            XElement call = probe.Call(0);
            Assert.Equal("/" + S(1490380514), probe.Requests[0].Path);
            Assert.Equal("2", XElement.Parse(Encoding.UTF8.GetString(probe.Requests[0].Body)).Attribute(S(1490417275)).Value);
            // The token and the 7 given to CreateClient are sent as attributes of each call
            // alongside its own arguments; true is written as "True".
            Assert.Equal(new[] { "token", "7", "h", "True", "58" }, new[] { 1490383551, 1490383540, 1490380529, 1490380445, 1490380457 }.Select(n => call.Attribute(S(n)).Value));

            ViewCaptureElement created = client.CreateCaptureElement(4, "t", CaptureElementTypeEnum.Pointcloud, new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc), new Desktop.RPC.AppAABB { XMax = 2 }, "d");
            // The result comes from the reply, not from the arguments: FileType is Image360
            // although Pointcloud was sent.
            Assert.Equal((CaptureElementTypeEnum.Image360, capture.RecordingTime), (created.FileType, created.RecordingTime));
            call = probe.Call(1);
            Assert.Equal("1" + S(1490411475) + "Pointcloud", call.Attribute(S(1490386237)).Value);
            // 1970-01-02 UTC is sent as milliseconds since the Unix epoch: 86,400 s × 1000 =
            // 86,400,000.
            Assert.Equal("86400000", call.Attribute(S(1490380742)).Value);
            Assert.Equal("2", call.Element(S(1490380734)).Attribute("XMax").Value);

            client.ListModelCaches(new List<int> { 5, 6 });
            // The list {5, 6} is sent as a single attribute with a resolved separator between the
            // items.
            Assert.Equal("5" + S(1490414976) + "6", probe.Call(2).Attribute(S(1490375764)).Value);

            // A byte[] of 32 bytes or more goes as a part of its own; a smaller one stays in the XML.
            byte[] data = Enumerable.Range(0, 40).Select(b => (byte)b).ToArray();
            client.UpdateElementFilter(3, "walls", "q", data, null);
            Assert.StartsWith(S(1490411047), probe.Requests[3].ContentType);
            // Code page 28591 maps each byte 0–255 to one character, so this substring search
            // compares raw bytes exactly.
            Assert.Contains(Encoding.GetEncoding(28591).GetString(data), Encoding.GetEncoding(28591).GetString(probe.Requests[3].Body));
            client.GetElementFilter(null, "n", "q", new byte[] { 1, 2 }, null);
            // Two bytes fall below the 32-byte threshold, so they stay inline as Base64: {1, 2} is
            // "AQI=".
            Assert.Equal("AQI=", probe.Call(4).Attribute(S(1490387217)).Value);
        }
    }

    [Fact]
    public void ErrorCodesRaiseTheirExceptions()
    {
        // The same code raises a different exception depending on the reply's text, while a second
        // code carries its text as the exception message.
        using (var probe = new Probe(Reply(S(1490391644), S(1490375377)), Reply(S(1490391644), "other"), Reply(S(1490391736), "signed out")))
        {
            ValueRule client = ClientFactory.CreateClient("token", 7, probe.Url);
            Assert.Throws<ValueRule.lt>(() => client.GetSiteName());
            Assert.Equal(S(1490391644), Assert.Throws<ServiceClient.ServiceFaultException>(() => client.GetSiteName()).Code);
            Assert.Equal("signed out", Assert.Throws<ValueRule.ly>(() => client.GetSiteName()).Message);
        }
        ValueRule unreachable = ClientFactory.CreateClient("token", 7, "http://127.0.0.1:" + FreePort());
        // Nothing listens on a fresh free port, so the failure is a transport exception rather
        // than a service fault.
        Assert.Throws<ServiceClient.HttpLoadException>(() => unreachable.GetSiteName());
    }

    [Fact]
    public void TheRetryCodeResendsOnce()
    {
        string retry = S(1490409690);
        // The first call gets a retry and then Ok, and returns after two requests. The second call
        // gets two retries in a row and fails with the retry code, which makes four requests in
        // all.
        using (var probe = new Probe(Reply(retry), Reply(Ok, "", typeof(string), "site"), Reply(retry), Reply(retry)))
        {
            ValueRule client = ClientFactory.CreateClient("token", 7, probe.Url);
            Assert.Equal("site", client.GetSiteName());
            Assert.Equal(retry, Assert.Throws<ServiceClient.ServiceFaultException>(() => client.GetSiteName()).Code);
            Assert.Equal(4, probe.Requests.Count);
        }
    }

    [Fact]
    public void APackageIsUnpackedThroughRenderFiles()
    {
        string folder = Path.Combine(Path.GetTempPath(), "package-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        string package = Path.Combine(folder, "model.pkg");
        ServerData.WritePackage(package);
        string into = Path.Combine(folder, "out");
        // Files of an earlier, larger package at the same paths are replaced, not overwritten in part.
        Directory.CreateDirectory(into);
        foreach (string stale in new[] { RenderFiles.GetPrimaryPath(package, into), RenderFiles.GetTertiaryPath(package, into), RenderFiles.GetQuaternaryPath(package, into) })
            File.WriteAllBytes(stale, new byte[64 * 1024]);

        // Entry extraction is handed to ArchiveAccess for each entry RenderFiles asks for.
        RenderFiles.WritePackage(package, (path, stream, entry) => ArchiveAccess.ExtractEntryToStream(path, stream, entry, ArchiveContext.None), into);

        // The stale 64 KiB files are longer than the new content, so any leftover tail would make
        // these exact comparisons fail.
        Assert.Equal(ServerData.Merged, File.ReadAllBytes(RenderFiles.GetQuaternaryPath(package, into)));
        Assert.Equal(ServerData.Entries[1490411604], File.ReadAllBytes(RenderFiles.GetSecondaryPath(package, into)));
        Assert.Equal(ServerData.Entries[1490411624], File.ReadAllBytes(RenderFiles.GetTertiaryPath(package, into)));
        // Assert.Throws matches the exact type, so a missing entry must raise a plain Exception.
        Assert.Throws<Exception>(() => ArchiveAccess.ExtractEntryToStream(package, new MemoryStream(), "missing", ArchiveContext.None));
    }

    [Fact]
    public void TheCacheIndexKeepsTheFilesItListsForTheNextCopy()
    {
        string root = Path.Combine(Path.GetTempPath(), "cache-" + Guid.NewGuid().ToString("N"));
        var cache = new FileCache(root);
        string kept = Path.Combine(root, "model.a"), stray = Path.Combine(root, "stray.a");
        File.WriteAllText(kept, "x");
        // Only kept is recorded in the persisted index; stray is written afterwards.
        cache.AddAndPersist(new[] { kept }, null, null);
        File.WriteAllText(stray, "x");

        // The test expects that opening a second FileCache on the same root deletes files missing
        // from the index and leaves the listed ones.
        new FileCache(root);

        Assert.Equal((true, false), (File.Exists(kept), File.Exists(stray)));
    }

    [Fact]
    public void TheServerStandInServesAContextAndItsPackage()
    {
        string folder = Path.Combine(Path.GetTempPath(), "server-" + Guid.NewGuid().ToString("N"));
        ServerData.Write(folder);
        // Start returns only after the server has written its first line of output; the finally
        // block kills the process even when an assertion fails.
        Process server = ServerData.Start(folder, out string url);
        try
        {
            ValueRule client = ClientFactory.CreateClient(ServerData.Token, 7, url);
            // 42 is the SiteID that ServerData.Write saves in rights.xml.
            Assert.Equal(42, client.GetCurrentSiteRights().SiteID);

            Response3DContext context = client.GetResponse3DContext("demo", true, 58);
            Assert.Equal("demo", client.Get3DContextByIndex(3, 58, true).Handle);
            Assert.Equal(new[] { "Wall", "Slab" }, client.ListElements("demo", 0, new List<int>(), false).Select(element => element.Name));
            Response3DContextModel model = context.Models.Single();
            long transferred = 0;
            string downloaded = Path.Combine(folder, "downloaded");
            // The package's address as DownloadBatch makes it from the model's path.
            string packageUrl = model.Path.Substring(0, model.Path.LastIndexOf(S(1490412803)) + 1) + S(1490389892);
            // The cancel callback always returns false. The transferred total, passed by ref, must
            // end equal to the model's DC4Size.
            new SegmentedDownloader(15000, () => false).DownloadFileSegmented(packageUrl, downloaded, model.DC4Size, ref transferred, false);
            Assert.Equal(File.ReadAllBytes(Path.Combine(folder, "packages", "1.7z")), File.ReadAllBytes(downloaded));
            Assert.Equal(model.DC4Size, transferred);

            Assert.Equal(S(1490391644), Assert.Throws<ServiceClient.ServiceFaultException>(() => client.GetResponse3DContext("unknown", true, 58)).Code);
            // A token that differs from the one in token.txt raises the same exception as the
            // signed-out reply.
            Assert.Throws<ValueRule.ly>(() => ClientFactory.CreateClient("wrong", 7, url).GetCurrentSiteRights());
        }
        finally
        {
            server.Kill();
        }
    }
}
