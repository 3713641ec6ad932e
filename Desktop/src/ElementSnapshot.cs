/*
 * Reads fixed-layout binary element files and compares element snapshots by material, position,
 * direction and layer. From these it builds duplicate sets, source-to-target merge links and
 * per-model change history. Records are first resolved through XML descriptors and downloaded when
 * their local file is missing. ReadRecords then streams the elements to a callback, and Visit uses
 * it to read a whole file. Duplicate detection buckets elements with a coarse spatial hash before
 * comparing pairs, while Merge matches elements by Identity. History lookup normalizes and
 * deduplicates cache paths, scans each cache in parallel for one hashed key, then expands the
 * results back to one per model before diffing consecutive hits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

public partial struct ElementSnapshot
{
    // Floating-point tolerance
    static readonly double PositionTolerance = 0.0003f;
    static readonly double DirectionTolerance = 0.005f;

    /// <summary>
    /// Read once from each file's leading int32 and copied into every element from that file.
    /// </summary>
    public int FileVersion;

    /// <summary>
    /// Offset given by the reader's caller (tile Position or cache Bounds); Compare and
    /// FindDuplicates add it to Center to get an absolute position.
    /// </summary>
    public Vector3 Origin;

    public Identity Identifier;

    public int Material;

    public Vector3 Center;

    public Vector3 Direction;

    public int Layer;

    public int Index;

    /// <summary>
    /// Material, absolute position and direction count as geometry; layer counts as property.
    /// FileVersion and Index are never compared. With ignoreIdentity false, a different identity
    /// returns DifferentElement before any other test.
    /// </summary>
    public ChangeKind Compare(ElementSnapshot other, bool ignoreIdentity)
    {
        if (!ignoreIdentity && !Identifier.IsSameKey(other.Identifier)) {
            return ChangeKind.DifferentElement;
        }

        var propertyChanged = false;
        var geometryChanged = false;

        if (Material != other.Material) {
            geometryChanged = true;
        }

        // Equals (Center + Origin) minus the other's sum, so a shifted origin offset by an
        // opposite center shift counts as unchanged. Example: Center X differs by 0.0002 and
        // Origin X by 0.0002 in the same direction, giving 0.0004, above the 0.0003 tolerance, so
        // geometry changed.
        var posDiff = Center - other.Center + Origin - other.Origin;

        // Only the largest single-axis difference is tested, not Euclidean distance.
        if (Math.Max(Math.Max(Math.Abs(posDiff.X), Math.Abs(posDiff.Y)),
                     Math.Abs(posDiff.Z)) >
            PositionTolerance) {
            geometryChanged = true;
        }

        // Components are compared directly without normalizing, so parallel vectors of different
        // length count as changed.
        if (Math.Max(Math.Max(Math.Abs(Direction.X - other.Direction.X), Math.Abs(Direction.Y - other.Direction.Y)),
                     Math.Abs(Direction.Z - other.Direction.Z)) >
            DirectionTolerance) {
            geometryChanged = true;
        }

        if (Layer != other.Layer) {
            propertyChanged = true;
        }

        if (propertyChanged && geometryChanged) {
            return ChangeKind.PropertyAndGeometry;
        }

        if (geometryChanged) {
            return ChangeKind.Geometry;
        }

        if (propertyChanged) {
            return ChangeKind.Property;
        }

        return ChangeKind.None;
    }

    /// <summary>
    /// Downloads the XML descriptor at url and returns two root attributes: the first passed
    /// through RewriteUrl (used as Label), the second as-is (used as Tag, null when absent).
    /// </summary>
    static (string, string) ResolveLinks(string url)
    {
        XDocument document;
        var rewritten = TlsUrlRewriter.RewriteUrl(url);

        using (var cache = new StringDownloadCache(10000)) {
            document = XDocument.Parse(cache.Fetch(rewritten));
        }

        var label = TlsUrlRewriter.RewriteUrl(document.Root.Attribute(StringResolver.GetString(1490392470))?.Value);
        var tag = document.Root.Attribute(StringResolver.GetString(1490392488))?.Value;
        return (label, tag);
    }

    /// <summary>
    /// Fills Label and Tag of records where either equals string.Empty, resolving each from its
    /// Description; null values are not treated as unresolved. Any exception, including one
    /// surfaced by Task.Result, restarts the attempt, and a record already updated is skipped on
    /// retry only if both values are now non-empty. After the third failure the method returns
    /// without signalling.
    /// </summary>
    public static void FetchAll(List<TileRecord> records)
    {
        for (var attempt = 0; attempt < 3; attempt++) {
            try {
                // Keyed by record index so each result is written back to the same slot.
                var tasks = new Dictionary<int, Task<(string, string)>>();

                for (var i = 0; i < records.Count; i++) {
                    var record = records[i];
                    if (record.Label == string.Empty || record.Tag == string.Empty) {
                        // The task is created unstarted; record is declared inside the loop, so
                        // each lambda captures its own record.
                        tasks.Add(i, new Task<(string, string)>(() => ResolveLinks(record.Description)));
                    }
                }

                // Every task starts before any Result is read, so the descriptor fetches run
                // concurrently.
                foreach (var entry in tasks) {
                    tasks[entry.Key].Start();
                }

                foreach (var index in tasks.Keys) {
                    var links = tasks[index].Result;
                    records[index].Label = links.Item1;
                    records[index].Tag = links.Item2;
                }
            } catch (Exception) {
                continue;
            }

            break;
        }
    }

    /// <summary>
    /// Returns true when no file was missing or every download succeeded, false if any download
    /// threw. The missing query is lazy, so each Any call and the ForEach re-check File.Exists at
    /// that moment.
    /// </summary>
    public static bool DownloadMissing(List<TileRecord> records)
    {
        var missing = records.Where(r => !File.Exists(r.GetPrimaryKey()));

        if (missing.Any()) {
            FetchAll(records);

            // A missing record that still has no Label cannot be downloaded, so this throws
            // instead of returning false.
            if (missing.Any(r => r.Label == null)) {
                throw new InvalidOperationException(StringResolver.GetString(1490392499));
            }

            try {
                // One WebClient per record since each download runs on its own worker; a failure
                // surfaces from ForEach as an AggregateException.
                Parallel.ForEach(missing, r => {
                    using (var client = new WebClient()) {
                        client.DownloadFile(TlsUrlRewriter.RewriteUrl(r.Label), r.GetPrimaryKey());
                    }
                });
            } catch (Exception) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Uses record.Position as Origin; the wrapper returns false so ReadRecords reads the whole
    /// file.
    /// </summary>
    public static void Visit(TileRecord record, Action<ElementSnapshot> visitor)
    {
        ReadRecords(record.GetPrimaryKey(), record.Position, element => {
            visitor(element);
            return false;
        });
    }

    /// <summary>
    /// File layout is an int32 version, then 52-byte records: two int64 identity halves, int32
    /// material, three-float center, three-float direction, int32 layer, int32 index. Returning
    /// true from callback stops reading; a trailing partial record makes BinaryReader throw
    /// EndOfStreamException.
    /// </summary>
    public static void ReadRecords(string path, Vector3 origin, Func<ElementSnapshot, bool> callback)
    {
        if (!File.Exists(path)) {
            throw new FileNotFoundException(StringResolver.GetString(1490392428) + path + StringResolver.GetString(1490392439));
        }

        using (var stream = new FileStream(path, FileMode.Open))
        using (var reader = new BinaryReader(stream)) {
            // One struct is refilled per record; passing it to callback copies it, so elements a
            // callback keeps are not overwritten by later reads.
            var element = default(ElementSnapshot);
            element.FileVersion = reader.ReadInt32();
            element.Origin = origin;

            while (reader.BaseStream.Position < reader.BaseStream.Length) {
                element.Identifier = new Identity(reader.ReadInt64(), reader.ReadInt64());
                element.Material = reader.ReadInt32();
                element.Center = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                element.Direction = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                element.Layer = reader.ReadInt32();
                element.Index = reader.ReadInt32();

                if (callback(element)) {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Returns the level-offset Index of every element that has another element, in any record,
    /// with the same material and matching position and direction within Compare's tolerances;
    /// layer is ignored. Null or empty input gives an empty set. The bool from DownloadMissing is
    /// not used; a file still missing makes ReadRecords throw FileNotFoundException.
    /// </summary>
    public static ISet<int> FindDuplicates(List<TileRecord> records)
    {
        var duplicates = new HashSet<int>();

        if (records == null || records.Count == 0) {
            return duplicates;
        }

        DownloadMissing(records);

        var buckets = new Dictionary<int, List<ElementSnapshot>>();

        foreach (var record in records) {
            Visit(record, element => {
                // Adds the record's Level, the same offset Merge applies, so returned indices use
                // that combined numbering.
                element.Index += record.Level;
                var position = element.Center + element.Origin;
                var last = 0;

                // Two passes, offsets 0 and 0.5 (the loop stops at 1.0), hash 0.2-unit cells and
                // cells shifted by half a cell. Example: X values 0.99 and 1.03 scale to 4.95 and
                // 5.15, cells 4 and 5 in the first pass, but 5.45 and 5.65, both cell 5, in the
                // second, so the pair still meets in one bucket.
                for (var offset = 0d; offset < 0.6; offset += 0.5) {
                    // Multiplication binds tighter than ^, so the material is XORed with each
                    // scaled cell coordinate times its prime; distinct cells can collide, and
                    // Compare filters those out later.
                    var hash = element.Material ^ (int)(position.X * 5d + offset) * 997 ^
                               (int)(position.Y * 5d + offset) * 31393 ^
                               (int)(position.Z * 5d + offset) * 241069;

                    // Skips the second pass when it gives the same hash as the first, so an
                    // element is never added twice to one bucket.
                    if (hash != last) {
                        last = hash;
                        if (!buckets.TryGetValue(hash, out var bucket)) {
                            buckets[hash] = bucket = new List<ElementSnapshot>();
                        }

                        bucket.Add(element);
                    }
                }
            });
        }

        // Single-element buckets hold no pair. A pair met in two buckets is added twice, which the
        // set absorbs.
        Parallel.ForEach(buckets.Values.Where(bucket => bucket.Count > 1), bucket => {
            for (var i = 0; i < bucket.Count; i++) {
                var element = bucket[i];

                for (var j = i + 1; j < bucket.Count; j++) {
                    // Identity is ignored, so two distinct elements in the same place count; a
                    // pair is a duplicate when Compare reports no Geometry bit.
                    if (!((element.Compare(bucket[j], true) & ChangeKind.Geometry) == ChangeKind.Geometry)) {
                        // Buckets run in parallel and HashSet is not thread-safe, so every add
                        // takes the lock.
                        lock (duplicates) {
                            duplicates.Add(element.Index);
                            duplicates.Add(bucket[j].Index);
                        }
                    }
                }
            }
        });

        return duplicates;
    }

    /// <summary>
    /// DifferentElement and any unlisted value map to ElementFlags.None.
    /// </summary>
    static ElementFlags ToFlags(ChangeKind change)
    {
        switch (change) {
            case ChangeKind.None:
                return ElementFlags.Unchanged;
            case ChangeKind.Property:
                return ElementFlags.PropertyChanged;
            case ChangeKind.Geometry:
                return ElementFlags.GeometryChanged;
            case ChangeKind.PropertyAndGeometry:
                return ElementFlags.PropertyChanged | ElementFlags.GeometryChanged;
            default:
                return ElementFlags.None;
        }
    }

    /// <summary>
    /// Pairs elements by Identifier: target-only elements are marked added, matches are linked with
    /// flags from Compare, and source-only leftovers are marked primary. Every index passed to
    /// links is offset by its record's Level. If source repeats an identifier the last one read
    /// wins; a repeat in target finds the entry already removed and is marked added.
    /// </summary>
    public static void Merge(TileRecord source, TileRecord target, ElementLinkTable links)
    {
        var pending = new Dictionary<Identity, ElementSnapshot>();

        Visit(source, element => pending[element.Identifier] = element);

        Visit(target, element => {
            if (!pending.ContainsKey(element.Identifier)) {
                links.MarkAdded(element.Index + target.Level);
                return;
            }

            var flags = ToFlags(element.Compare(pending[element.Identifier], false));
            var sourceIndex = pending[element.Identifier].Index + source.Level;
            var targetIndex = element.Index + target.Level;
            links.LinkPair(sourceIndex, targetIndex, flags);
            // Removing the match leaves only unmatched source elements for the final loop.
            pending.Remove(element.Identifier);
        });

        foreach (var element in pending.Values) {
            links.MarkPrimary(element.Index + source.Level);
        }
    }

    #region Read 3D cache

    /// <summary>
    /// Parses the XML descriptor at url into a rewritten download URL, a checksum string and a
    /// Bounds vector; a missing bounds attribute passes null to Vector3.Parse.
    /// </summary>
    static CacheHeader ReadCacheHeader(string url)
    {
        using (var cache = new StringDownloadCache(10000)) {
            var document = XDocument.Parse(cache.Fetch(TlsUrlRewriter.RewriteUrl(url)));
            var header = new CacheHeader();
            header.Url = TlsUrlRewriter.RewriteUrl(document.Root.Attribute(StringResolver.GetString(1490392470))?.Value);
            header.Checksum = document.Root.Attribute(StringResolver.GetString(1490392340))?.Value;
            header.Bounds = Vector3.Parse(document.Root.Attribute(StringResolver.GetString(1490392353))?.Value);
            return header;
        }
    }

    /// <summary>
    /// The local file name is a token over cachePath and the header's checksum, so a changed
    /// checksum leads to a new file and a new download, while an existing file is reused without
    /// checking its contents. Callers use the returned header's Bounds as the element Origin.
    /// </summary>
    internal static (string, CacheHeader) DownloadCache(string cachePath)
    {
        var header = ReadCacheHeader(cachePath + StringResolver.GetString(1490392372));
        var name = PathHelper.ComputeUrlToken(string.Concat(cachePath + StringResolver.GetString(1490392256), header.Checksum));
        var localPath = RenderCache.GetCachePath() + StringResolver.GetString(1490412803) + name + StringResolver.GetString(1490392303);

        if (!File.Exists(localPath)) {
            using (var client = new WebClient()) {
                client.DownloadFile(header.Url, localPath);
            }
        }

        return (localPath, header);
    }

    /// <summary>
    /// Looks up one element in every cache that has a path, one task per cache; results stay
    /// aligned with cacheModels, and skipped or unreachable caches keep default entries. Only
    /// WebException is swallowed; other failures surface from Task.WaitAll as an
    /// AggregateException.
    /// </summary>
    static ElementResult[] ReadCaches(List<Desktop.RPC.ViewModelCache> cacheModels, string key)
    {
        // MD5 gives 16 bytes, exactly the two int64 halves the Identity byte constructor reads.
        var identity = new Identity(new MD5CryptoServiceProvider().ComputeHash(Encoding.ASCII.GetBytes(key)));
        var tasks = new List<Task>();
        var results = new ElementResult[cacheModels.Count];
        // Pre-sized with nulls so each task writes its own slot; slots of skipped or failed caches
        // stay null and are filtered out before persisting.
        var localPaths = new List<string>(new string[cacheModels.Count]);

        for (var i = 0; i < cacheModels.Count; i++) {
            if (string.IsNullOrEmpty(cacheModels[i].CachePath)) {
                continue;
            }

            // The index travels as task state rather than capturing i, which the loop keeps
            // changing.
            tasks.Add(Task.Factory.StartNew(state => {
                var index = (int)state;
                string localPath;
                CacheHeader header;

                try {
                    (localPath, header) = DownloadCache(cacheModels[index].CachePath);
                    localPaths[index] = localPath;
                } catch (WebException) {
                    return;
                }

                results[index].FileExists = true;

                ReadRecords(localPath, header.Bounds, element => {
                    var found = element.Identifier.IsSameKey(identity);
                    if (found) {
                        results[index].ElementExists = true;
                        results[index].Element = element;
                    }

                    // Returning true on the first match stops the scan, so only the first element
                    // with that identity is recorded.
                    return found;
                });
            }, i));
        }

        Task.WaitAll(tasks.ToArray());
        RenderCache.CacheStore.AddAndPersist(localPaths.Where(path => path != null), null, null);
        return results;
    }

    /// <summary>
    /// Each found element is compared with the most recently found earlier one, skipping files
    /// where it was absent. Example: found in files 0 and 2 but not 1, entry 2 compares with entry
    /// 0, and entry 0, having no predecessor, reports no change. elements needs at least as many
    /// items as cachefiles.
    /// </summary>
    static List<Desktop.Commands.ElementHistoryEntry> CompileCacheFiles(ElementResult[] cachefiles, List<int> elements)
    {
        ElementSnapshot? previous = null;
        var result = new List<Desktop.Commands.ElementHistoryEntry>();

        for (var i = 0; i < cachefiles.Length; ++i) {
            var file = cachefiles[i];

            var propertyChange = false;
            var geometryChange = false;

            if (file.ElementExists && previous.HasValue) {
                var diff = file.Element.Compare(previous.Value, false);
                propertyChange = (diff & ChangeKind.Property) == ChangeKind.Property;
                geometryChange = (diff & ChangeKind.Geometry) == ChangeKind.Geometry;
            }

            // elements[i] pairs with cachefiles[i]: GetElementHistory expands the deduplicated
            // reads back to one per id, in the id list's order.
            result.Add(new Desktop.Commands.ElementHistoryEntry {
                BuildingModelId = elements[i],
                FileExists      = file.FileExists,
                ElementExists   = file.ElementExists,
                HasPropertyChange = propertyChange,
                HasGeometryChange = geometryChange
            });

            if (file.ElementExists) {
                previous             = file.Element;
            }
        }

        return result;
    }

    #endregion

    #region Verify cache paths

    /// <summary>
    /// Throws ArgumentException when any non-empty path lacks the segment formatted from
    /// baseModelId among its '/'-separated parts; null or empty paths pass.
    /// </summary>
    static void VerifyCachePaths(int baseModelId, List<Desktop.RPC.ViewModelCache> cacheModels)
    {
        var expectedModelParent = string.Format(StringResolver.GetString(1490392292), baseModelId);

        // Sanity check the relative paths
        foreach (var element in cacheModels.Select(cm => cm.CachePath)) {
            if (!string.IsNullOrEmpty(element) && !element.Split('/').Contains(expectedModelParent)) {
                throw new ArgumentException(StringResolver.GetString(1490392312));
            }
        }
    }

    /// <summary>
    /// Returns the second-to-last non-empty segment. Example: "a/b/c" gives "b"; "a/b/" gives "a"
    /// because the empty trailing entry is dropped; one segment or null/empty input gives null.
    /// </summary>
    static string GetParent(string path)
    {
        if (string.IsNullOrEmpty(path)) {
            return null;
        }

        var parts = path.Split(new [] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        return parts.Length >= 2 ? parts[parts.Length - 2] : null;
    }

    /// <summary>
    /// Every path whose parent segment matches desiredParent's own parent is replaced by
    /// desiredParent, so its siblings collapse onto one path before Deduplicate. Example: desired
    /// "x/m/base" has parent "m", so "x/m/v2" becomes "x/m/base". Nothing changes when
    /// desiredParent has fewer than two segments.
    /// </summary>
    static void BubbleUpParent(List<Desktop.RPC.ViewModelCache> cacheModels,
                                string desiredParent)
    {
        var parent = GetParent(desiredParent);

        if (parent == null) {
            return;
        }

        for (var i = 0; i < cacheModels.Count; i++) {
            if (GetParent(cacheModels[i].CachePath) == parent) {
                cacheModels[i].CachePath = desiredParent;
            }
        }
    }

    /// <summary>
    /// Keeps the first model for each path in order and edits the list in place; models with a null
    /// path are all kept.
    /// </summary>
    static void Deduplicate(List<Desktop.RPC.ViewModelCache> cacheModels) {
        // Eliminate duplicates
        var seen = new List<Desktop.RPC.ViewModelCache>();

        var set = new HashSet<string>();
        foreach (var cm in cacheModels) {
            if (cm.CachePath != null && set.Contains(cm.CachePath)) {
                continue;
            }

            set.Add(cm.CachePath);
            seen.Add(cm);
        }

        cacheModels.Clear();
        cacheModels.AddRange(seen);
    }

    #endregion

    /// <summary>
    /// With buildingmodelid null, the ids come from the filtered list for the base model. Paths are
    /// normalized, deduplicated and verified before reading, so each distinct cache is downloaded
    /// and scanned once.
    /// </summary>
    public static List<Desktop.Commands.ElementHistoryEntry> GetElementHistory(Desktop.RPC.Response3DContextModel basemodel, List<int> buildingmodelid, string key)
    {
        var client = ClientFactory.CreateDefaultClient();

        if (buildingmodelid == null) {
            buildingmodelid = client.ListBuildingModelLightsFiltered(basemodel.BaseModelID, true)
                .Select(bm => bm.ID)
                .ToList();
        }

        if (buildingmodelid.Count == 0) {
            return new List<Desktop.Commands.ElementHistoryEntry>();
        }

        var cacheModels = client.ListModelCaches(buildingmodelid);
        // Copied before rewriting; the CachePath assignment through the list indexer compiles, so
        // ViewModelCache is a reference type and these same objects also get the rewritten paths.
        var allCacheModels = new List<Desktop.RPC.ViewModelCache>(cacheModels);

        // basemodel.Path must contain '/'; otherwise LastIndexOf gives -1 and Substring throws.
        BubbleUpParent(cacheModels, basemodel.Path.Substring(0, basemodel.Path.LastIndexOf('/')));
        Deduplicate(cacheModels);
        VerifyCachePaths(basemodel.BaseModelID, cacheModels);

        var read = ReadCaches(cacheModels, key);
        // Each original model takes the read of its kept instance or, for a dropped duplicate, of
        // the kept model with the same path; Deduplicate keeps one model per path, so a match
        // exists.
        var expanded = allCacheModels.Select(cm => {
            var idx = cacheModels.IndexOf(cm);
            return read[idx >= 0 ? idx : cacheModels.FindIndex(c => c.CachePath == cm.CachePath)];
        }).ToArray();

        return CompileCacheFiles(expanded, buildingmodelid);
    }

    /// <summary>
    /// 128-bit key held as two longs; two keys match only when both halves are equal.
    /// </summary>
    public struct Identity : IEqualityComparer<Identity>
    {
        readonly long first;
        readonly long second;

        public Identity(long first, long second)
        {
            this.first = first;
            this.second = second;
        }

        /// <summary>
        /// Reads bytes 0 to 7 and 8 to 15, so the array needs at least 16 bytes.
        /// </summary>
        public Identity(byte[] bytes)
        {
            first = BitConverter.ToInt64(bytes, 0);
            second = BitConverter.ToInt64(bytes, 8);
        }

        public bool IsSameKey(Identity other)
        {
            return first == other.first && second == other.second;
        }

        public bool Equals(Identity x, Identity y)
        {
            return x.first == y.first && x.second == y.second;
        }

        public int GetHashCode(Identity obj)
        {
            return first.GetHashCode() ^ second.GetHashCode();
        }
    }

    /// <summary>
    /// The default value means the file was not obtained and the element not found.
    /// </summary>
    private struct ElementResult
    {
        public bool FileExists;
        public bool ElementExists;
        public ElementSnapshot Element;
    }

    internal sealed class CacheHeader
    {
        public Vector3 Bounds;
        public string Url;
        public string Checksum;
    }
}
