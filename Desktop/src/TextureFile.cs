/*
 * Describes a block of fixed-size records in a file: the file path, byte offset, record count and
 * a format string. FromXml builds this description from an XML element. The read methods return
 * the block as raw bytes, 16- or 32-bit integers, or decoded three-component vectors. Every reader
 * opens the file, seeks to Offset, reads Count records in a way chosen by Format, and rethrows
 * FileNotFoundException as DataLoadException. Each reader accepts its own subset of format strings
 * and throws a plain Exception for the rest.
 */
using System;
using System.IO;

public sealed partial class TextureFile
{
    public string FilePath;
    /// <summary>
    /// Byte position of the block from the start of the file.
    /// </summary>
    public int Offset;
    /// <summary>
    /// Number of records, taken from RecordLength. GetByteSize turns this into bytes according to
    /// Format.
    /// </summary>
    public int Count;
    public string Format;

    /// <summary>
    /// Returns null when child element p is absent. A non-null expectedRecordType must equal the
    /// Type attribute, otherwise an exception is thrown; passing null skips the check.
    /// </summary>
    public static TextureFile FromXml(System.Collections.Generic.List<string> extraContentDirs, System.Xml.Linq.XElement e, string p, string expectedRecordType)
    {
        System.Xml.Linq.XElement fx = e.Element(p);
        if (fx == null) return null;
        string t = fx.Attribute("Type").Value;
        if (expectedRecordType != null)
        {
            if (t != expectedRecordType) throw new Exception("in xml node <" + p + ">, got idx ref type " + t + " instead of " + expectedRecordType);
        }


        string ir = fx.Attribute("IndexRef").Value;
        int iSep = ir.IndexOf(':');

        TextureFile r = new TextureFile();
        // IndexRef "2:4096" selects extraContentDirs[2] at offset 4096, while "4096" uses
        // extraContentDirs[0]. The chosen list entry itself becomes the path that the readers
        // open.
        r.FilePath = iSep < 0 ? extraContentDirs[0] : extraContentDirs[int.Parse(ir.Substring(0, iSep))];
        r.Offset = iSep < 0 ? int.Parse(ir) : int.Parse(ir.Substring(iSep + 1));
        r.Format = t;
        r.Count = int.Parse(fx.Attribute("RecordLength").Value);
        return r;
    }



    public byte[] ReadBytes()
    {
        try
        {
            using (Stream idxStrm = File.OpenRead(FilePath))
            {
                idxStrm.Seek(this.Offset, SeekOrigin.Begin);


                // The buffer is sized from Format through GetByteSize, so formats it does not list
                // throw before any read.
                byte[] b = new byte[this.GetByteSize()];

                idxStrm.Read(b, 0, b.Length);
                return b;
            }
        }
        catch (FileNotFoundException ex)
        {
            throw new DataLoadException(ex.Message, ex);
        }
    }

    public void ReadBytesInto(ref byte[] buf)
    {
        try
        {
            using (Stream idxStrm = File.OpenRead(FilePath))
            {
                idxStrm.Seek(this.Offset, SeekOrigin.Begin);


                // A caller's buffer is reused when it is large enough. Otherwise the new one gets
                // a third extra, with a floor of 20000 bytes: 30000 needed gives 40000, and 6000
                // needed gives 20000. Bytes past the block keep whatever they held before.
                if (buf == null || buf.Length < this.GetByteSize())
                {
                    buf = new byte[Math.Max(20000, this.GetByteSize() * 4 / 3)];
                }
                idxStrm.Read(buf, 0, this.GetByteSize());
            }
        }
        catch (FileNotFoundException fnfe)
        {
            throw new DataLoadException(fnfe.Message, fnfe);
        }
    }


    public ushort[] ReadUInt16Array()
    {
        // The array is allocated before the file is opened. Only "UInt16Vector2" is accepted, and
        // it reads one ushort per record.
        ushort[] b = new ushort[Count];

        try
        {
            using (Stream idxStrm = File.OpenRead(FilePath))
            {
                idxStrm.Seek(this.Offset, SeekOrigin.Begin);


                using (BinaryReader binRd = new BinaryReader(idxStrm))
                {
                    if (Format == "UInt16Vector2")
                    {
                        for (int i = 0; i < Count; i++)
                        {
                            b[i] = binRd.ReadUInt16();
                        }
                    }
                    else
                        throw new Exception("unknown idx type " + Format);


                }


            }
        }
        catch (FileNotFoundException ex)
        {
            throw new DataLoadException(ex.Message, ex);
        }

        return b;
    }

    public short[] ReadInt16Array()
    {
        try
        {
            using (Stream idxStrm = File.OpenRead(FilePath))
            {
                idxStrm.Seek(this.Offset, SeekOrigin.Begin);


                using (BinaryReader binRd = new BinaryReader(idxStrm))
                {

                    if (Format == "Int16Scalar")
                    {
                        short[] b = new short[Count];
                        for (int i = 0; i < Count; i++)
                        {
                            b[i] = binRd.ReadInt16();
                        }
                        return b;
                    }
                    else if (Format == "Int16Vector4" || Format == "JustSomeFileInHL")
                    {
                        short[] b = new short[Count * 4];
                        for (int i = 0; i < Count * 4; i++)
                        {
                            b[i] = binRd.ReadInt16();
                        }
                        return b;
                    }
                    else throw new Exception("unknown idx type " + this.Format);
                }
            }
        }
        catch (FileNotFoundException ex)
        {
            throw new DataLoadException(ex.Message, ex);
        }
    }

    public int GetByteSize()
    {
        // Bytes per record: 8 for the four-short formats, 2 for UInt16Vector2 and 4 for
        // FloatVector4. "Int16Scalar" and "Int32" are not listed and throw here.
        switch (this.Format)
        {
            case "Int16Vector4": return Count * 8;
            case "JustSomeFileInHL": return Count * 8;
            case "UInt16Vector2": return Count * 2;
            case "FloatVector4": return Count * 4;
            default:
                throw new Exception("unknown idx type " + this.Format);

        }
    }

    public int[] ReadInt32Array()
    {
        try
        {
            using (Stream idxStrm = File.OpenRead(FilePath))
            {
                idxStrm.Seek(this.Offset, SeekOrigin.Begin);


                using (BinaryReader binRd = new BinaryReader(idxStrm))
                {

                    int[] b = ReadIntArray(binRd, Count, Format);
                    return b;
                }
            }
        }
        catch (FileNotFoundException ex)
        {
            throw new DataLoadException(ex.Message, ex);
        }

    }
    /// <summary>
    /// Reads from wherever the reader already stands, widening each record to int. Int16Scalar
    /// values are sign-extended, while UInt16Vector2 values stay within 0–65535.
    /// </summary>
    public static int[] ReadIntArray(BinaryReader binRd, int count, string recordType)
    {
        int[] b = new int[count];

        if (recordType == "Int32" || recordType == "FloatVector4")
        {
            for (int i = 0; i < count; i++)
            {
                b[i] = binRd.ReadInt32();
            }
        }
        else if (recordType == "Int16Scalar")
        {
            for (int i = 0; i < count; i++)
            {
                b[i] = binRd.ReadInt16();
            }
        }
        else if (recordType == "UInt16Vector2")
        {
            for (int i = 0; i < count; i++)
            {
                b[i] = binRd.ReadUInt16();
            }
        }
        else
        {
            throw new Exception("don't know how to decode " + recordType);
        }
        return b;
    }



    public Vector34[] ReadVectors(int typeID, CameraBuffer dcInfo)
    {

        try
        {
            using (Stream idxStrm = File.OpenRead(FilePath))
            {
                idxStrm.Seek(this.Offset, SeekOrigin.Begin);
                using (BinaryReader binRd = new BinaryReader(idxStrm))
                {
                    Vector34[] b = DecodeVectors(binRd, Count, typeID, dcInfo);

                    return b;
                }
            }
        }
        catch (FileNotFoundException ex)
        {
            throw new DataLoadException(ex.Message, ex);
        }
    }

    private Vector34[] DecodeVectors(BinaryReader adjBinRd, int recordLength, int typeID, CameraBuffer dcInfo)
    {
        // Seeks the underlying stream to Offset from the start of the file, whatever the reader's
        // position was.
        adjBinRd.BaseStream.Seek(this.Offset, SeekOrigin.Begin);

        if (Format == "FloatVector4")
        {
            Vector34[] b = new Vector34[recordLength];
            for (int i = 0; i < recordLength; i++)
            {
                // Three floats per record fill x, y and z.
                b[i] = new Vector34(adjBinRd.ReadSingle(), adjBinRd.ReadSingle(), adjBinRd.ReadSingle() );
            }
            return b;
        }
        else if (Format == "JustSomeFileInHL")
        {

            short b1, b2, b3, b4;

            // typeID 19 gives 18-bit precision (262143), 17 gives 16-bit (65535), and any other
            // value gives 15-bit (32767). fMul divides by this so full-scale values come out near
            // 1.
            int maxVal = typeID == 19 ? ((1 << 18) - 1) : (typeID == 17 ? ((1 << 16) - 1) : ((1 << 15) - 1));

            float fMul = 1.0F / maxVal;

            Vector34[] b = new Vector34[recordLength];

            for (int i = 0; i < recordLength; i++)
            {

                b1 = adjBinRd.ReadInt16();
                b2 = adjBinRd.ReadInt16();
                b3 = adjBinRd.ReadInt16();
                b4 = adjBinRd.ReadInt16();


                // For typeID 19, each axis is its short shifted left 3, with three low bits taken
                // from b4. x takes b4 bits 1–3, y takes bits 9–10 plus bit 0, and z takes bit 15
                // plus bits 7–8. For example, b1 = 100 with b4 = 10 gives x = 800 | 5 = 805, then
                // 805 / 262143.
                if (typeID == 19)
                    b[i] = new Vector34( ((Int32)(((Int32)b1 << 3) | ((b4 >> 1) & 7))),
                                          ((Int32)(((Int32)b2 << 3) | ((Int32)(b4 >> 8) & 6) | ((Int32)b4 & 1))),
                                          ((Int32)(((Int32)b3 << 3) | ((Int32)(b4 >> 13) & 4) | ((Int32)(b4 >> 7) & 3))) ) * fMul;
                else if (typeID == 17)
                    b[i] = new Vector34(((Int32)(((Int32)b1 << 1) | ((Int32)b4 & 1))),
                                          ((Int32)(((Int32)b2 << 1) | ((Int32)(b4 >> 7) & 1))),
                                          ((Int32)(((Int32)b3 << 1) | ((Int32)(b4 >> 15) & 1))) ) * fMul;
                else
                    b[i] = new Vector34( ((Int32)b1), ((Int32)b2), ((Int32)b3))  * fMul;


                // The point is scaled before this transform, so dcInfo receives normalized
                // coordinates.
                b[i] = dcInfo.TransformPoint(b[i]);

            }
            return b;

        }
        // Only "FloatVector4" and "JustSomeFileInHL" can be decoded into vectors.
        throw new Exception("unrecognized idx type in model " + Format);



    }


}
