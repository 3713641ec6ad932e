using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

using BimServer.Rendering.DCCommon;
using Desktop;

using Desktop.RPC;


internal sealed class ArchiveAccess
{
    public static bool CanOpenArchive()
    {
        try
        {
            // A throwing load means archives are unavailable. The loader instance is not kept or
            // disposed here.
            new ArchiveLoader2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, StringResolver.GetString(1490412039)));
        }
        catch
        {
            return false;
        }
        return true;
    }

    internal struct ArchiveSession
    {
        public string[] Names;
        public uint[] Indices;
        public StreamSource Stream;
        public ComArchive Archive;
        public ArchiveLoader2 Reader;
    }

    private static ArchiveSession OpenSession(string path, ArchiveContext options)
    {
        var cID = GuidResolver.Resolve(options);
        var c = new ArchiveLoader2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, StringResolver.GetString(1490412039)));
        ComArchive api = c.CreateArchive(cID);
        StreamSource fileStream = null;
        try
        {
            fileStream = new StreamSource(File.OpenRead(path));
            ulong bufferSize = 32768;
            // The HRESULT from Open is turned into an exception, which leads to the release in the
            // catch block.
            ExceptionThrower.ThrowForHResult(api.Open(fileStream, ref bufferSize, null));
            var contextCount = api.GetCount();

            var fullNames = new String[(int)contextCount];
            var contextIds = new uint[(int)contextCount];

            for (uint i = 0; i < contextCount; ++i)
            {
                VariantValue variants = new VariantValue();
                api.GetProperty(i, ItemProperty.FullName, ref variants);
                var result = (String)variants.ToObject();
                fullNames[i] = result;
                // Indices map one-to-one to item positions, so extracting all indices extracts
                // every entry.
                contextIds[i] = i;
            }
            return new ArchiveSession
            {
                Names = fullNames,
                Indices = contextIds,
                Stream = fileStream,
                Archive = api,
                Reader = c
            };
        }
        catch
        {
            // On any failure the COM object, loader and stream are released before rethrowing,
            // because no session reaches the caller.
            Release(api, c, fileStream);
            throw;
        }
    }
    public static void ExtractArchive(string path, string outPath, ArchiveContext options)
    {
        var bimData = OpenSession(path, options);
        try
        {
            var start = new FileOutputProvider(bimData.Names, outPath, bimData.Indices);
            using (start)
            {
                var getResult = bimData.Archive.Extract(
                            bimData.Indices, UInt32.MaxValue, 0, start);
                ExceptionThrower.ThrowForHResult(getResult);
            }
        }
        finally
        {
            // Release runs even if extraction throws, so the archive file handle is not left open.
            Release(bimData.Archive, bimData.Reader, bimData.Stream);
        }
    }
    public static void ExtractEntry(string path, string outPath, string type, ArchiveContext options)
    {
        var bimData = OpenSession(path, options);
        try
        {
            if (!bimData.Names.Contains(type))
                throw new Exception(StringResolver.GetString(1490412058));
            // If several entries share the name, only the first match is extracted.
            uint[] indices = new uint[] { (uint)bimData.Names.ToList().IndexOf(type) };
            bimData.Indices = indices;
            var start = new FileOutputProvider(outPath, bimData.Indices);
            using (start)
            {
                var getResult = bimData.Archive.Extract(
                            bimData.Indices, UInt32.MaxValue, 0, start);
                ExceptionThrower.ThrowForHResult(getResult);
            }
        }
        finally
        {
            Release(bimData.Archive, bimData.Reader, bimData.Stream);
        }
    }
    public static void ExtractEntryToStream(string path, System.IO.Stream outPath, string type, ArchiveContext options)
    {
        var bimData = OpenSession(path, options);
        try
        {
            if (!bimData.Names.Contains(type))
                throw new Exception(StringResolver.GetString(1490412058));
            uint[] indices = new uint[] { (uint)bimData.Names.ToList().IndexOf(type) };
            bimData.Indices = indices;
            var start = new FileOutputProvider(outPath, bimData.Indices);
            using (start)
            {
                var getResult = bimData.Archive.Extract(
                            bimData.Indices, UInt32.MaxValue, 0, start);
                ExceptionThrower.ThrowForHResult(getResult);
            }
        }
        finally
        {
            Release(bimData.Archive, bimData.Reader, bimData.Stream);
        }
    }

    private static void Release(ComArchive api, ArchiveLoader2 creationResult, StreamSource fileStream)
    {
        if (api != null)
            System.Runtime.InteropServices.Marshal.ReleaseComObject(api);
        creationResult?.Dispose();
        fileStream?.Dispose();
    }

}

internal static class RenderFiles
{
    private static string GetSemanticPath(string filename, string semanticName, string subfix)
    {
        if (!string.IsNullOrWhiteSpace(subfix))
        {
            return
                subfix +
                StringResolver.GetString(1490412803) +
                Path.GetFileNameWithoutExtension(filename) +
                StringResolver.GetString(1490417977) +
                semanticName;
        }
        // With no subfix, the semantic name replaces the file extension, placing the file beside
        // the original.
        return Path.ChangeExtension(filename, semanticName);
    }

    public static string GetPrimaryPath(string filename, string subfix)
    {
        return GetSemanticPath(filename, StringResolver.GetString(1490418501), subfix);
    }
    public static string GetSecondaryPath(string filename, string subfix)
    {
        return GetSemanticPath(filename, StringResolver.GetString(1490411765), subfix);
    }

    public static string GetTertiaryPath(string filename, string subfix)
    {
        return GetSemanticPath(filename, StringResolver.GetString(1490411658), subfix);
    }
    public static string GetQuaternaryPath(string filename, string subfix)
    {
        return GetSemanticPath(filename, StringResolver.GetString(1490411679), subfix);
    }

    /// <summary>
    /// All four files must exist. A missing tertiary or quaternary file means no package.
    /// </summary>
    public static bool PackageExists(string filename, string subfix)
    {
        if (!File.Exists(GetPrimaryPath(filename, subfix)))
            return false;
        if (!File.Exists(GetSecondaryPath(filename, subfix)))
            return false;
        if (File.Exists(GetTertiaryPath(filename, subfix)))
            if (File.Exists(GetQuaternaryPath(filename, subfix)))
                return true;
        return false;
    }

    static public void ValidatePackage(string renderFile)
    {
        //Test metadata file
        var filename = GetPrimaryPath(renderFile, null);
        PackageReader m;
        try
        {
            m = PackageReader.Load(filename);//Try to load
        }
        catch (Exception e)
        {
            string content;
            try
            {
                // Up to 256 bytes of the unreadable metadata file are added to the error for
                // diagnosis. If reading fails too, that part is left empty.
                byte[] buf = new byte[256];
                using (var fs = System.IO.File.OpenRead(filename))
                {
                    var size = fs.Read(buf, 0, buf.Length);
                    content = System.Text.Encoding.UTF8.GetString(buf, 0, size);
                }
            }
            catch
            {
                content = string.Empty;
            }
            throw new Exception(StringResolver.GetString(1490411668) + filename + StringResolver.GetString(1490411596) + content, e);
        }

        //Test data files
        foreach (var file in new string[] { GetSecondaryPath(renderFile, null), GetTertiaryPath(renderFile, null), GetQuaternaryPath(renderFile, null) })
        {
            // Opening each data file only checks that it exists and is readable. Nothing is read
            // from it.
            using (var fs = System.IO.File.OpenRead(file))
            { }
        }
        //Test if filesize matches records
        foreach (var r in new (string, string)[] {(GetSecondaryPath(renderFile, null),(StringResolver.GetString(1490411604))),
            (GetTertiaryPath(renderFile, null),(StringResolver.GetString(1490411624))) })
        {
            var filepath = r.Item1;
            var entryName = r.Item2;
            // Only the secondary and tertiary files are checked against their recorded lengths.
            // The quaternary file is not size-checked.
            var entryLength = m.GetClip(entryName).GetLength();
            var actualLength = new FileInfo(filepath).Length;
            if (entryLength != actualLength)
                throw new Exception(string.Format(StringResolver.GetString(1490411640), entryName, entryLength, actualLength, filepath));
        }
    }

    static public void DeletePackageFiles(string data_path)
    {
        foreach (var file in new string[] { GetPrimaryPath(data_path, null), GetSecondaryPath(data_path, null), GetTertiaryPath(data_path, null), GetQuaternaryPath(data_path, null) })
        {
            try
            {
                // Deletion errors are ignored, so a partly deleted package can remain.
                // PackageExists will then report it as absent.
                if (File.Exists(file))
                    File.Delete(file);
            }
            catch { }
        }
    }


    public static MemoryStream EncodeEntry(string path, PackageReader m, string k, Action<string, Stream, string> action)
    {
        var e = m.GetParameter(k);

        MemoryStream stream = new MemoryStream();
        action(path, stream, e.EncodingName);
        // Rewinds the stream so the decoders start from the first byte.
        stream.Position = 0;

        // data decoding
        switch (e.DeltaEncoding)
        {
            case DeltaEncodingType.None:
                break;
            case DeltaEncodingType.Delta8:
            case DeltaEncodingType.Delta16:
            case DeltaEncodingType.Delta32:
                DeltaEncoder.UndoDeltaInPlace(stream, e.DeltaEncoding);
                break;
            default:
                throw new FormatException(string.Format(StringResolver.GetString(1490412485), e.DeltaEncoding));
        }
        switch (e.PrimaryEncoding)
        {
            case DataEncoding.None:
                break;
            case DataEncoding.Int16x3:
                DeltaEncoder.UnpackInterleaved(stream);
                break;
            default:
                throw new FormatException(string.Format(StringResolver.GetString(1490412534), e.PrimaryEncoding));
        }

        // only the data portion, not the entry itself
        var range = m.GetClip(k);
        // Trims the stream to the recorded range so that reading it yields only this entry's data.
        stream.Position = range.GetOffset();
        stream.SetLength(range.GetOffset() + range.GetLength());
        return stream;
    }

    private static void MergeLods(Stream destData, Stream sourceIndices, Stream sourceP, Stream sourceC, Stream sourceR, Stream sourceN, Stream sourceU, uint chunkSize)
    {
        ChunkCodec.ChunkDescriptor cur;

        int entrySize = System.Runtime.InteropServices.Marshal.SizeOf<ChunkCodec.ChunkDescriptor>();
        // The descriptor count is the index stream length divided by the struct size. Trailing
        // bytes that do not fill a whole descriptor are ignored.
        int q = (int)sourceIndices.Length / entrySize;
        byte[] data = new byte[entrySize];
        ChunkCodec.ChunkBuffer x = new ChunkCodec.ChunkBuffer() { Bytes = data };
        // Reads one descriptor ahead. Each loop pass then reads the following descriptor before
        // handling the current one, so the last chunk's length has to be derived differently.
        sourceIndices.Read(x.Bytes, 0, entrySize);
        cur = x.Descriptors[0];

        var _bufP = new byte[2048];
        var _bufC = new byte[2048];
        var _bufR = new byte[2048];
        for (int i = 0; i < q; i++)
        {
            // read source
            uint offP = cur.DataOffset;
            uint cntP = ChunkCodec.GetHeaderSize(cur);
            uint typC = ChunkCodec.GetColorType(cur);
            uint cntC = ChunkCodec.GetColorSize(cur);

            sourceIndices.Read(x.Bytes, 0, entrySize);
            // For every chunk but the last, the data length comes from the next descriptor read
            // just above. The last chunk has no next descriptor, so its length is taken from the
            // bytes left in sourceU. The colour bytes (cntC) are subtracted in both cases.
            uint cntR = (i < q - 1 ? ChunkCodec.GetEndOffset(x.Descriptors[0], cur, chunkSize) : (uint)((long)cur.DataOffset + sourceU.Length - sourceU.Position + cntC)) - offP - cntC;
            // The output position is the chunk offset minus its header size. This places the
            // header bytes just before offP in destData.
            uint offR = offP - cntP;

            Stream sourceX;
            // Colour type 0 reads from sourceC and 1 from sourceR. Any other value falls back to
            // sourceN.
            switch (typC)
            {
                case 0: sourceX = sourceC; break;
                case 1: sourceX = sourceR; break;
                default: sourceX = sourceN; break;
            }
            // The three staging buffers hold 2048 bytes each. A header, colour or data count above
            // that makes Read throw, because count plus offset would exceed the buffer length.
            sourceP.Read(_bufP, 0, (int)cntP);
            sourceX.Read(_bufC, 0, (int)cntC);
            sourceU.Read(_bufR, 0, (int)cntR);
            destData.Position = offR;
            destData.Write(_bufP, 0, (int)cntP);
            destData.Write(_bufC, 0, (int)cntC);
            destData.Write(_bufR, 0, (int)cntR);


            cur = x.Descriptors[0];
        }
    }

    public static void WritePackage(string path, Action<string, Stream, string> action, string subfix)
    {
        var fn_semanticData = GetPrimaryPath(path, subfix);
        var fn_metadata = GetSecondaryPath(path, subfix);
        var fn_positions = GetTertiaryPath(path, subfix);
        var fn_full = GetQuaternaryPath(path, subfix);

        // The primary file is written and closed before it is loaded, because the encodings of the
        // other entries come from it.
        using (var fs = System.IO.File.Create(fn_semanticData))
            action(path, fs, StringResolver.GetString(1490415848));

        var m = PackageReader.Load(fn_semanticData);
        using (var fs = System.IO.File.Create(fn_positions))
            action(path, fs, m.GetParameter(StringResolver.GetString(1490411624)).EncodingName);

        using (var p = EncodeEntry(path, m, StringResolver.GetString(1490411604), action))
        using (var n = EncodeEntry(path, m, StringResolver.GetString(1490412855), action))
        using (var c = EncodeEntry(path, m, StringResolver.GetString(1490412461), action))
        using (var r = EncodeEntry(path, m, StringResolver.GetString(1490412473), action))
        using (var i = EncodeEntry(path, m, StringResolver.GetString(1490412357), action))
        using (var f = EncodeEntry(path, m, StringResolver.GetString(1490412369), action))
        using (var fs = System.IO.File.Create(fn_full))
        {
            MergeLods(fs, p, n, c, r, i, f, m.limit);
            // The same stream p was consumed by MergeLods, so it is rewound before being copied to
            // the metadata file.
            p.Position = 0;
            // FileMode.Create truncates any earlier metadata file, as File.Create does for the
            // files above, so no stale trailing bytes remain.
            using (var metaFs = new System.IO.FileStream(fn_metadata, FileMode.Create, FileAccess.Write, FileShare.None))
                p.CopyTo(metaFs);
        }
    }
}

public sealed class CacheDirectory
{
    readonly string m_path;
    public CacheDirectory(string path)
    {
        m_path = path;
    }
    public static implicit operator string(CacheDirectory p)
    {
        // Creating the directory on every conversion keeps it present even if it was removed after
        // construction.
        if (!Directory.Exists(p.m_path))//if it already exists Directory.CreateDirectory() will still work without errors
            Directory.CreateDirectory(p.m_path);
        return p.m_path;
    }
    public override string ToString()
    {
        string p = this;
        return p;
    }
}
