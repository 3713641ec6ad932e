using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

using BimServer.Rendering.DCCommon;
using Desktop;

using Desktop.RPC;

public sealed class TileMap : RasterSourceBase
{
    private string name;
    private Vector2D imageSize;
    public string CacheTag = StringResolver.GetString(1490170078);
    private int pageSize = 256;
    public TileMap(string name, int tileSize, Vector2D min, Vector2D max, double resolution, int levels, Vector2D imageSize)
        : base(tileSize, min, max, resolution, levels, 0)
    {
        this.imageSize = imageSize;
        this.name = name;
    }
    public override Vector2D GetPixelOffset(Vector2D pWld, Vector2D pLoc, int lod)
    {
        var w0 = ProjectToLevel(pWld, lod);
        var l0 = ProjectToLevel(pLoc, lod);
        // The difference in fractional tile units is scaled by TileSize to get pixels.
        return (l0 - w0) * (double)TileSize;
    }
    public override Vector2D ProjectToLevel(Vector2D p, int lod)
    {
        var pix = WorldToPixel(p);
        // Despite its name, this is the world span of one tile at lod: resolution halves with each
        // level, then is multiplied by the tile size.
        var metersPerPixel = Resolution / Math.Pow(2, lod) * TileSize;
        double x = (pix.X - Min.X) / metersPerPixel;
        // When FlipY is false, rows count down from Max.Y, so row 0 is the top edge.
        double y = FlipY ? (pix.Y - Min.Y) / metersPerPixel : (Max.Y - pix.Y) / metersPerPixel;
        return new Vector2D(x, y);
    }
    public override Vector2D UnprojectFromTile(Vector3 p)
    {
        // Uses p.Z as the level, so the tile coordinates must already be in the space produced by
        // ProjectToLevel.
        var metersPerPixel = Resolution / Math.Pow(2, p.Z);

        Vector2D pix;
        if(FlipY)
            pix = new Vector2D(metersPerPixel * TileSize * p.X + Min.X,
                               p.Y * metersPerPixel * TileSize + Min.Y);
        else
            pix = new Vector2D(metersPerPixel * TileSize * p.X + Min.X,
                               Max.Y - p.Y * metersPerPixel * TileSize);

        return PixelToWorld(pix);
    }
    public override string BuildTileKey(int x, int y, int z)
    {
        int bulldozerWidth = (int)imageSize.X;
        int bulldozerHeight = (int)imageSize.Y;
        int layer = (int)LevelCount;

        while (layer > z)
        {
            // Halving rounds up, so an odd size such as 601 becomes 301 and the last partial pixel
            // still gets a tile.
            bulldozerWidth = (bulldozerWidth + 1) / 2;
            bulldozerHeight = (bulldozerHeight + 1) / 2;
            layer--;
        }

        // Finds the linear tile index within level z: row y times the column count at that level,
        // plus x. The loop below then adds the tile counts of all coarser levels. For example, 600
        // px wide at tile size 256 gives 3 columns, so tile (1,2) is index 7 before the offsets
        // are added.
        int prefix = x + ((bulldozerWidth - 1) / TileSize + 1) * y;
        for (int i = z; i > 0; i--)
        {
            bulldozerWidth = (bulldozerWidth + 1) / 2;
            bulldozerHeight = (bulldozerHeight + 1) / 2;
            prefix += ((bulldozerWidth - 1) / TileSize + 1) * ((bulldozerHeight - 1) / TileSize + 1);
        }

        // Tile indices are grouped into pages of pageSize (256). Index 700 lands on page 2.
        int page = prefix / pageSize;
        return string.Format(StringResolver.GetString(1490170068), name, page, z, x, y, CacheTag);
    }
    public static TileMap LoadFromServer(string path)
    {
        using (var wc = new StringDownloadCache(10000))
        {
            // Both descriptors are fetched through the same cache instance, which is disposed
            // after CreateFromXml returns.
            var i = XElement.Parse(wc.Fetch(path + StringResolver.GetString(1490169997)));
            var n = XElement.Parse(wc.Fetch(path + StringResolver.GetString(1490170004)));
            return CreateFromXml(path, i, n);
        }
    }
    public static TileMap CreateFromDescriptor(string name, TileMatrix desc)
    {
        var m = new TileMap(name, desc.Rows, desc.Extent.Bounds.Min, desc.Extent.Bounds.Max, desc.Extent.Resolution, desc.ZoomLevel, new Vector2D(desc.Columns, desc.TileWidth));
        m.CacheTag = desc.Crs;
        return m;
    }
    public static TileMap CreateFromXml(string pathBase, XElement desc, XElement desc2)
    {
        var cultureInfo = InvariantFormats.InvariantCulture2;

        var minX = double.Parse(desc.Attribute(StringResolver.GetString(1490408641)).Value, cultureInfo);
        var minY = double.Parse(desc.Attribute(StringResolver.GetString(1490408661)).Value, cultureInfo);
        var maxX = double.Parse(desc.Attribute(StringResolver.GetString(1490408681)).Value, cultureInfo);
        var maxY = double.Parse(desc.Attribute(StringResolver.GetString(1490408701)).Value, cultureInfo);
        var minZ = int.Parse(desc.Attribute(StringResolver.GetString(1490408576)).Value, cultureInfo);
        var maxZ = int.Parse(desc.Attribute(StringResolver.GetString(1490408689)).Value, cultureInfo);
        var chunkSize = int.Parse(desc.Attribute(StringResolver.GetString(1490170041)).Value, cultureInfo);
        var chunkHeight = int.Parse(desc2.Attribute(StringResolver.GetString(1490409421)).Value, cultureInfo);
        string crs = desc2.Attribute(StringResolver.GetString(1490409438)).Value;

        var p = new Vector2D(minX, minY);
        var pMax = new Vector2D(maxX, maxY);
        // The resolution is the X extent divided by maxZ, then scaled up by 2^minZ. A zero maxZ
        // gives an infinite resolution, not an exception.
        double resolution = (pMax.X - p.X) / maxZ * Math.Pow(2, minZ);

        return new TileMap(pathBase, chunkHeight, p, pMax, resolution, minZ, new Vector2D(maxZ, chunkSize)){CacheTag = crs};
    }
}

public static class RenderCache
{
    //scaling factor, default is off
    public static float DefaultScale = 1;
    public static FileCache CacheStore = new FileCache(System.IO.Path.Combine(AppState.GetDataPath(), StringResolver.GetString(1490415057)));

    public static int GetCacheVersion()
    {
        // Without the local cache a fixed version is returned; otherwise the configured minimum
        // version is used.
        if(!Desktop.Settings.Instance.UseLocalRenderCache)
            return 58;
        else
            return Desktop.Settings.Instance.MinLocalRenderCacheVersion;
    }

    public static string
    GetCachePath() => (string)CacheStore.Root;
    public static void
    ClearCache() => CacheStore.Reset();

    public static Vector3 
    GetMedianOffset(List<Response3DContextModel> lodRange)
    {
        // With an even count this picks the upper of the two middle items, ordered by OffsetX
        // only. An empty list makes First throw.
        var m = lodRange.OrderBy(x => x.OffsetX).Skip(lodRange.Count / 2).First();
        return new Vector3(m.OffsetX, m.OffsetY, m.OffsetZ);
    }

    public static DownloadBatch
    CreateBatch(List<Response3DContextModel> lodRange, System.Threading.CancellationToken ct, CacheOptions config)
    {
        if (lodRange == null)
            throw new ArgumentNullException(StringResolver.GetString(1490388993));
        if (!CollectionHelpers.HasElements(lodRange))
            throw new ArgumentException(StringResolver.GetString(1490389014));
        // Only exactly empty paths are rejected here. A null Path passes this check, although the
        // message lists both null and empty entries.
        if (lodRange.Any(a => a.Path == string.Empty))
        {
            var missing = string.Join(StringResolver.GetString(1490417470),lodRange.Where(a => string.IsNullOrEmpty(a.Path)).Select(get => get.BaseModelID));
            throw new ArgumentException(StringResolver.GetString(1490389055) + missing);
        }
        // Paths are rewritten in place, so the caller's list is changed when the local render
        // cache is enabled.
        for (int i = 0; i < lodRange.Count(); i++)
            lodRange[i].Path = Desktop.Settings.Instance.UseLocalRenderCache ? TlsUrlRewriter.ResolveLocalPath(lodRange[i].Path, Desktop.Settings.Instance.LocalRenderCachePath) : lodRange[i].Path;
        return new DownloadBatch(lodRange, ct, config);
    }

    public sealed class CacheOptions
    {
        public uint? OptionalId;
    }
}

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
            var entryLength = m.GetRange(entryName).GetLength();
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
        var e = m.GetEncoding(k);

        MemoryStream stream = new MemoryStream();
        action(path, stream, e.EncodingName);
        // Rewinds the stream so the decoders start from the first byte.
        stream.Position = 0;

        // data decoding
        switch (e.DeltaEncoding)
        {
            case DeltaEncodingType.NONE:
                break;
            case DeltaEncodingType.DELTA_TO_SOME_CLOSER_BINCENTER:
            case DeltaEncodingType.DELTA_TO_BINCENTER:
                DeltaEncoder.UndoDeltaInPlace(stream, e.DeltaEncoding);
                break;
            default:
                throw new FormatException(string.Format(StringResolver.GetString(1490412485), e.DeltaEncoding));
        }
        switch (e.PrimaryEncoding)
        {
            case DataEncoding.NONE:
                break;
            case DataEncoding.Int16x3:
                DeltaEncoder.UnpackInterleaved(stream);
                break;
            default:
                throw new FormatException(string.Format(StringResolver.GetString(1490412534), e.PrimaryEncoding));
        }

        // only the data portion, not the entry itself
        var range = m.GetRange(k);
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
            uint offP = cur.Offset;
            uint cntP = ChunkCodec.GetHeaderSize(cur);
            uint typC = ChunkCodec.GetColorType(cur);
            uint cntC = ChunkCodec.GetColorSize(cur);

            sourceIndices.Read(x.Bytes, 0, entrySize);
            // For every chunk but the last, the data length comes from the next descriptor read
            // just above. The last chunk has no next descriptor, so its length is taken from the
            // bytes left in sourceU. The colour bytes (cntC) are subtracted in both cases.
            uint cntR = (i < q - 1 ? ChunkCodec.GetEndOffset(x.Descriptors[0], cur, chunkSize) : (uint)((long)cur.Offset + sourceU.Length - sourceU.Position + cntC)) - offP - cntC;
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
        using (var fs = System.IO.File.OpenWrite(fn_semanticData))
            action(path, fs, StringResolver.GetString(1490415848));

        var m = PackageReader.Load(fn_semanticData);
        using (var fs = System.IO.File.OpenWrite(fn_positions))
            action(path, fs, m.GetEncoding(StringResolver.GetString(1490411624)).EncodingName);

        using (var p = EncodeEntry(path, m, StringResolver.GetString(1490411604), action))
        using (var n = EncodeEntry(path, m, StringResolver.GetString(1490412855), action))
        using (var c = EncodeEntry(path, m, StringResolver.GetString(1490412461), action))
        using (var r = EncodeEntry(path, m, StringResolver.GetString(1490412473), action))
        using (var i = EncodeEntry(path, m, StringResolver.GetString(1490412357), action))
        using (var f = EncodeEntry(path, m, StringResolver.GetString(1490412369), action))
        using (var fs = System.IO.File.OpenWrite(fn_full))
        {
            MergeLods(fs, p, n, c, r, i, f, m.ChunkSize);
            // The same stream p was consumed by MergeLods, so it is rewound before being copied to
            // the metadata file.
            p.Position = 0;
            // FileMode.Create truncates any earlier metadata file. The OpenWrite calls above do
            // not truncate, so stale trailing bytes can remain in those files.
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
