/*
 * Decodes a Draco-compressed byte buffer through the native dracodec_unity library and copies its
 * triangle indices, vertex positions and texture coordinates into the managed arrays of a
 * MeshData. DecodeMesh gets a native mesh handle, hands it to BuildMesh, and only then releases
 * it, so BuildMesh must be given a live handle. BuildMesh fetches each native buffer, copies it
 * out with CopyMemory, and releases the buffer. Every copy length comes from GetCopySize, which
 * caps it by both the source byte count and the destination array size. GetDataTypeSize turns a
 * native data type code into the byte width used in those counts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

public sealed unsafe partial class DracoDecoder
{
    // Natively interpretable structures for DracoDecodeInterface
    [StructLayout(LayoutKind.Sequential)]
    public struct MeshHandle
    {
        /// <summary>
        /// Read through a pointer into native memory, so the sequential field order must match the
        /// native struct.
        /// </summary>
        public int FaceCount;
        public int PointCount;
        public int AttributeCount;
    }

    /// <summary>
    /// DataType is cast to DracoDataType in BuildMesh; the code reads DataPointer before passing
    /// the buffer to ReleaseDracoData.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DataBuffer
    {
        public int DataType;
        public IntPtr DataPointer;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct AttributeHandle
    {
        public int UniqueId;
        public int AttributeType;
        /// <summary>
        /// Multiplied by the data type width to get bytes per point; for example, 3 float
        /// components give 12 bytes.
        /// </summary>
        public int ComponentCount;
        public int Stride;
    }

    // Native interface functions of DracoDecode interface
    [DllImport("dracodec_unity")]
    private static extern void ReleaseDracoMesh(MeshHandle** p0);

    /// <summary>
    /// Each release function takes the address of the caller's handle variable, not the handle
    /// itself.
    /// </summary>
    [DllImport("dracodec_unity")]
    private static extern void ReleaseDracoAttribute(AttributeHandle** p0);

    [DllImport("dracodec_unity")]
    private static extern void ReleaseDracoData(DataBuffer** p0);

    /// <summary>
    /// The native result is checked by DecodeMesh, which treats zero or below as a failed decode.
    /// </summary>
    [DllImport("dracodec_unity")]
    private static extern int DecodeDracoMesh(byte[] p0, int p1, MeshHandle** p2);

    [DllImport("dracodec_unity")]
    private static extern bool GetAttribute(MeshHandle* p0, int p1, AttributeHandle** p2);

    [DllImport("dracodec_unity")]
    private static extern bool GetAttributeByType(MeshHandle* p0, DracoAttributeType p1, int p2, AttributeHandle** p3);

    [DllImport("dracodec_unity")]
    private static extern bool GetAttributeByUniqueId(MeshHandle* p0, int p1, AttributeHandle** p2);

    [DllImport("dracodec_unity")]
    private static extern bool GetMeshIndices(MeshHandle* p0, DataBuffer** p1);

    [DllImport("dracodec_unity")]
    private static extern bool GetAttributeData(MeshHandle* p0, AttributeHandle* p1, DataBuffer** p2);

    /// <summary>
    /// Binds the Win32 RtlMoveMemory entry point; the length is a uint byte count, which is why
    /// GetCopySize clamps to uint.MaxValue.
    /// </summary>
    [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
    public static extern void CopyMemory(IntPtr p0, IntPtr p1, uint p2);

    public static int DecodeMesh(byte[] data, ref List<MeshData> meshes)
    {
        MeshHandle* mesh = null;
        // A null data array throws here when Length is read, before any native call.
        if (DecodeDracoMesh(data, data.Length, &mesh) <= 0)
            return -1;

        MeshData meshData = BuildMesh(mesh);
        meshes.Add(meshData);

        // FaceCount must be read before ReleaseDracoMesh, because the handle's memory is not read
        // after release.
        int result = mesh->FaceCount;
        MeshHandle** meshPointer = &mesh;

        ReleaseDracoMesh(meshPointer);

        return result;
    }

    public static MeshData BuildMesh(MeshHandle* mesh)
    {
        int elementSize;
        AttributeHandle* attribute;

        // Three indices per face; a mesh needs at least one face and one point, because the arrays
        // are pinned through their first element.
        int[] indices = new int[mesh->FaceCount * 3];
        Vector34[] positions = new Vector34[mesh->PointCount];
        Float2[] texCoords = null;

        DataBuffer* positionData;
        DataBuffer* normalData;
        DataBuffer* texCoordData;
        DataBuffer* indexData;

        GetMeshIndices(mesh, &indexData);
        // An unknown type code yields -1, which makes GetCopySize return 0, so nothing is copied
        // and the array stays zeroed.
        elementSize = GetDataTypeSize((DracoDataType)indexData->DataType);
        var source = (int*)indexData->DataPointer;
        fixed (int* destination = &indices[0])
            CopyMemory((IntPtr)destination, (IntPtr)source, GetCopySize(indices.Length, elementSize, (long)indices.Length * sizeof(int)));

        ReleaseDracoData(&indexData);

        // Get all positions
        attribute = null;
        // The return value is ignored; a mesh without positions leaves the attribute null, which is
        // checked below.
        GetAttributeByType(mesh, DracoAttributeType.POSITION, 0, &attribute);

        {
            positionData = null;
            // Positions are copied only when both the attribute and its data buffer were obtained;
            // otherwise the array keeps its default values.
            if (attribute != null && GetAttributeData(mesh, attribute, &positionData) && positionData != null)
            {
                // Per-point width is type size times component count; for 100 points of 3 floats,
                // 1200 bytes are requested, then capped to the array size.
                elementSize = GetDataTypeSize((DracoDataType)positionData->DataType) * attribute->ComponentCount;
                fixed (Vector34* destination = &positions[0])
                    CopyMemory((IntPtr)destination, positionData->DataPointer, GetCopySize(mesh->PointCount, elementSize, (long)positions.Length * sizeof(Vector34)));
                ReleaseDracoData(&positionData);
            }

            if (attribute != null)
                ReleaseDracoAttribute(&attribute);

            // Get all normals
            if (GetAttributeByType(mesh, DracoAttributeType.NORMAL, 0, &attribute))
            {
                normalData = null;
                if (GetAttributeData(mesh, attribute, &normalData))
                {
                    elementSize = GetDataTypeSize((DracoDataType)normalData->DataType) * attribute->ComponentCount;
                    fixed (Vector34* destination = &(new Vector34[mesh->PointCount])[0])
                        CopyMemory((IntPtr)destination, normalData->DataPointer, GetCopySize(mesh->PointCount, elementSize, (long)mesh->PointCount * sizeof(Vector34)));
                    ReleaseDracoData(&normalData);
                    ReleaseDracoAttribute(&attribute);
                }
            }

            // Get all texture coordinates
            if (GetAttributeByType(mesh, DracoAttributeType.TEX_COORD, 0, &attribute))
            {
                texCoordData = null;
                // Get native data
                if (GetAttributeData(mesh, attribute, &texCoordData))
                {
                    elementSize = GetDataTypeSize((DracoDataType)texCoordData->DataType) * attribute->ComponentCount;

                    // texCoords is allocated only here, so UvData stays null when the mesh has no
                    // texture coordinate attribute or its data cannot be read.
                    texCoords = new Float2[mesh->PointCount];
                    fixed (Float2* destination = &texCoords[0])
                        CopyMemory((IntPtr)destination, texCoordData->DataPointer, GetCopySize(mesh->PointCount, elementSize, (long)texCoords.Length * sizeof(Float2)));

                    ReleaseDracoData(&texCoordData);
                    ReleaseDracoAttribute(&attribute);
                }
            }

            MeshData result = new MeshData();

            // The check runs after all native buffers have been copied and released; meshes with
            // more than 65535 points are rejected by exception.
            if (positions.Length > 65535)
                throw new Exception(StringResolver.GetString(1490171431));

            result.PositionData = positions;
            result.Indices = indices;
            result.UvData = texCoords;

            return result;
        }
    }

    /// <summary>
    /// Returns 0 when either size is zero or negative, such as after an unknown type width of -1.
    /// Example: 10 points of 8 bytes against a 60-byte array gives min(80, 60) = 60.
    /// </summary>
    private static uint GetCopySize(long count, int elementSize, long destinationBytes)
    {
        long bytes = count * elementSize;
        if (bytes <= 0 || destinationBytes <= 0)
            return 0;
        return (uint)Math.Min(Math.Min(bytes, destinationBytes), uint.MaxValue);
    }

    /// <summary>
    /// DT_BOOL counts as one byte; any code not listed falls through to -1.
    /// </summary>
    private static int GetDataTypeSize(DracoDataType type)
    {
        switch (type)
        {
        case DracoDataType.DT_INT8:
        case DracoDataType.DT_UINT8:
            return sizeof(byte);

        case DracoDataType.DT_INT16:
        case DracoDataType.DT_UINT16:
            return sizeof(short);

        case DracoDataType.DT_INT32:
        case DracoDataType.DT_UINT32:
            return sizeof(int);

        case DracoDataType.DT_INT64:
        case DracoDataType.DT_UINT64:
            return sizeof(long);

        case DracoDataType.DT_FLOAT32:
            return sizeof(float);

        case DracoDataType.DT_FLOAT64:
            return sizeof(double);

        case DracoDataType.DT_BOOL:
            return sizeof(byte);
        }

        return -1;
    }
}
