using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Desktop.RPC;

/// <summary>
/// Writes a data folder for the server stand-in (stubs/server): a site right, its token, and a context of one
/// model of two elements whose package holds two chunks of geometry, and the context's element filter. stubs/server/data was written by it.
/// </summary>
public static class ServerData
{
    static string S(int id) => StringResolver.GetString(id);

    public const string Token = "token-1";

    /// <summary>The package's entries by their names in its metadata, and the merged geometry they make.</summary>
    public static readonly Dictionary<int, byte[]> Entries = new Dictionary<int, byte[]>
    {
        [1490411604] = Descriptor(3, 0).Concat(Descriptor(18, 2)).ToArray(),
        [1490412855] = new byte[] { 1, 2, 3, 4, 5, 6 },
        [1490412461] = new byte[] { 10, 11, 12, 13 },
        [1490412473] = new byte[] { 20, 21, 22, 23 },
        [1490412357] = new byte[0],
        [1490412369] = Enumerable.Range(30, 8).Concat(Enumerable.Range(40, 8)).Select(b => (byte)b).ToArray(),
        [1490411624] = new byte[] { 9, 8, 7, 6, 5, 4, 3, 2 },
    };

    public static readonly byte[] Merged = new byte[] { 1, 2, 3, 10, 11, 12, 13 }.Concat(Enumerable.Range(30, 8).Select(b => (byte)b))
        .Concat(new byte[] { 4, 5, 6, 20, 21, 22, 23 }).Concat(Enumerable.Range(40, 8).Select(b => (byte)b)).ToArray();

    // A chunk of one triangle and one vertex, its colours in the first (flags 0) or second (2) colour stream.
    static byte[] Descriptor(uint dataOffset, byte flags) => BitConverter.GetBytes(dataOffset).Concat(new byte[] { 0, 0, 0, 0, 1, 0, 1, flags, 0, 0, 0, 1 }).ToArray();

    public static void Write(string folder)
    {
        Directory.CreateDirectory(Path.Combine(folder, "contexts"));
        Directory.CreateDirectory(Path.Combine(folder, "packages"));
        File.WriteAllText(Path.Combine(folder, "token.txt"), Token);
        File.WriteAllText(Path.Combine(folder, "name.txt"), "Demo site");
        Save(Path.Combine(folder, "rights.xml"), new ViewSiteRights { ID = 7, SiteID = 42, ProjectName = "Demo" });
        Save(Path.Combine(folder, "contexts", "demo.xml"), new Response3DContext
        {
            Handle = "demo", VersionHash = 5, BuildingModelID = 3, State3D = Response3DContextReadinessEnum.Available,
            StateProperties = Response3DContextReadinessEnum.Available, CachePath = string.Empty, Name = "Demo",
            Models = new List<Response3DContextModel> { new Response3DContextModel { UploadID = 1, BaseModelID = 1, FileName = "demo.ifc", CacheVersion = 58, MaxID = 2 } }
        });
        Directory.CreateDirectory(Path.Combine(folder, "elements"));
        Save(Path.Combine(folder, "elements", "demo.xml"), new List<ViewElement>
        {
            new ViewElement { ElementID = 1, Name = "Wall", UniqueID = "w1", FileName = "demo.ifc", FileUploaded = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc) },
            new ViewElement { ElementID = 2, Name = "Slab", UniqueID = "s1", FileName = "demo.ifc", FileUploaded = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc) }
        });
        WritePackage(Path.Combine(folder, "packages", "1.7z"));
        // What any element filter of the context gives: one colour per element, 0 without alpha, 1 red, 2 green;
        // the model has two revisions, neither with a cache file.
        Directory.CreateDirectory(Path.Combine(folder, "filters"));
        using (var deflate = new System.IO.Compression.DeflateStream(File.Create(Path.Combine(folder, "filters", "demo")), System.IO.Compression.CompressionMode.Compress))
            deflate.Write(new uint[] { 0x00FFFFFF, 0xFF0000FF, 0xFF00FF00 }.SelectMany(BitConverter.GetBytes).ToArray(), 0, 12);
        Directory.CreateDirectory(Path.Combine(folder, "lights"));
        Directory.CreateDirectory(Path.Combine(folder, "caches"));
        Save(Path.Combine(folder, "lights", "1.xml"), new List<ViewBuildingModelLight> { new ViewBuildingModelLight { ID = 11, BaseID = 1, Type = FileTypeEnum.IFC, Revision = 1, FileName = "demo.ifc" }, new ViewBuildingModelLight { ID = 12, BaseID = 1, Type = FileTypeEnum.IFC, Revision = 2, FileName = "demo.ifc" } });
        Save(Path.Combine(folder, "caches", "11.xml"), new ViewModelCache { ModelId = 11, CachePath = string.Empty });
        Save(Path.Combine(folder, "caches", "12.xml"), new ViewModelCache { ModelId = 12, CachePath = string.Empty });
        // The site's capture group 7 of one point cloud (element 3, TilesTests.WriteCloud's tile of two points) and its
        // transform to the map (local system: a transverse Mercator on WGS84).
        Directory.CreateDirectory(Path.Combine(folder, "capturegroups"));
        Save(Path.Combine(folder, "capturegroups", "42.xml"), new List<ViewCaptureGroup> { new ViewCaptureGroup { ID = 7, Name = "Scan", CaptureElements = new List<ViewCaptureElement>
        {
            new ViewCaptureElement { CaptureElementID = 3, GroupID = 7, FileType = CaptureElementTypeEnum.Pointcloud, CachePath = "pointclouds/3/", AABB = new AppAABB { XMax = 8, YMax = 8, ZMax = 8 } }
        } } });
        TilesTests.WriteCloud(Directory.CreateDirectory(Path.Combine(folder, "pointclouds", "3")).FullName + "/", "", new[] { new ushort[] { 10, 30, 50 }, new ushort[] { 20, 40, 60 } }, new[] { new byte[] { 255, 0, 0 }, new byte[] { 0, 0, 255 } });
        Directory.CreateDirectory(Path.Combine(folder, "sitetransforms"));
        string transform = new XElement("transform", new XElement(S(1490408010), new XAttribute(S(1490408025), 2), new XAttribute(S(1490410968), "+proj=tmerc +lat_0=0 +lon_0=9 +k=0.9996 +x_0=500000 +ellps=WGS84 +units=m"))).ToString();
        Save(Path.Combine(folder, "sitetransforms", "42.xml"), new List<ViewBuildingTransform> { new ViewBuildingTransform { ID = 1, Name = "Site", GISTransform = transform } });
    }

    /// <summary>
    /// Starts the server stand-in (built beside the tests) on a free port of 127.0.0.1 over the folder.
    /// </summary>
    public static Process Start(string folder, out string url)
    {
        var socket = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        socket.Start();
        int port = ((System.Net.IPEndPoint)socket.LocalEndpoint).Port;
        socket.Stop();
        url = "http://127.0.0.1:" + port;
        Process server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Server.exe") + "\" " + port + " \"" + folder + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
        server.StandardOutput.ReadLine();
        return server;
    }

    static void Save<T>(string file, T value)
    {
        XElement root = new XElement("file");
        new NullableValueSerializer().WriteMember(typeof(T), "value", value, root, null);
        root.Save(file);
    }

    /// <summary>
    /// The package: its metadata (bounds, the entries by name with their number, offset and length, and the
    /// archive name of each number) and the entries, packed by the 7-Zip program.
    /// </summary>
    public static void WritePackage(string archive)
    {
        string staging = Path.Combine(Path.GetTempPath(), "package-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(staging, "outputs"));
        XElement bounds = new XElement(S(1490411914), new XAttribute(S(1490412566), "0 0 0"), new XAttribute(S(1490412586), "1 1 1"));
        XElement root = new XElement(S(1490412022), new XAttribute(S(1490417275), "1"), bounds);
        int number = 0;
        foreach (KeyValuePair<int, byte[]> entry in Entries)
        {
            string name = "outputs/" + (++number).ToString("x8");
            bounds.Add(new XElement(S(entry.Key), new XAttribute("pid", number), new XAttribute("offset", 0), new XAttribute("length", entry.Value.Length)));
            root.Add(new XElement(S(1490411871), new XAttribute(S(1490415823), name)));
            File.WriteAllBytes(Path.Combine(staging, name), entry.Value);
        }
        root.Save(Path.Combine(staging, S(1490415848)));
        File.Delete(archive);
        Process zip = Process.Start(new ProcessStartInfo("7z", "a -t7z -bd \"" + Path.GetFullPath(archive) + "\" " + S(1490415848) + " outputs") { WorkingDirectory = staging, UseShellExecute = false, RedirectStandardOutput = true });
        zip.StandardOutput.ReadToEnd();
        zip.WaitForExit();
        Directory.Delete(staging, true);
    }
}
