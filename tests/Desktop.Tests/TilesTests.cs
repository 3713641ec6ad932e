/*
 * Checks the readers that turn map and point-cloud data into renderable data, each fed files the
 * test writes itself. The glTF mesh loader gets a GLB built byte by byte, and the tileset walk
 * gets tileset JSON served from a local HttpListener. The point-cloud loader gets a folder holding
 * processing metadata and one gzipped tile. LoadCloud and WriteCloud are shared with
 * PointPickingTests, which picks points from the loaded cloud on a real graphics device. Each
 * class sits in an xUnit collection, so tests of the same collection never run at the same time,
 * which matters for shared state such as Settings.Instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.IO.Compression;
using System.Text;
using BimServer.Rendering.PointClouds.Contracts;
using Desktop.GoogleTiles;
using Desktop.RPC;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xunit;

// Point clouds and 3-D map tiles: the glTF reader, the tileset walk and the point-cloud tile reader,
// on small files each test writes.
[Collection("Settings")]
public class TilesTests
{
    /// <summary>
    /// Each call makes a fresh folder named by a GUID, so tests never share or overwrite each
    /// other's files.
    /// </summary>
    static string TempDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "tiles-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    // A GLB file: the JSON chunk, then the binary chunk, each padded to 4 bytes.
    static string WriteGlb(string json, byte[] bin)
    {
        // Pads the JSON with spaces to a multiple of 4; for example, a 10-character text becomes
        // (10 + 3) / 4 * 4 = 12 bytes.
        byte[] text = Encoding.UTF8.GetBytes(json.PadRight((json.Length + 3) / 4 * 4));
        // Zero bytes pad the binary chunk the same way: the 60 bytes of the first test need none,
        // while 62 bytes would get 2.
        byte[] data = bin.Concat(new byte[(4 - bin.Length % 4) % 4]).ToArray();
        var stream = new MemoryStream();
        var writer = new BinaryWriter(stream);
        // The GLB header is the magic, version 2, then the total length: the 12-byte header plus
        // two 8-byte chunk headers (28), plus both chunk bodies.
        writer.Write(0x46546C67); writer.Write(2); writer.Write(28 + text.Length + data.Length);
        // Each chunk is written as its length, its type, then its bytes.
        writer.Write(text.Length); writer.Write(0x4E4F534A); writer.Write(text);
        writer.Write(data.Length); writer.Write(0x004E4942); writer.Write(data);
        string path = Path.Combine(TempDir(), "tile.glb");
        File.WriteAllBytes(path, stream.ToArray());
        return path;
    }

    [Fact]
    public void GltfMeshLoaderReadsPositionsAndIndicesOfAGlb()
    {
        var bin = new MemoryStream();
        var writer = new BinaryWriter(bin);
        // Six unsigned 16-bit indices take 12 bytes, matching bufferView 0 and componentType 5123,
        // the glTF unsigned short.
        foreach (ushort index in new ushort[] { 0, 1, 2, 2, 1, 3 }) writer.Write(index);
        // Four float positions take 48 bytes and follow at offset 12 as bufferView 1, read by the
        // float (5126) VEC3 accessor.
        foreach (float value in new float[] { 0, 0, 0, 1, 0, 0, 0, 1, 0, 1, 1, 0.5f }) writer.Write(value);
        string path = WriteGlb(@"{""asset"":{""version"":""2.0"",""copyright"":""Maps;Survey""},
            ""nodes"":[{""matrix"":[1,0,0,0,0,1,0,0,0,0,1,0,10,20,30,1]}],
            ""meshes"":[{""primitives"":[{""attributes"":{""POSITION"":1},""indices"":0}]}],
            ""accessors"":[{""bufferView"":0,""componentType"":5123,""count"":6,""type"":""SCALAR""},
                           {""bufferView"":1,""componentType"":5126,""count"":4,""type"":""VEC3""}],
            ""bufferViews"":[{""buffer"":0,""byteOffset"":0,""byteLength"":12},{""buffer"":0,""byteOffset"":12,""byteLength"":48}]}",
            bin.ToArray());

        List<MeshData> meshes = GltfMeshLoader.LoadMeshes(path, out Vector3 translation, out List<string> copyright);

        MeshData mesh = Assert.Single(meshes);
        Assert.Equal(new[] { 0, 1, 2, 2, 1, 3 }, mesh.Indices);
        Assert.Equal(4, mesh.PositionData.Length);
        // The fourth vertex, index 3, is (1, 1, 0.5), read from the tightly packed view at 12
        // bytes per vertex.
        Assert.Equal((1f, 1f, 0.5f), (mesh.PositionData[3].X, mesh.PositionData[3].Y2, mesh.PositionData[3].Z));
        Assert.Equal((10.0, 20.0, 30.0), (translation.X, translation.Y, translation.Z));
        Assert.Equal(new[] { "Maps", "Survey" }, copyright);

        // Positions 16 bytes apart, and no copyright, which the format allows.
        bin.SetLength(12);
        // Each vertex is followed by a filler 9, which the loader must skip because of byteStride
        // 16; 4 × 16 = 64 bytes make up the view.
        foreach (float value in new float[] { 0, 0, 0, 9, 1, 0, 0, 9, 0, 1, 0, 9, 1, 1, 0.5f, 9 }) writer.Write(value);
        path = WriteGlb(@"{""asset"":{""version"":""2.0""},""nodes"":[{}],
            ""meshes"":[{""primitives"":[{""attributes"":{""POSITION"":1},""indices"":0}]}],
            ""accessors"":[{""bufferView"":0,""componentType"":5123,""count"":6,""type"":""SCALAR""},
                           {""bufferView"":1,""componentType"":5126,""count"":4,""type"":""VEC3""}],
            ""bufferViews"":[{""buffer"":0,""byteOffset"":0,""byteLength"":12},{""buffer"":0,""byteOffset"":12,""byteLength"":64,""byteStride"":16}]}",
            bin.ToArray());
        mesh = Assert.Single(GltfMeshLoader.LoadMeshes(path, out _, out copyright));
        // The same fourth vertex comes back despite the filler, showing that the stride was
        // honoured.
        Assert.Equal((1f, 1f, 0.5f), (mesh.PositionData[3].X, mesh.PositionData[3].Y2, mesh.PositionData[3].Z));
        Assert.Empty(copyright);
    }

    [Fact]
    public void DracoCompressedMeshIsRefusedWithAnError()
    {
        // The primitive's positions exist only behind a Draco extension listed as required; the
        // 8-byte buffer holds nothing decodable.
        string path = WriteGlb(@"{""asset"":{""version"":""2.0"",""copyright"":""""},""extensionsRequired"":[""KHR_draco_mesh_compression""],
            ""nodes"":[{}],""meshes"":[{""primitives"":[{""attributes"":{""POSITION"":0},
                ""extensions"":{""KHR_draco_mesh_compression"":{""bufferView"":0,""attributes"":{""POSITION"":0}}}}]}],
            ""bufferViews"":[{""buffer"":0,""byteOffset"":0,""byteLength"":8}]}", new byte[8]);

        // Assert.Throws checks the exact type, so the loader must throw a plain Exception and not
        // a subclass.
        Exception error = Assert.Throws<Exception>(() => GltfMeshLoader.LoadMeshes(path, out _, out _));
        Assert.EndsWith("0", error.Message);
    }
    // A tile whose box (centre, then three half axes in earth-centred metres) is a cube of the given half size
    // around a latitude/longitude; a leaf carries its content and an explicit null children list.
    static object Tile(double latitude, double longitude, double half, string uri, params object[] children)
    {
        // The latitude and longitude are turned into the earth-centred point that becomes the box
        // centre.
        Vector3 c = RemoteClient.ToGeographic(new Vector2D(latitude, longitude));
        // The box array is the centre followed by three half-axes, each along one coordinate axis;
        // inner tiles get no content and keep their children.
        return new { boundingVolume = new { box = new[] { c.X, c.Y, c.Z, half, 0, 0, 0, half, 0, 0, 0, half } }, content = uri == null ? null : new { uri }, children = uri == null ? children : null };
    }

    [Fact]
    public void TilesetWalkReachesTheContentAtThePositionThroughNestedTilesets()
    {
        var files = new Dictionary<string, object>
        {
            ["/tileset_json_multiple"] = new { root = Tile(45, 7, 10000, null,
                Tile(45, 7, 5000, null,
                    Tile(45, 7, 100, "/v1/t/abc/near.int_manage"),
                    // Its box holds the position, its centre lies 0.01 degrees east: not in view.
                    Tile(45, 7.01, 3000, "/v1/t/abc/east.int_manage"),
                    Tile(45, 7, 100, "/v1/t/abc/sub.json")),
                // A box far away: its subtree is not walked, whatever its children hold.
                Tile(0, 100, 100, null, Tile(45, 7, 100, "/v1/t/abc/hidden.int_manage"))) },
            ["/v1/t/abc/sub.json"] = new { root = Tile(45, 7, 100, "/v1/t/abc/nested.int_manage") },
        };
        // Binding a listener to port 0 lets the system choose a free port; it is stopped at once
        // so that HttpListener can take the same port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        using (var server = new HttpListener())
        {
            server.Prefixes.Add($"http://127.0.0.1:{port}/");
            server.Start();
            Task.Run(() =>
            {
                // Each request is answered with the serialised object stored for its path.
                while (server.IsListening)
                {
                    HttpListenerContext context = server.GetContext();
                    byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(files[context.Request.Url.AbsolutePath]));
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            // Settings.Instance points the loader at the local server; the shared collection keeps
            // other tests from changing it meanwhile.
            Desktop.Settings.Instance = new Desktop.Settings { TileHost = $"http://127.0.0.1:{port}" };
            var position = new Vector2D(45, 7);

            // The position is given to the walk twice, as an earth-centred point and as latitude
            // and longitude.
            List<TileContent> contents = new TilesetLoader("key", new TilesetSession(), 2.5).CollectContents(RemoteClient.ToGeographic(position), position);

            // Only leaf contents at the position come back, in walk order: near first, then
            // nested, which is reached through sub.json, a content that is itself a tileset.
            Assert.Equal(new[] { "/v1/t/abc/near.int_manage", "/v1/t/abc/nested.int_manage" }, contents.Select(c => c.uri));
        }
    }

    // A processed cloud in a folder: one level of step 8 whose tile "1_0_2" holds the given samples (x, y, z and
    // red, green, blue each), in the codec's planes, gzipped; loaded by PointCloudLoader as capture element 3 of
    // group 7 once a camera looks at it.
    internal static PointCloudLoader LoadCloud(ushort[][] samples, byte[][] colors, Func<byte[], int, int, ScopedReader> read)
    {
        // The trailing slash lets WriteCloud append file names directly to the folder.
        string dir = TempDir() + "/";
        WriteCloud(dir, StringResolver.GetString(1490412803), samples, colors);
        var element = new ViewCaptureElement { CaptureElementID = 3, FileType = CaptureElementTypeEnum.Pointcloud, CachePath = dir };
        var groups = new[] { new ViewCaptureGroup { ID = 7, CaptureElements = new List<ViewCaptureElement> { element } } };
        // The loader is built from the single group with its one capture element; the caller's
        // read callback decides what becomes of each tile's points.
        PointCloudLoader loader = PointCloudLoader.Create(CaptureConverter.ToLayers(groups), read, layers => 0.1, new PersistentCache(1, 0, null, _ => null, false),
            _ => { }, (done, title, detail) => { }, () => new FileSource(new TileSource()), Vector3.Zero(), null, 0);
        // The tile spans (8, 0, 16)-(16, 8, 24); the camera looks at its middle from 40 units away.
        loader.LoadPointsAsync(600, MatrixMath.LookAt(new Vector3(12, 4, 60), new Vector3(12, 4, 20)), Matrix4x4.Identity(), MatrixMath.CreatePerspective(1, 1, 0.1, 1000), new List<Line3>(), 1).Wait();
        return loader;
    }

    // The tile's file name starts with the prefix: the reader's separator in a folder, none under the URL the downloader asks for.
    internal static void WriteCloud(string dir, string prefix, ushort[][] samples, byte[][] colors)
    {
        var origin = new PointCloudProcessingData.SerializableVec3();
        // With step 8 and Max (16, 8, 24), tile key 1_0_2 times the step gives the corner (8, 0,
        // 16) that the tests expect.
        File.WriteAllText(dir + "PointCloudProcessingData.json", JsonConvert.SerializeObject(new PointCloudProcessingData { ColorMode = 3, NumberOfLayers = 1, Step = 8, Min = origin, Max = new PointCloudProcessingData.SerializableVec3 { X = 16, Y = 8, Z = 24 }, GlobalOffset = origin }));
        // The node file holds a root with one child, the single tile written below.
        File.WriteAllText(dir + "PointCloudProcessingNode.json", JsonConvert.SerializeObject(new PointCloudProcessingNode
        {
            Key = StringResolver.GetString(1490413857),
            Children = new[] { new PointCloudProcessingNode { Key = "1_0_2", Children = new PointCloudProcessingNode[0] } }
        }));
        string sep = StringResolver.GetString(1490412803);
        // The tile's file name is the prefix, "0", the separator, the key and a suffix; GZipStream
        // compresses the body as it is written.
        using (var file = new GZipStream(File.Create(dir + prefix + "0" + sep + "1_0_2" + StringResolver.GetString(1490414026)), CompressionMode.Compress))
        {
            var writer = new BinaryWriter(file);
            // The body is the sample count, then all x, all y and all z values as 16-bit numbers,
            // then all reds, greens and blues; two samples make 4 + 12 + 6 = 22 bytes before
            // compression.
            writer.Write(samples.Length);
            for (int axis = 0; axis < 3; axis++) foreach (ushort[] sample in samples) writer.Write(sample[axis]);
            for (int channel = 0; channel < 3; channel++) foreach (byte[] color in colors) writer.Write(color[channel]);
        }
    }

    // The site's point cloud loads from the server stand-in into the cloud renderer (its box joins the scene's, the tile
    // in view is downloaded); the map tiles stop at the source system, a hidden definition (README), as the command's error.
    [Fact]
    public void APageShowsTheSitesPointCloudAndTheMapTilesStopAtTheHiddenSourceSystem()
    {
        string folder = Path.Combine(Path.GetTempPath(), "tiles-page-" + Guid.NewGuid().ToString("N"));
        // ServerData writes the site's data into the folder and starts a server process on it; the
        // finally block kills that process even when an assertion fails.
        ServerData.Write(folder);
        System.Diagnostics.Process server = ServerData.Start(folder, out string url);
        try
        {
            var replies = PageRun.RunPage("tiles", url);
            Func<string, Newtonsoft.Json.Linq.JObject> reply = callback => replies[callback];
            // This is the one tile file the server holds, and the cached copy is matched against
            // its length.
            byte[] tile = File.ReadAllBytes(Directory.GetFiles(Path.Combine(folder, "pointclouds", "3"), "0*").Single());

            Assert.Equal("Success", (string)reply("cloud")["status"]);
            Assert.Equal((16.0, 8.0, 24.0), ((double)reply("box")["result"]["max"]["x"], (double)reply("box")["result"]["max"]["y"], (double)reply("box")["result"]["max"]["z"]));
            // Polls the cache folder for at most 10 seconds for a file of the tile's exact length,
            // which shows that the tile in view was downloaded.
            Assert.True(SpinWait.SpinUntil(() => Directory.GetFiles(AppState.GetCacheDirectory(), "*==", SearchOption.AllDirectories).Any(file => new FileInfo(file).Length == tile.Length), 10000));
            // The tiles command itself must answer Failure and report the ProjectionException
            // type.
            Assert.Equal(("Failure", "ProjectionException"), ((string)reply("tiles")["status"], (string)reply("tiles")["result"]["exception"]["type"]));
            Assert.Empty(reply("credits")["result"]);
        }
        finally
        {
            server.Kill();
        }
    }

    [Fact]
    public void PointCloudLoaderReadsTheTileInViewIntoItsPoints()
    {
        var points = new List<ushort[]>();
        PointCloudLoader loader = LoadCloud(new[] { new ushort[] { 10, 30, 50 }, new ushort[] { 20, 40, 60 } }, new[] { new byte[] { 255, 0, 0 }, new byte[] { 0, 0, 255 } }, (data, length, count) =>
        {
            // Each point arrives as 8 bytes, four 16-bit values: x, y, z and the packed colour.
            for (int i = 0; i < count; i++) points.Add(Enumerable.Range(0, 4).Select(k => BitConverter.ToUInt16(data, i * 8 + k * 2)).ToArray());
            // The reader reports that all count points were consumed.
            return new ScopedReader { position = count };
        });

        CacheEntry tile = Assert.Single(loader.Results);
        Assert.Equal(2, tile.PointCount());
        // x, y, z, then the colour as 5-6-5 bits.
        Assert.Equal(new ushort[] { 10, 30, 50, 0xF800 }, points[0]);
        Assert.Equal(new ushort[] { 20, 40, 60, 0x001F }, points[1]);
        // The bounds start at the tile's corner, key 1_0_2 times step 8.
        Assert.Equal((8.0, 0.0, 16.0), (tile.Bounds.Min.X, tile.Bounds.Min.Y, tile.Bounds.Min.Z));
    }
}

[Collection("GraphicsDevice")]
public class PointPickingTests : IDisposable
{
    /// <summary>
    /// The last argument accepts an adapter only where Direct3D 12 is supported at feature level
    /// 11_0.
    /// </summary>
    private readonly GraphicsDevice device = new GraphicsDevice(0, null, Vortice.Direct3D11.DeviceCreationFlags.None, null, null, a => Vortice.Direct3D12.D3D12.IsSupported(a, Vortice.Direct3D.FeatureLevel.Level_11_0));

    /// <summary>
    /// xUnit makes a new instance of the class for each test, so each test gets and releases its
    /// own device.
    /// </summary>
    public void Dispose() => device.Dispose();

    [Fact]
    public void PickingFindsThePointNearestTheRayStart()
    {
        // Samples a quarter and three quarters into the tile: scene points (10, 2, 18) and (14, 6, 22).
        PointCloudLoader loader = TilesTests.LoadCloud(new[] { new ushort[] { 49152, 49152, 49152 }, new ushort[] { 16384, 16384, 16384 } }, new[] { new byte[3], new byte[3] }, (data, length, count) =>
        {
            // The points are uploaded into a vertex batch as 8-byte vertices of four unsigned
            // 16-bit values, so picking works on the uploaded data.
            var batch = new VertexBatch(true);
            batch.AddVertexData(data, length, 8, StringResolver.GetString(1490390038), Vortice.DXGI.Format.R16G16B16A16_UInt, true);
            return new ScopedReader { source = batch, position = count };
        });
        // The first ray lies far outside the tile and hits nothing; the second runs from the
        // tile's minimum corner (8, 0, 16) to its maximum (16, 8, 24), through both points.
        var rays = new List<ClipSegment> { ClipSegment.Create(5, new Vector34(100, 100, 100), new Vector34(101, 100, 100)), ClipSegment.Create(6, new Vector34(8, 0, 16), new Vector34(16, 8, 24)) };

        // With false only the nearest hit comes back; with true every hit along the rays does.
        PointPicker.PickResult hit = Assert.Single(new PointPicker().Pick(loader, 800, rays, false, 0.5));
        List<PointPicker.PickResult> all = new PointPicker().Pick(loader, 800, rays, true, 0.5);

        // Ray index 1 is the second ray, and element 3 and group 7 are the ids LoadCloud gave the
        // cloud.
        Assert.Equal((1, 3, 7), (hit.RayIndex, hit.ElementId, hit.GroupId));
        Assert.Equal((10f, 2f, 18f), (hit.Position.X, hit.Position.Y2, hit.Position.Z));
        // Both points lie on the diagonal ray and come back nearest to its start first.
        Assert.Equal(new[] { 18f, 22f }, all.Select(h => h.Position.Z));
    }
}
