using System;
using System.Collections.Generic;
using System.Linq;
using glTFLoader.Schema;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static glTFLoader.Schema.Accessor;
using System.IO;

static class GltfMeshLoader
{
    /// <summary>
    /// Loads a model from a GLB file into MeshData objects 
    /// </summary>
    /// <param name="path">Path to the model file</param>
    public static List<MeshData> LoadMeshes(string path, out Vector3 translation, out List<string> copyright)
    {
        // Load GLB file
        uint bufferViewLen, bufferViewOffset;
        // The GLB header is 12 bytes and the JSON chunk header 8 more, so 28 bytes are needed
        // before the JSON length and first chunk type can be read.
        byte[] f = File.ReadAllBytes(path);
        if (f.Length < 28)
        {
            throw new Exception("GLB file is too short.");
        }
        // Bytes 12 to 15 hold the JSON chunk length; the binary chunk header starts 20 bytes in
        // plus that length.
        bufferViewOffset = BitConverter.ToUInt32(f, 12);
        // The 28L literal promotes the sum to long, so a huge length cannot wrap around and slip
        // past the check.
        if (28L + bufferViewOffset > f.Length)
        {
            throw new Exception("GLB JSON chunk length exceeds the file size.");
        }
        // The binary chunk length sits right after the JSON chunk, at 20 plus the JSON length; its
        // data begins 8 bytes later, at 28 plus the JSON length.
        bufferViewLen = BitConverter.ToUInt32(f, 20 + (int)bufferViewOffset);
        if (28L + bufferViewOffset + bufferViewLen > f.Length)
        {
            throw new Exception("GLB binary chunk length exceeds the file size.");
        }
        // All accessor and buffer view offsets below are relative to this copy of the binary
        // chunk, not to the whole file.
        byte[] m_BufferViews = new byte[bufferViewLen];
        Array.Copy(f, 28 + bufferViewOffset, m_BufferViews, 0, bufferViewLen);
        var model = GltfReader.Load(path);
        // Only the first node's matrix is read, and only its translation column (elements 12 to 14
        // of the column-major 4x4).
        translation = new Vector3((float)model.Nodes[0].Matrix[12], (float)model.Nodes[0].Matrix[13], (float)model.Nodes[0].Matrix[14]);
        copyright = model.Asset.Copyright?.Split(';').ToList() ?? new List<string>();
        var staticMeshes = new List<MeshData>();
        int imageIndex = 0;
        foreach (var mesh in model.Meshes)
        {
            foreach (var primitive in mesh.Primitives)
            {
                // Draco decoding is used only when the extension is both required by the model and
                // present on this primitive.
                var usingKhrDracoMeshCompressionExtension = model.ExtensionsRequired != null
                                                            && model.ExtensionsRequired.Contains("KHR_draco_mesh_compression")
                                                            && primitive.Extensions != null
                                                            && primitive.Extensions.ContainsKey("KHR_draco_mesh_compression");

                MeshData sm = null;
                if (usingKhrDracoMeshCompressionExtension)
                {
                    sm = ReadDraco(primitive, model, m_BufferViews);
                }
                else if (primitive.Mode == glTFLoader.Schema.MeshPrimitive.ModeEnum.TRIANGLES)
                {
                    sm = ReadGltf(primitive, model, m_BufferViews);
                }

                
                // Primitives that are neither Draco nor triangle lists give null and are skipped
                // without using up an image slot.
                if(sm != null)
                {
                    staticMeshes.Add(sm);

                    // Images are paired with meshes by position: the n-th added mesh gets the n-th
                    // image, and meshes past the image count get none.
                    if (model.Images != null && imageIndex < model.Images.Length)
                    {
                        var image = Load_image(model.Images[imageIndex].BufferView.Value, m_BufferViews, model);
                        staticMeshes[imageIndex].imageData = image;                   
                    }
                    imageIndex++;
                }
               
            }
        }

        return staticMeshes;
    }

    /// <summary>
    /// Reads the 3da data inside a draco file to create a static mesh 
    /// </summary>
    /// <param name="primitive">Draco primitive</param>
    /// <param name="model">glTF model</param>
    private static MeshData ReadDraco(glTFLoader.Schema.MeshPrimitive primitive, glTFLoader.Schema.Gltf model, byte[] m_BufferViews)
    {
        // Load draco 3da mesh
        KeyValuePair<string, object> keyValue = default;
        // The loop leaves keyValue as default when the extension key is absent, but the caller
        // only gets here when it is present.
        foreach (var pair in primitive.Extensions)
        {
            if (pair.Key == "KHR_draco_mesh_compression")
            {
                keyValue = pair;
                break;
            }
        }
        int dracoBufferViewIndex = -1;
        // The extension value is rendered back to JSON text and parsed again so its bufferView
        // field can be read as a JObject.
        if (JsonConvert.DeserializeObject(keyValue.Value.ToString()) is JObject json)
        {
            var khdMeshCompressionProperties = (JToken)json;
            if (khdMeshCompressionProperties["bufferView"] != null)
            {
                dracoBufferViewIndex = (int)khdMeshCompressionProperties["bufferView"];
            }
        }
        if (dracoBufferViewIndex == -1)
        {
            throw new Exception("Missing bufferView in draco extensions.");
        }

        var dracoBufferView = model.BufferViews[dracoBufferViewIndex];
        CheckRange(m_BufferViews, dracoBufferView.ByteOffset, dracoBufferView.ByteLength);
        var compressedData = new byte[dracoBufferView.ByteLength];
        Array.Copy(m_BufferViews, dracoBufferView.ByteOffset, compressedData, 0, dracoBufferView.ByteLength);
        var staticMeshes = new List<MeshData>();
        DracoDecoder.DecodeMesh(compressedData, ref staticMeshes);
        // Each Draco primitive must decode to exactly one mesh; any other count is rejected.
        if (staticMeshes.Count != 1)
            throw new Exception("Mesh does not contain single 3da file, but: " + staticMeshes.Count);
        return staticMeshes[0];
    }

    /// <summary>
    /// Copies data from the glTF data buffer into a <see cref="MeshData"/>.
    /// </summary>
    /// <param name="primitive">Mesh primitive</param>
    /// <param name="model">glTF model</param>
    private static MeshData ReadGltf(glTFLoader.Schema.MeshPrimitive primitive, glTFLoader.Schema.Gltf model, byte[] m_BufferViews)
    {
        // Only indexed primitives with positions are supported; normals and other attributes are
        // ignored.
        if (primitive.Indices == null || !primitive.Attributes.ContainsKey("POSITION"))
        {
            throw new Exception("Indices or POSITION attribute is missing in glTF primitive");
        }
        var staticMesh = new MeshData();

        // Read indices to mesh
        var indAccessor = model.Accessors[primitive.Indices.Value];
        var indBufferView = model.BufferViews[indAccessor.BufferView.Value];
        staticMesh.Indices = ReadIndices(indAccessor, indBufferView, m_BufferViews);

        // Read positions to mesh
        var posAccessor = model.Accessors[primitive.Attributes["POSITION"]];
        var posBufferView = model.BufferViews[posAccessor.BufferView.Value];
        staticMesh.PositionData = ReadPositions(posAccessor, posBufferView, m_BufferViews);

        // Read uvs to mesh
        if (primitive.Attributes.ContainsKey("TEXCOORD_0"))
        {
            var uvAccessor = model.Accessors[primitive.Attributes["TEXCOORD_0"]];
            var uvBufferView = model.BufferViews[uvAccessor.BufferView.Value];
            staticMesh.UvData = ReadUvs(uvAccessor, uvBufferView, m_BufferViews);
        }
   
        return staticMesh;
    }

    /// <summary>
    /// Reads the index data from the glTF data buffer
    /// </summary>
    /// <param name="accessor">Accessor for the glTF data</param>
    /// <param name="buffer">Buffer containing the data</param>
    private static int[] ReadIndices(Accessor accessor, BufferView buffer, byte[] m_BufferViews)
    {
        if (accessor.Type != TypeEnum.SCALAR)
        {
            throw new Exception($"Unsupported glTF accessor type: {accessor.Type}");
        }
        // The start is added as long so a large offset sum cannot overflow before the range check.
        long start = (long)buffer.ByteOffset + accessor.ByteOffset;
        // This check covers one byte per index; the wider component types check their full byte
        // span again below.
        CheckRange(m_BufferViews, start, accessor.Count);
        int[] indices = new int[accessor.Count];
        var offset = buffer.ByteOffset + accessor.ByteOffset;
        if (accessor.ComponentType == ComponentTypeEnum.UNSIGNED_BYTE)
        {
            for (int i = 0; i < accessor.Count; i++)
            {
                indices[i] = m_BufferViews[offset + i];
            }
        }
        else if (accessor.ComponentType == ComponentTypeEnum.UNSIGNED_SHORT)
        {
            CheckRange(m_BufferViews, start, (long)accessor.Count * 2);
            for (int i = 0; i < accessor.Count; i++)
            {
                // Indices are read tightly packed at 2 bytes each; any byteStride on the buffer
                // view is not applied.
                indices[i] = BitConverter.ToUInt16(m_BufferViews, offset + i * 2);
            }
        }
        else if (accessor.ComponentType == ComponentTypeEnum.UNSIGNED_INT)
        {
            CheckRange(m_BufferViews, start, (long)accessor.Count * 4);
            for (int i = 0; i < accessor.Count; i++)
            {
                indices[i] = (int)BitConverter.ToUInt32(m_BufferViews, offset + i * 4);
            }
        }
        else
        {
            throw new Exception($"Unsupported component type for vertex indices in glTF accessor: {accessor.ComponentType}");
        }
        return indices;
    }

    /// <summary>
    /// Reads the position data from a glTF buffer.
    /// </summary>
    /// <param name="accessor">Accessor for the glTF data</param>
    /// <param name="buffer">Buffer containing the data</param>
    private static Vector34[] ReadPositions(Accessor accessor, BufferView buffer, byte[] m_BufferViews)
    {
        // Positions must be VEC3 floats, 12 bytes per vertex, spaced byteStride apart or tightly
        // packed when no stride is given: then vertex 2 starts 24 bytes past the offset.
        if (accessor.Type != TypeEnum.VEC3 || accessor.ComponentType != ComponentTypeEnum.FLOAT)
        {
            throw new Exception($"Unsupported format for positions in glTF accessor: {accessor.Type}, {accessor.ComponentType}");
        }
        int stride = buffer.ByteStride ?? 12;
        CheckRange(m_BufferViews, (long)buffer.ByteOffset + accessor.ByteOffset, accessor.Count == 0 ? 0 : (long)(accessor.Count - 1) * stride + 12);
        Vector34[] positions = new Vector34[accessor.Count];
        var offset = buffer.ByteOffset + accessor.ByteOffset;
        for (int i = 0; i < accessor.Count; i++)
        {
            float x = BitConverter.ToSingle(m_BufferViews, offset + i * stride + 0);
            float y = BitConverter.ToSingle(m_BufferViews, offset + i * stride + 4);
            float z = BitConverter.ToSingle(m_BufferViews, offset + i * stride + 8);
            positions[i] = new Vector34(x, y, z);
        }
        return positions;
    }

    /// <summary>
    /// Reads the uv data from a glTF buffer.
    /// </summary>
    /// <param name="accessor">Accessor for the glTF data</param>
    /// <param name="buffer">Buffer containing the data</param>
    private static Float2[] ReadUvs(Accessor accessor, BufferView buffer, byte[] m_BufferViews)
    {
        // UVs must be VEC2 floats, 8 bytes per vertex, spaced byteStride apart or tightly packed
        // when no stride is given.
        if (accessor.Type != TypeEnum.VEC2 || accessor.ComponentType != ComponentTypeEnum.FLOAT)
        {
            throw new Exception($"Unsupported format for uvs in glTF accessor: {accessor.Type}, {accessor.ComponentType}");
        }
        int stride = buffer.ByteStride ?? 8;
        CheckRange(m_BufferViews, (long)buffer.ByteOffset + accessor.ByteOffset, accessor.Count == 0 ? 0 : (long)(accessor.Count - 1) * stride + 8);
        Float2[] uvs = new Float2[accessor.Count];
        var offset = buffer.ByteOffset + accessor.ByteOffset;
        for (int i = 0; i < accessor.Count; i++)
        {
            float x = BitConverter.ToSingle(m_BufferViews, offset + i * stride + 0);
            float y = BitConverter.ToSingle(m_BufferViews, offset + i * stride + 4);
            uvs[i] = new Float2(x, y);
        }
        return uvs;
    }

    /// <summary>
    /// Loads the image of the glb file from the bufferView from the file
    /// </summary>
    /// <param name="bufferViewIndex">Index for bufferView to be read</param>
    /// <param name="m_BufferViews">Buffer views from glb file</param>
    /// <param name="model">glb file read using gltfloader</param>
    /// <returns>Image as byte[]</returns>
    private static byte[] Load_image(int bufferViewIndex, byte[] m_BufferViews, Gltf model) 
    {
        // The image bytes are copied out as they are stored, still in their encoded file format.
        int len = model.BufferViews[bufferViewIndex].ByteLength;
        int offset = model.BufferViews[bufferViewIndex].ByteOffset;

        CheckRange(m_BufferViews, offset, len);
        byte[] image = new byte[len];
        Array.Copy(m_BufferViews, offset, image, 0, len);
        return image;
    }

    /// <summary>
    /// Throws when the range [offset, offset + length) does not lie entirely inside data; offset
    /// and length must not be negative.
    /// </summary>
    private static void CheckRange(byte[] data, long offset, long length)
    {
        if (offset < 0 || length < 0 || offset + length > data.Length)
        {
            throw new Exception("glTF data range exceeds the binary chunk.");
        }
    }
}
