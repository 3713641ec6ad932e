/*
 * Reads typed arrays out of a set of binary streams, where an XML element gives a type name, a
 * start position and an element count. FromElement picks the stream and offset from that element.
 * Each Read method seeks Source to Offset, wraps it in a BinaryReader that leaves the stream open,
 * and reads Count elements; the type name decides how wide each element is and how many components
 * it has. GetByteLength and GetComponentSize sort type names into the same 2, 4, 8 and 12 byte
 * groups, and names outside every group throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

public sealed class BinaryAccessor {
    /// <summary>
    /// Stream the data lives in. FromElement stores the list entry itself, so accessors built from
    /// the same list can share one stream.
    /// </summary>
    public Stream Source;
    /// <summary>
    /// Absolute byte position of the data. Every read seeks here first, so reads do not depend on
    /// where the stream was left.
    /// </summary>
    public int Offset;
    /// <summary>
    /// Number of elements, not bytes or components. A type with several components per element
    /// makes the read methods return Count times that many values.
    /// </summary>
    public int Count;
    /// <summary>
    /// Type name taken from the XML attribute. It selects the element width and component count in
    /// every read.
    /// </summary>
    private string dataType;

    public static BinaryAccessor FromElement(List<Stream> a, XElement e, string p, string @as) {
        XElement bb = e.Element(p);
        if (bb == null) {
            return null;
        }

        string by = bb.Attribute(StringResolver.GetString(1490419126)).Value;
        if (@as != null) {
            if (by != @as) {
                throw new Exception(StringResolver.GetString(1490413494) + p + StringResolver.GetString(1490413397) + by + StringResolver.GetString(1490413420) + @as);
            }
        }

        string @do = bb.Attribute(StringResolver.GetString(1490415985)).Value;
        // The attribute is either a plain offset into the first stream or a stream index, a colon
        // and an offset. "2:128" reads from a[2] at byte 128, while "64" reads from a[0] at byte
        // 64.
        int id = @do.IndexOf(':');

        return new BinaryAccessor() {
            Source = id < 0 ? a[0] : a[int.Parse(@do.Substring(0, id))],
            Offset = id < 0 ? int.Parse(@do) : int.Parse(@do.Substring(id + 1)),
            dataType = by,
            Count = int.Parse(bb.Attribute(StringResolver.GetString(1490415876)).Value),
        };
    }

    /// <summary>
    /// Allocates GetByteLength bytes, so an unknown type throws after the seek but before anything
    /// is read.
    /// </summary>
    public byte[] ReadBytes() {
        Source.Seek(Offset, SeekOrigin.Begin);
        byte[] a = new byte[GetByteLength()];
        Source.Read(a, 0, a.Length);
        return a;
    }

    public void ReadBytesInto(ref byte[] a) {
        Source.Seek(Offset, SeekOrigin.Begin);
        // A buffer that is big enough is kept, and it is only replaced when null or too short, so
        // a caller passing the same array each time reuses it. A new buffer gets a third more room
        // with a floor of 20000 bytes: a 30000 byte read allocates 40000, and a 900 byte read
        // allocates 20000. Bytes past GetByteLength keep whatever they held before.
        if (a == null || a.Length < GetByteLength()) {
            a = new byte[Math.Max(20000, GetByteLength() * 4 / 3)];
        }
        Source.Read(a, 0, GetByteLength());
    }

    /// <summary>
    /// Reads unsigned 16-bit values: one per element for the first pair of type names and two per
    /// element for the second pair, so Count 5 of the second kind returns 10 values. Any other type
    /// throws.
    /// </summary>
    public ushort[] ReadUShorts() {
        int p;
        ushort[] a = new ushort[Count];
        _ = Source.Seek(Offset, SeekOrigin.Begin);
        using (BinaryReader binaryReader = new BinaryReader(Source, System.Text.Encoding.UTF8, leaveOpen: true)) {
            if (dataType == StringResolver.GetString(1490412745) || dataType == StringResolver.GetString(1490419038)) {
                for (p = 0; p < Count; p++) {
                    a[p] = binaryReader.ReadUInt16();
                }
                return a;
            }

            if (dataType == StringResolver.GetString(1490412792) || dataType == StringResolver.GetString(1490413434)) {
                a = new ushort[Count * 2];
                for (int i = 0; i < Count * 2; i++) {
                    a[i] = binaryReader.ReadUInt16();
                }

                return a;
            }

            throw new Exception(StringResolver.GetString(1490413327) + dataType);
        }
    }

    /// <summary>
    /// Signed counterpart of ReadUShorts, with a third group of type names read as four 16-bit
    /// values per element, giving Count * 4 values.
    /// </summary>
    public short[] ReadShorts() {
        short[] e;
        int p;
        _ = Source.Seek(Offset, SeekOrigin.Begin);
        using (BinaryReader binaryReader = new BinaryReader(Source, System.Text.Encoding.UTF8, leaveOpen: true)) {
            if (dataType == StringResolver.GetString(1490419038) || dataType == StringResolver.GetString(1490412745)) {
                e = new short[Count];
                for (p = 0; p < Count; p++) {
                    e[p] = binaryReader.ReadInt16();
                }
                return e;
            }

            if (dataType == StringResolver.GetString(1490413434) || dataType == StringResolver.GetString(1490412792)) {
                e = new short[Count * 2];
                for (int i = 0; i < Count * 2; i++) {
                    e[i] = binaryReader.ReadInt16();
                }
                return e;
            }

            if (dataType == StringResolver.GetString(1490413371) || dataType == StringResolver.GetString(1490413360)) {
                e = new short[Count * 4];
                for (int j = 0; j < Count * 4; j++) {
                    e[j] = binaryReader.ReadInt16();
                }
                return e;
            }

            throw new Exception(StringResolver.GetString(1490413252) + dataType);
        }
    }

    /// <summary>
    /// Byte size of the whole block, Count times the element width of its type group: Count 10 in
    /// the 12-byte group gives 120.
    /// </summary>
    public int GetByteLength() {
        string type = dataType;
        if (type == StringResolver.GetString(1490412745) || type == StringResolver.GetString(1490419038)) {
            return Count * 2;
        }

        if (type == StringResolver.GetString(1490419017) || type == StringResolver.GetString(1490413520) ||
            type == StringResolver.GetString(1490413434) || type == StringResolver.GetString(1490412792)) {
            return Count * 4;
        }

        if (type == StringResolver.GetString(1490413360) || type == StringResolver.GetString(1490413297) ||
            type == StringResolver.GetString(1490413190) || type == StringResolver.GetString(1490413211) ||
            type == StringResolver.GetString(1490412834) || type == StringResolver.GetString(1490413200)) {
            return Count * 8;
        }

        if (type == StringResolver.GetString(1490413221)) {
            return Count * 12;
        }

        throw new Exception(StringResolver.GetString(1490413242) + dataType);
    }

    /// <summary>
    /// Width in bytes of one element, using the same type groups as GetByteLength, which is always
    /// Count times this value.
    /// </summary>
    public int GetComponentSize() {
        string type = dataType;
        if (type == StringResolver.GetString(1490412745) || type == StringResolver.GetString(1490419038)) {
            return 2;
        }

        if (type == StringResolver.GetString(1490419017) || type == StringResolver.GetString(1490413520) ||
            type == StringResolver.GetString(1490413434) || type == StringResolver.GetString(1490412792)) {
            return 4;
        }

        if (type == StringResolver.GetString(1490413360) || type == StringResolver.GetString(1490413297) ||
            type == StringResolver.GetString(1490413190) || type == StringResolver.GetString(1490413211) ||
            type == StringResolver.GetString(1490412834) || type == StringResolver.GetString(1490413200)) {
            return 8;
        }

        if (type == StringResolver.GetString(1490413221)) {
            return 12;
        }

        throw new Exception(StringResolver.GetString(1490413242) + dataType);
    }

    /// <summary>
    /// Seeks, then hands the reader to the static ReadIntData, which holds the type dispatch and
    /// can also be called with a reader positioned elsewhere.
    /// </summary>
    public int[] ReadInts() {
        int[] e;
        _ = Source.Seek(Offset, SeekOrigin.Begin);
        using (BinaryReader a = new BinaryReader(Source, System.Text.Encoding.UTF8, leaveOpen: true)) {
            e = ReadIntData(a, Count, dataType);
        }

        return e;
    }

    public uint[] ReadUInts() {
        uint[] e;
        _ = Source.Seek(Offset, SeekOrigin.Begin);
        using (BinaryReader a = new BinaryReader(Source, System.Text.Encoding.UTF8, leaveOpen: true)) {
            e = ReadUIntData(a, Count, dataType);
        }

        return e;
    }

    /// <summary>
    /// Reads e elements of type p from the reader's current position without seeking. 8-byte types
    /// give two 32-bit values per element, 4-byte types give one, and 2-byte types give one 16-bit
    /// value widened to int. The first array is replaced in the two-value case, so e = 3 returns 6
    /// values there.
    /// </summary>
    public static int[] ReadIntData(BinaryReader a, int e, string p) {
        int[] @as = new int[e];
        if (p == StringResolver.GetString(1490413211) || p == StringResolver.GetString(1490412834)) {
            @as = new int[e * 2];
            for (int bb = 0; bb < e * 2; bb++) {
                @as[bb] = a.ReadInt32();
            }
        } else if (p == StringResolver.GetString(1490419017) || p == StringResolver.GetString(1490413520)) {
            for (int by = 0; by < e; by++) {
                @as[by] = a.ReadInt32();
            }
        } else if (p == StringResolver.GetString(1490419038) || p == StringResolver.GetString(1490412745)) {
            for (int @do = 0; @do < e; @do++) {
                @as[@do] = a.ReadInt16();
            }
        } else {
            throw new Exception(StringResolver.GetString(1490413149) + p);
        }

        return @as;
    }

    /// <summary>
    /// Same dispatch as ReadIntData but reads unsigned values. 2-byte types are read as UInt16 and
    /// zero-extended.
    /// </summary>
    public static uint[] ReadUIntData(BinaryReader a, int e, string p) {
        uint[] @as = new uint[e];
        if (p == StringResolver.GetString(1490413211) || p == StringResolver.GetString(1490412834)) {
            @as = new uint[e * 2];
            for (int bb = 0; bb < e * 2; bb++) {
                @as[bb] = a.ReadUInt32();
            }
        } else if (p == StringResolver.GetString(1490419017) || p == StringResolver.GetString(1490413520)) {
            for (int by = 0; by < e; by++) {
                @as[by] = a.ReadUInt32();
            }
        } else if (p == StringResolver.GetString(1490419038) || p == StringResolver.GetString(1490412745)) {
            for (int @do = 0; @do < e; @do++) {
                @as[@do] = a.ReadUInt16();
            }
        } else {
            throw new Exception(StringResolver.GetString(1490413149) + p);
        }

        return @as;
    }

    /// <summary>
    /// a selects the dequantization of packed positions: 19 and 17 add extra low bits, and any
    /// other value uses the three shorts as they are. e transforms those packed positions
    /// afterwards.
    /// </summary>
    public Vector34[] ReadVectors(int a, CameraBuffer e) {
        _ = Source.Seek(Offset, SeekOrigin.Begin);
        using (BinaryReader p = new BinaryReader(Source, System.Text.Encoding.UTF8, leaveOpen: true)) {
            return ReadVectorData(p, Count, a, e);
        }
    }

    private Vector34[] ReadVectorData(BinaryReader a, int e, int p, CameraBuffer @as) {
        // Seeks the reader's stream again, so the result does not depend on where the reader
        // stood.
        _ = a.BaseStream.Seek(Offset, SeekOrigin.Begin);
        int bb;
        short by;
        Vector34[] @do = new Vector34[e];
        // The 12-byte type is three raw floats per element.
        if (dataType == StringResolver.GetString(1490413221)) {
            for (int id = 0; id < e; id++) {
                @do[id] = new Vector34(a.ReadSingle(), a.ReadSingle(), a.ReadSingle());
            }
        } else {
            // Otherwise only the 8-byte packed type is accepted: four signed shorts per element,
            // three coordinates plus a fourth short, by, that holds extra low bits for them.
            if (!(dataType == StringResolver.GetString(1490413360))) {
                throw new Exception(StringResolver.GetString(1490413168) + dataType);
            }

            float @if;
            short @in, @is, on;
            // The scale maps the widened integers to roughly -1..1: 19 uses 262143, 17 uses 65535,
            // and anything else uses 32767.
            int @or = (p == 19) ? 262143 : ((p == 17) ? 65535 : 32767);
            @if = 1f / @or;
            for (bb = 0; bb < e; bb++) {
                @in = a.ReadInt16();
                @is = a.ReadInt16();
                on = a.ReadInt16();
                by = a.ReadInt16();
                // With 19, each coordinate shifts left three places and takes three bits from by:
                // x gets bits 1-3, y gets bits 9-10 and bit 0, and z gets bit 15 and bits 7-8.
                if (p == 19) {
                    @do[bb] = new Vector34(@in << 3 | by >> 1 & 7, @is << 3 | by >> 8 & 6 | by & 1,
                        on << 3 | by >> 13 & 4 | by >> 7 & 3) * @if;
                } else if (p == 17) {
                    // With 17, each coordinate gets one extra bit, bit 0, bit 7 and bit 15 of by.
                    // For example @in 100 with by 1 gives x = 201 / 65535.
                    @do[bb] = new Vector34(@in << 1 | by & 1, @is << 1 | by >> 7 & 1, on << 1 | by >> 15 & 1) * @if;
                } else {
                    // The shorts are used directly, so 16384 becomes about 0.5.
                    @do[bb] = new Vector34(@in, @is, on) * @if;
                }

                // Only the dequantized packed values go through @as.TransformCoordinate. Float vectors read above
                // are returned unchanged.
                @do[bb] = @as.TransformCoordinate(@do[bb]);
            }
        }

        return @do;
    }

    /// <summary>
    /// Reads Count pairs of floats whatever dataType says. The type is not checked here.
    /// </summary>
    public Float2[] ReadVector2s() {
        int p;
        Float2[] a = new Float2[Count];
        _ = Source.Seek(Offset, SeekOrigin.Begin);
        using (BinaryReader binaryReader = new BinaryReader(Source, System.Text.Encoding.UTF8, leaveOpen: true)) {
            for (p = 0; p < Count; p++) {
                a[p] = new Float2(binaryReader.ReadSingle(), binaryReader.ReadSingle());
            }
        }

        return a;
    }

    /// <summary>
    /// Disposes the stream, which other accessors may share, and clears the reference. Later reads
    /// then throw NullReferenceException at Seek, and a second call does nothing.
    /// </summary>
    public void Release() {
        Source?.Dispose();
        Source = null;
    }

    public void Close() {
        Release();
    }
}
