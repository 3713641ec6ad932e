using System;
using System.Runtime.InteropServices;

/// <summary>
/// The chunk index of a render package: one 16-byte descriptor per chunk of geometry, laid out as
/// MeshClusterWriter writes them. MergeLods places each chunk as header, colours, data, with DataOffset
/// at the colours: the header (the chunk's primitive indices) ends there.
/// </summary>
internal static partial class ChunkCodec
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ChunkDescriptor
    {
        public uint DataOffset;
        public PackedColor VertexColor;
        public byte VertexCount;
        public byte CullDistance;
        public byte PrimitiveCount;
        /// <summary>Bits 1-2: the colour type; bit 3: the primitives are lines (two indices) rather than triangles (three).</summary>
        public byte Flags;
        public byte Reserved0;
        public byte Reserved1;
        public byte Reserved2;
        public byte PackedPrimitiveCount;
    }

    /// <summary>
    /// A colour as 0xRRGGBB.
    /// </summary>
    public struct PackedColor
    {
        public uint Value;

        public PackedColor(uint value)
        {
            Value = value;
        }
    }

    /// <summary>
    /// One buffer seen as bytes (to read into) and as descriptors.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct ChunkBuffer
    {
        [FieldOffset(0)]
        public byte[] Bytes;
        [FieldOffset(0)]
        public ChunkDescriptor[] Descriptors;
    }

    public static uint GetHeaderSize(ChunkDescriptor chunk)
    {
        return chunk.PackedPrimitiveCount * ((chunk.Flags & 0x08) != 0 ? 2u : 3u);
    }

    /// <summary>
    /// 0 and 1: colours of their own, one 4-byte colour per vertex, in one of two colour streams; any
    /// other type: the chunk's VertexColor, no colour bytes.
    /// </summary>
    public static uint GetColorType(ChunkDescriptor chunk)
    {
        return (uint)(chunk.Flags >> 1) & 3u;
    }

    public static uint GetColorSize(ChunkDescriptor chunk)
    {
        return GetColorType(chunk) < 2 ? chunk.VertexCount * 4u : 0u;
    }

    /// <summary>
    /// Where a chunk's data ends: at the start of the next chunk's header, and at most chunkSize bytes
    /// past its own offset.
    /// </summary>
    public static uint GetEndOffset(ChunkDescriptor next, ChunkDescriptor current, uint chunkSize)
    {
        return (uint)Math.Min(next.DataOffset - GetHeaderSize(next), (long)current.DataOffset + chunkSize);
    }
}
