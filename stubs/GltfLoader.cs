// Stand-in for glTFLoader (the glTF 2.0 schema classes and reader; not served on NuGet here): only the members
// GltfMeshLoader reads, bound to the glTF JSON property names with Newtonsoft.Json. GltfReader.Load reads the
// JSON chunk of a GLB file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace glTFLoader.Schema
{
    public static class GltfReader
    {
        public static Gltf Load(string path)
        {
            byte[] file = File.ReadAllBytes(path);
            // GLB: 12-byte header, then the JSON chunk (length, type, text).
            int length = BitConverter.ToInt32(file, 12);
            // This stub only reads GLB files and takes the first chunk as JSON without checking
            // the magic or chunk type, whereas glTFLoader's Interface.LoadModel also accepts plain
            // .gltf JSON files.
            return JsonConvert.DeserializeObject<Gltf>(Encoding.UTF8.GetString(file, 20, length));
        }
    }

    public class Gltf
    {
        [JsonProperty("asset")] public Asset Asset;
        [JsonProperty("extensionsRequired")] public string[] ExtensionsRequired;
        [JsonProperty("nodes")] public Node[] Nodes;
        [JsonProperty("meshes")] public Mesh[] Meshes;
        [JsonProperty("accessors")] public Accessor[] Accessors;
        [JsonProperty("bufferViews")] public BufferView[] BufferViews;
        [JsonProperty("images")] public Image[] Images;
    }

    public class Asset
    {
        [JsonProperty("copyright")] public string Copyright;
    }

    public class Node
    {
        [JsonProperty("matrix")] public float[] Matrix = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
    }

    public class Mesh
    {
        [JsonProperty("primitives")] public MeshPrimitive[] Primitives;
    }

    public class MeshPrimitive
    {
        public enum ModeEnum { POINTS = 0, LINES = 1, LINE_LOOP = 2, LINE_STRIP = 3, TRIANGLES = 4, TRIANGLE_STRIP = 5, TRIANGLE_FAN = 6 }

        [JsonProperty("attributes")] public Dictionary<string, int> Attributes;
        [JsonProperty("indices")] public int? Indices;
        [JsonProperty("mode")] public ModeEnum Mode = ModeEnum.TRIANGLES;
        [JsonProperty("extensions")] public Dictionary<string, object> Extensions;
    }

    public class Accessor
    {
        public enum ComponentTypeEnum { BYTE = 5120, UNSIGNED_BYTE = 5121, SHORT = 5122, UNSIGNED_SHORT = 5123, UNSIGNED_INT = 5125, FLOAT = 5126 }

        public enum TypeEnum { SCALAR, VEC2, VEC3, VEC4, MAT2, MAT3, MAT4 }

        [JsonProperty("bufferView")] public int? BufferView;
        [JsonProperty("byteOffset")] public int ByteOffset;
        [JsonProperty("componentType")] public ComponentTypeEnum ComponentType;
        [JsonProperty("count")] public int Count;
        [JsonProperty("type"), JsonConverter(typeof(StringEnumConverter))] public TypeEnum Type;
    }

    public class BufferView
    {
        [JsonProperty("byteOffset")] public int ByteOffset;
        [JsonProperty("byteLength")] public int ByteLength;
        [JsonProperty("byteStride")] public int? ByteStride;
    }

    public class Image
    {
        [JsonProperty("bufferView")] public int? BufferView;
    }
}
