using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.IO.Compression;
using System.Text;
using BimServer.Rendering.PointClouds.Contracts;
using Newtonsoft.Json;
using Xunit;

// Point clouds and 3-D map tiles: the glTF reader, the tileset walk and the point-cloud tile reader,
// on small files each test writes.
public class TilesTests
{
    static string TempDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "tiles-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    // A GLB file: the JSON chunk, then the binary chunk, each padded to 4 bytes.
    static string WriteGlb(string json, byte[] bin)
    {
        byte[] text = Encoding.UTF8.GetBytes(json.PadRight((json.Length + 3) / 4 * 4));
        byte[] data = bin.Concat(new byte[(4 - bin.Length % 4) % 4]).ToArray();
        var stream = new MemoryStream();
        var writer = new BinaryWriter(stream);
        writer.Write(0x46546C67); writer.Write(2); writer.Write(28 + text.Length + data.Length);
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
        foreach (ushort index in new ushort[] { 0, 1, 2, 2, 1, 3 }) writer.Write(index);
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
        Assert.Equal((1f, 1f, 0.5f), (mesh.PositionData[3].X, mesh.PositionData[3].Y2, mesh.PositionData[3].Z));
        Assert.Equal((10.0, 20.0, 30.0), (translation.X, translation.Y, translation.Z));
        Assert.Equal(new[] { "Maps", "Survey" }, copyright);
    }

    [Fact]
    public void DracoCompressedMeshIsRefusedWithAnError()
    {
        string path = WriteGlb(@"{""asset"":{""version"":""2.0"",""copyright"":""""},""extensionsRequired"":[""KHR_draco_mesh_compression""],
            ""nodes"":[{}],""meshes"":[{""primitives"":[{""attributes"":{""POSITION"":0},
                ""extensions"":{""KHR_draco_mesh_compression"":{""bufferView"":0,""attributes"":{""POSITION"":0}}}}]}],
            ""bufferViews"":[{""buffer"":0,""byteOffset"":0,""byteLength"":8}]}", new byte[8]);

        Exception error = Assert.Throws<Exception>(() => GltfMeshLoader.LoadMeshes(path, out _, out _));
        Assert.EndsWith("0", error.Message);
    }
    [Fact]
    public void PointCloudTileIsReadIntoItsPoints()
    {
        string dir = TempDir() + "/";
        File.WriteAllText(dir + "PointCloudProcessingData.json", JsonConvert.SerializeObject(new PointCloudProcessingData { ColorMode = 3, NumberOfLayers = 1, Step = 8 }));
        File.WriteAllText(dir + "PointCloudProcessingNode.json", JsonConvert.SerializeObject(new PointCloudProcessingNode
        {
            Key = StringResolver.GetString(1490413857),
            Children = new[] { new PointCloudProcessingNode { Key = "1_0_2", Children = new PointCloudProcessingNode[0] } }
        }));
        // The tile of level 0 under the codec's separator and extension: a header with the count, the
        // x, y and z planes of 16-bit samples, then the red, green and blue planes of two points.
        using (var file = new GZipStream(File.Create(dir + StringResolver.GetString(1490412803) + "0" + StringResolver.GetString(1490412803) + "1_0_2" + StringResolver.GetString(1490414026)), CompressionMode.Compress))
        {
            var writer = new BinaryWriter(file);
            writer.Write(2);
            foreach (ushort sample in new ushort[] { 10, 20, 30, 40, 50, 60 }) writer.Write(sample);
            writer.Write(new byte[] { 255, 0, 0, 0, 0, 255 });
        }
        var source = new FileSource(new TileSource());
        var cloud = new PointCloudLayerSet(source.GetProcessingData(dir), dir);
        var points = new List<ushort[]>();
        CacheEntry root = CacheEntry.FromProcessingNode(source.GetProcessingNode(dir), cloud, (data, length, count) =>
        {
            for (int i = 0; i < count; i++) points.Add(Enumerable.Range(0, 4).Select(k => BitConverter.ToUInt16(data, i * 8 + k * 2)).ToArray());
            return new ScopedReader { position = count };
        }, null);
        CacheEntry tile = Assert.Single(root.Children());
        byte[] decoded = new byte[0], read = new byte[0];

        tile.RequestLoad(source, dir, ref decoded, ref read);

        Assert.Equal(2, tile.PointCount());
        Assert.Equal(new ushort[] { 10, 30, 50, 0xF800 }, points[0]);
        Assert.Equal(new ushort[] { 20, 40, 60, 0x001F }, points[1]);
        Assert.Equal((8.0, 0.0, 16.0), (tile.Bounds.Min.X, tile.Bounds.Min.Y, tile.Bounds.Min.Z));
    }
}
