/*
 * Reads point blocks from plain or gzip-compressed files and from in-memory gzip data into
 * reusable byte buffers, and rearranges a planar block layout into per-point records. The planar
 * input starts with a 4-byte point count. Three planes of 2-byte coordinates follow, each count*2
 * bytes long, and after them up to three planes of one byte per point. Decoding produces 8-byte
 * records with a packed 16-bit value, while encoding writes all 6-byte coordinate triples first
 * and the raw component bytes after them. Every method taking a ref buffer swaps in a larger array
 * when the given one is too small, so callers must keep the returned reference.
 */
using System;
using System.IO;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Collections.Generic;



internal static class BinaryFileCodec
{
    /// <summary>
    /// These sizes feed ComputeBufferSize: the point count per block, the bytes per coordinate
    /// across three coordinate planes, the bytes per value across three byte planes, and the header
    /// length.
    /// </summary>
    public static readonly Int32 BlockSize = 65536;
    public static readonly Int32 SampleSize = 2;
    public static readonly Int32 ChannelCount = 3;
    public static readonly Int32 ByteCount = 1;
    public static readonly Int32 DimensionCount = 3;
    public static readonly Int32 HeaderSize = 4;

    public static Int32 ComputeBufferSize()
    {
        // This is the capacity of one full block: 4 + 65536 * (2*3 + 1*3) = 4 + 65536*9 = 589828
        // bytes.
        return HeaderSize + BlockSize * (SampleSize * ChannelCount + ByteCount * DimensionCount);
    }

    public static String BuildCacheFileName(CacheEntry entry)
    {
        // The name joins the scale table's source name, the level and the key with resolved
        // separator and extension strings.
        return entry.ScaleTable().GetSourceName() + entry.Level() + StringResolver.GetString(1490412803) + entry.Key() + StringResolver.GetString(1490414026);
    }

    public static String GetFilePath(CacheEntry entry, String directory)
    {
        // The name is turned into a token before it is combined with the directory, and the method
        // returns null when no directory is given.
        return ((directory != null) ? Path.Combine(directory, PathHelper.ComputeUrlToken(BuildCacheFileName(entry))) : null);
    }

    public static Int32 ReadCompressedFile(String basePath, Int32 index, String suffix, ref Byte[] buffer, Boolean compressed)
    {
        // The method returns this full block capacity, not the number of bytes the file actually
        // held.
        Int32 size = ComputeBufferSize();
        // A MemoryStream over an existing array cannot grow, so input longer than buffer.Length
        // makes CopyTo throw.
        if (buffer.Length < size) buffer = new Byte[size];
        using (var target = new MemoryStream(buffer))
        {
            // The path is basePath, a separator, the index, a separator, the suffix, and an
            // extension chosen by the compressed flag. FileMode.Open throws if the file does not
            // exist.
            using (var file = new FileStream($"{basePath}{StringResolver.GetString(1490412803)}{index}{StringResolver.GetString(1490412803)}{suffix}{(compressed ? StringResolver.GetString(1490414026) : StringResolver.GetString(1490414046))}", FileMode.Open))
            {
                if (compressed)
                {
                    using (var gzip = new GZipStream(file, CompressionMode.Decompress))
                    {
                        gzip.CopyTo(target);
                    }
                }
                else
                {
                    file.CopyTo(target);
                }
            }
        }
        return size;
    }

    public static Int32 DecompressToBuffer(Byte[] data, Int32 length, ref Byte[] buffer)
    {
        Int32 size = ComputeBufferSize();
        if (buffer.Length < size) buffer = new Byte[size];
        using (var target = new MemoryStream(buffer))
        {
            using (var source = new MemoryStream(data, 0, length))
            {
                using (var gzip = new GZipStream(source, CompressionMode.Decompress))
                {
                    gzip.CopyTo(target);
                    // Unlike ReadCompressedFile, this reports the true decompressed length, taken
                    // from how far the copy advanced the stream.
                    size = (Int32)target.Position;
                }
            }
        }
        return size;
    }

    public static Int32 DecodeDeltaStream(Byte[] data, ref Byte[] output, Int32 componentCount)
    {
        using (var source = new MemoryStream(data))
        {
            source.Seek(0, SeekOrigin.Begin);
            Byte[] header = new Byte[4];
            source.Read(header, 0, 4);
            // BitConverter reads the count in the machine's byte order.
            Int32 count = BitConverter.ToInt32(header, 0);
            // Each output record is 8 bytes: three 2-byte coordinates and a 2-byte value, so 1000
            // points need 8000 bytes.
            Int32 size = count * 8;
            if (output.Length < size) output = new Byte[size];

            Byte[] colorByte = new Byte[1];
            Byte[] coordinate = new Byte[2];

            Int32 planeSize = count * 2;
            // This is the offset of the first byte plane. For 1000 points it is 4 + 2000*3 = 6004,
            // and the second and third byte planes start at 7004 and 8004.
            Int32 colorStart = HeaderSize + planeSize * ChannelCount;
            using (var target = new MemoryStream(output))
            {
                target.Seek(0, SeekOrigin.Begin);
                for (Int32 i = 0; i < count; i++)
                {
                    // The three planes are read at the same point index and written back to back,
                    // which turns planar storage into interleaved triples.
                    source.Seek(HeaderSize + i * SampleSize, SeekOrigin.Begin);
                    source.Read(coordinate, 0, SampleSize);
                    target.Write(coordinate, 0, SampleSize);

                    source.Seek(HeaderSize + i * SampleSize + planeSize, SeekOrigin.Begin);
                    source.Read(coordinate, 0, SampleSize);
                    target.Write(coordinate, 0, SampleSize);

                    source.Seek(HeaderSize + i * SampleSize + planeSize * 2, SeekOrigin.Begin);
                    source.Read(coordinate, 0, SampleSize);
                    target.Write(coordinate, 0, SampleSize);

                    UInt16 color = 0;
                    // Three components are packed 5-6-5: the top 5 bits of the first byte fill
                    // bits 11-15, the top 6 bits of the second fill bits 5-10, and the top 5 bits
                    // of the third fill bits 0-4. For bytes 255, 128 and 64 this gives 0xF800 +
                    // 0x0400 + 0x0008 = 0xFC08.
                    if (componentCount == 3)
                    {
                        source.Seek(colorStart + i, SeekOrigin.Begin);
                        source.Read(colorByte, 0, ByteCount);
                        color += (UInt16)((colorByte[0] & 0xF8) << 8);

                        source.Seek(colorStart + count * ByteCount + i, SeekOrigin.Begin);
                        source.Read(colorByte, 0, ByteCount);
                        color += (UInt16)((colorByte[0] & 0xFC) << 3);

                        source.Seek(colorStart + count * ByteCount * 2 + i, SeekOrigin.Begin);
                        source.Read(colorByte, 0, ByteCount);
                        color += (UInt16)((colorByte[0] & 0xF8) >> 3);
                    }
                    else if (componentCount == 1)
                    {
                        // A single component goes unchanged into the low byte, and any other
                        // component count leaves the value at 0.
                        source.Seek(colorStart + i, SeekOrigin.Begin);
                        source.Read(colorByte, 0, ByteCount);
                        color += colorByte[0];
                    }
                    // The value is written low byte first, so 0xFC08 becomes the bytes 0x08, 0xFC.
                    target.WriteByte((Byte)color);
                    target.WriteByte((Byte)(color >> 8));
                }
            }
            // The method returns count*8 even when output is larger than that.
            return size;
        }
    }

    /// <summary>
    /// SizeInfo carries EncodeDeltaStream's result: the first value is the byte size of the encoded
    /// data and the second is the point count.
    /// </summary>
    public sealed class SizeInfo
    {
        private Int32 firstValue;
        private Int32 secondValue;

        public Int32 GetFirstValue()
        {
            return firstValue;
        }

        public void SetFirstValue(Int32 value)
        {
            firstValue = value;
        }

        public Int32 GetSecondValue()
        {
            return secondValue;
        }

        public void SetSecondValue(Int32 value)
        {
            secondValue = value;
        }
    }

    public static BinaryFileCodec.SizeInfo EncodeDeltaStream(Byte[] data, ref Byte[] output, Int32 componentCount)
    {
        using (var source = new MemoryStream(data))
        {
            source.Seek(0, SeekOrigin.Begin);
            Byte[] header = new Byte[4];
            source.Read(header, 0, 4);
            Int32 count = BitConverter.ToInt32(header, 0);
            // The output holds count 6-byte triples followed by count*componentCount component
            // bytes. For 1000 points with 3 components that is 6000 + 3000 = 9000 bytes.
            Int32 size = count * 6 + count * componentCount;
            if (output.Length < size) output = new Byte[size];

            Byte[] colorByte = new Byte[1];
            Byte[] coordinate = new Byte[2];

            Int32 planeSize = count * 2;
            Int32 colorStart = HeaderSize + planeSize * ChannelCount;
            using (var target = new MemoryStream(output))
            {
                target.Seek(0, SeekOrigin.Begin);
                for (Int32 i = 0; i < count; i++)
                {
                    // align the stream with 6 bytes (3 XYZ-coordinates per point)
                    target.Seek(i * 6, SeekOrigin.Begin);

                    source.Seek(HeaderSize + i * SampleSize, SeekOrigin.Begin);
                    source.Read(coordinate, 0, SampleSize);
                    target.Write(coordinate, 0, SampleSize);

                    source.Seek(HeaderSize + i * SampleSize + planeSize, SeekOrigin.Begin);
                    source.Read(coordinate, 0, SampleSize);
                    target.Write(coordinate, 0, SampleSize);

                    source.Seek(HeaderSize + i * SampleSize + planeSize * 2, SeekOrigin.Begin);
                    source.Read(coordinate, 0, SampleSize);
                    target.Write(coordinate, 0, SampleSize);

                    // align the stream with the no. of components for the additional values
                    if (componentCount > 0) target.Seek(count * 6 + i * componentCount, SeekOrigin.Begin);

                    // The component bytes of point i start at count*6 + i*componentCount, so point
                    // 2 of 1000 with 3 components starts at 6006. Unlike decoding, the bytes are
                    // copied whole without masking.
                    if (componentCount == 3)
                    {
                        source.Seek(colorStart + i, SeekOrigin.Begin);
                        source.Read(colorByte, 0, 1);
                        target.WriteByte(colorByte[0]);

                        source.Seek(colorStart + count + i, SeekOrigin.Begin);
                        source.Read(colorByte, 0, 1);
                        target.WriteByte(colorByte[0]);

                        source.Seek(colorStart + (count * 2) + i, SeekOrigin.Begin);
                        source.Read(colorByte, 0, 1);
                        target.WriteByte(colorByte[0]);
                    }
                    else if (componentCount == 1)
                    {
                        source.Seek(colorStart + i, SeekOrigin.Begin);
                        source.Read(colorByte, 0, ByteCount);
                        target.WriteByte(colorByte[0]);
                    }
                }
            }
            var result = new BinaryFileCodec.SizeInfo();
            result.SetFirstValue(size);
            result.SetSecondValue(count);
            return result;
        }
    }

    /// <summary>
    /// DecodeDeltaStream matches this signature, while EncodeDeltaStream returns SizeInfo and does
    /// not.
    /// </summary>
    public delegate Int32 ChunkTransformDelegate(Byte[] data, ref Byte[] output, Int32 componentCount);
}
