/*
 * Finds clashing pairs among the tile nodes given to Initialize and serves the results back in
 * pages. RunAndExtract calls Detect, and Detect calls RunSolve, which builds or reuses the cached
 * adjacency graph through PrepareGraph and BuildGraph. Detect then filters that graph, prunes
 * pairs already known from History, runs the detector's prepass and detection, and stores the
 * union in CurrentResult. FinishRun rebuilds SortedPairs from CurrentResult, and the query methods
 * read CurrentResult in CSR form: row i's neighbours run from RowStarts[i] to RowStarts[i+1], and
 * the last row ends at NeighborIds.Length. Initialize must come first, and Reset clears every
 * cached piece so Initialize can run again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Desktop;
using Desktop.Commands;

public sealed partial class CollisionSolver
{
    /// <summary>
    /// When true, PrepareGraph never calls ResourceCache.TryUpdate, so even the standard graph
    /// takes the rebuild path; being static, it applies to every instance.
    /// </summary>
    public static bool ForceRebuild = false;
    /// <summary>
    /// Detect clears this at start, and FinishRun sets it again from Detect's finally block, so it
    /// is restored on every exit, including exceptions.
    /// </summary>
    public static bool IsIdle = true;
    /// <summary>
    /// Detect reads the token once at its start, so cancelling this source stops a run in flight,
    /// while replacing it only affects later runs.
    /// </summary>
    public static CancellationTokenSource CancelSource = new CancellationTokenSource();
    public static void ResetCancellation()
    {
        // Cancelling before replacing makes any run still holding the old token observe
        // cancellation; the new source starts uncancelled for the next run.
        CancelSource.Cancel();
        CancelSource = new CancellationTokenSource();
    }
    private readonly ClashDetector detector;
    /// <summary>
    /// Result is the full cached graph from RunSolve, and CurrentResult is the filtered outcome of
    /// the last Detect; EdgeWeights runs parallel to NeighborIds.
    /// </summary>
    public AdjacencyGraph? Result, CurrentResult;
    /// <summary>
    /// Accumulates weights from earlier Detect calls so Prune can take already-settled pairs out of
    /// the next run; it is used only when Detect's c is false.
    /// </summary>
    public CsrMatrix History;
    /// <summary>
    /// Pairs of (row, count of active positive-weight edges), sorted by count in descending order
    /// by BuildSortedPairs.
    /// </summary>
    public List<(int, int)> SortedPairs;
    /// <summary>
    /// One flag per graph row, computed only while null, so once per Reset cycle; it is passed to
    /// MarkEdges.
    /// </summary>
    public bool[] ValidFlags;
    private ExtraFileProvider extraFiles;
    private bool initialized;
    /// <summary>
    /// Distance used for the standard graph in RunSolve, whereas the expanded graph uses the
    /// fingerprint's threshold.
    /// </summary>
    private float padding = 0.001f;
    List<TileRecord> tiles;
    Vector3 origin;
    string workingDirectory;

    public CollisionSolver()
    {
        detector = new ClashDetector();
    }

    /// <summary>
    /// Runs from Detect's finally block, so SortedPairs is rebuilt even after an early return or
    /// cancellation, and then reflects the empty graph Detect set first.
    /// </summary>
    private void FinishRun(uint[] a, uint[] e)
    {
        IsIdle = true;
        BuildSortedPairs(a, e);
    }

    // 设置模型和路径
    public void Initialize(List<TileRecord> a, Vector3 e, string p)
    {
        // Only the first call after construction or Reset takes effect; later calls are ignored
        // until Reset clears the flag.
        if (!initialized)  // 检查是否已经设置过场景。
        {
            tiles = a;
            origin = e;
            workingDirectory = p;
            initialized = true;  // 设置场景已经设置的标志。
        }
    }

    public void RunSolve(Fingerprint a, CancellationToken e, Action<ProgressStage, string> p)
    {
        // The cached Result is reused only when a provider exists and reports no change; with no
        // provider the graph is always rebuilt.
        if (Result.HasValue)
        {
            if (extraFiles != null && !extraFiles.HasChanged(a.Threshold, a.IsMarked, a.Bits, a.Mask))
            {
                return;
            }
        }
        p(ProgressStage.Preparing, string.Empty);
        NavMapWriter writer = ResourceCache.GetCacheLocation();

        // A provider is created when there is none or when the cache location moved; if Load
        // throws, the writer's old files are deleted and the new provider is still kept.
        if (extraFiles == null || extraFiles.RootDirectory != writer.DataDirectory)
        {
            extraFiles = new ExtraFileProvider(writer.DataDirectory, a.Bits.Length);
            try { extraFiles.Load(); }
            catch { writer.DeleteOldFiles(); }
        }
        // Must be set before PrepareGraph, which queries a.ExtraSource.HasChanged.
        writer.ExtraSource = extraFiles;

        // The standard graph is always prepared first; for marked fingerprints its result is
        // loaded into writer.GraphData before the expanded graph is prepared with the threshold as
        // its distance.
        PrepareGraph(ref writer, a, NodeKind.Standard, padding, e, p);
        if (a.IsMarked)
        {
            writer.GraphData = ResourceCache.BuildResultOrThrow(writer, tiles, e);
            PrepareGraph(ref writer, a, NodeKind.Expanded, a.Threshold, e, p);
        }

        // Unmarked runs keep the full graph, while marked runs keep only the summary built over
        // both graphs.
        if (!a.IsMarked)
        {
            Result = ResourceCache.BuildResultOrThrow(writer, tiles, e);
        }
        else
        {
            Result = ResourceCache.BuildSummary(writer, tiles, e);
        }
        if (ValidFlags == null)
        {
            ComputeValidFlags(writer.DataDirectory, Result.Value);
        }
    }

    /// <summary>
    /// Parameter b is a flat list of node pairs turned into a lookup by ToPairSet for filtering; c
    /// true bypasses History, so there is no pruning and no weight merging.
    /// </summary>
    private void Detect(Containers a, Fingerprint e, Action<ProgressStage, string> p, int[] b, bool c)
    {
        var token = CancelSource.Token;
        IsIdle = false;
        // CurrentResult is set to an empty graph first so every early return leaves an empty
        // result instead of the previous run's.
        CurrentResult = new AdjacencyGraph
        {
            RowStarts = new int[0],
            NeighborIds = new int[0],
            EdgeWeights = new short[0]
        };
        try
        {
            // An empty selection means nothing to test; the finally block still runs FinishRun.
            if (AllZero(e.Bits) || AllZero(e.Mask))
            {
                return;
            }
            RunSolve(e, token, p);

            token.ThrowIfCancellationRequested();
            if (Result.Value.NeighborIds.Length == 0)
            {
                return;
            }

            // The threshold is scaled by 2000 and truncated to short, so 0.5 gives 1000;
            // RunAndExtract uses the same formula, so their weights agree.
            var weight = (short)(e.Threshold * 2000f);
            var filtered = CsrGraph.FilterAdjacency(Result.Value, e.Bits, e.Mask, weight, ToPairSet(b), 0u, e.IsMarked);

            if (filtered.NeighborIds.Length == 0)
            {
                return;
            }

            token.ThrowIfCancellationRequested();

            // Its RowStarts matches filtered's length, so known keeps the same row layout even
            // when History is not used.
            var empty = new AdjacencyGraph
            {
                RowStarts = new int[filtered.RowStarts.Length],
                NeighborIds = new int[0],
                EdgeWeights = new short[0]
            };
            var known = empty;

            if (!c && History != null)
            {
                // Prune takes pairs History already settled out of filtered, which is passed by
                // ref, and returns them as known.
                known = History.Prune(ref filtered, weight, e.IsMarked);
            }
            // If pruning removed everything, the known pairs are the whole answer and the detector
            // does not run.
            if (filtered.NeighborIds.Length == 0)
            {
                CurrentResult = known;
                return;
            }

            // Progress reports pair counts as half the neighbour entry counts.
            p(e.IsMarked ? ProgressStage.DetectingExpanded : ProgressStage.Detecting, string.Format(StringResolver.GetString(1490418765), known.NeighborIds.Length / 2, filtered.NeighborIds.Length / 2));
            token.ThrowIfCancellationRequested();

            // Marked runs pass the threshold negated as the detection distance.
            double distance = e.IsMarked ? -e.Threshold : e.Threshold;
            ContactMap contacts = detector.RunPrepass(a, filtered, origin, distance);
            token.ThrowIfCancellationRequested();

            // Splits filtered into pairs settled by the prepass (direct) and a bundle of remaining
            // work; sourceCount becomes the progress total.
            ArrayBundle bundle = CsrGraph.ExtractPairs(filtered, contacts, weight, out long _, out int sourceCount, out AdjacencyGraph direct);
            int totalPairs = known.NeighborIds.Length / 2 + direct.NeighborIds.Length / 2;
            // Progress is offset by pairs already resolved; for example, known 10 entries and
            // direct 6 entries give totalPairs 8, so v 4 of sourceCount 20 shows 12 of 28.
            Action<int> report = v => p(e.IsMarked ? ProgressStage.DetectingExpanded : ProgressStage.Detecting,
                string.Format(StringResolver.GetString(1490418765), v + totalPairs, sourceCount + totalPairs));
            token.ThrowIfCancellationRequested();

            // The memory value is divided by 16, capped at 512, scaled by 1024*1024 and divided by
            // 36; a value of 4096 gives 256*1048576/36 = 7456540, and the cap gives at most
            // 14913080.
            int memoryLimit = Math.Min(GraphicsDevice.GetTotalMemory() / 16, 512) * 1024 * 1024 / 36;
            int total = bundle.SumOfValues();
            // The batch is never larger than the total work in the bundle.
            int batchSize = Math.Min(memoryLimit, total);
            // Stays empty unless result writing is enabled and an output folder is set, the same
            // test DumpResult uses.
            string dumpPath = string.Empty;
            if (Settings.Instance.WriteClashResultToFile && Settings.Instance.OutClashResultFolder != string.Empty)
            {
                dumpPath = ModelDumpWriter.BuildOutputPath(Settings.Instance.OutClashResultFolder, Settings.Context.Handle, Settings.Context.VersionHash, e);
            }

            var detected = detector.RunDetection(a, filtered, bundle, origin, distance, weight, out int _, out AdjacencyGraph extra, report, token, batchSize, e.IsMarked, Settings.Instance.WriteClashResultToFile, dumpPath, -1);
            var merged = CsrGraph.Union(direct, extra);

            // History records pairs from detection with +weight and pairs from direct and extra
            // with -weight, so later runs can prune both kinds.
            if (!c)
            {
                if (History == null)
                {
                    History = new CsrMatrix();
                }
                if (detected.NeighborIds.Length != 0)
                {
                    History.MergeWeights(detected, weight, e.IsMarked);
                }
                if (merged.NeighborIds.Length != 0)
                {
                    History.MergeWeights(merged, (short)-weight, e.IsMarked);
                }
            }

            // Known pairs are folded back in so CurrentResult covers both pruned and newly
            // detected pairs.
            if (known.NeighborIds.Length != 0)
            {
                detected = CsrGraph.Union(known, detected);
            }

            CurrentResult = detected;
            DumpResult(detected);
        }
        catch (SolverException)
        {
            // The provider's files are deleted and the field cleared, so the next RunSolve creates
            // and loads a fresh provider before the exception is rethrown.
            extraFiles.Delete();
            extraFiles = null;
            throw;
        }
        catch (FileNotFoundException)
        {
            // A missing file surfaces as a BuildException carrying a resolved message.
            throw new BuildException(StringResolver.GetString(1490384017));
        }
        catch (OperationCanceledException)
        {
        }
        finally
        {
            FinishRun(e.Bits, e.Mask);
        }
    }

    public int[] RunAndExtract(Containers a, Fingerprint e, Action<ProgressStage, string> p, int count, uint[] b, int[] c, bool d)
    {
        if (!initialized)
        {
            // Without Initialize no detection runs, and an empty graph is left so the readers see
            // no collisions.
            CurrentResult = new AdjacencyGraph
            {
                NeighborIds = new int[0],
                RowStarts = new int[0]
            };
            return new int[0];
        }
        Detect(a, e, p, c, d);
        if (!CurrentResult.HasValue)
        {
            return new int[count];
        }
        // Uses the same threshold-to-weight scaling as Detect, together with ValidFlags from
        // RunSolve.
        return CsrGraph.MarkEdges(CurrentResult.Value, count, (short)(e.Threshold * 2000f), e.IsMarked, ValidFlags);
    }

    /// <summary>
    /// A pair is dropped when j is unmasked, kept when j is unselected, and dropped when i &gt; j
    /// while i is masked, so a pair between two selected, masked nodes counts once, from its lower
    /// row. For example, i=5 and j=2 give false, while i=2 and j=5 give true.
    /// </summary>
    private bool IsPairActive(int i, int j, uint[] bits, uint[] mask)
    {
        if (mask[j] == 0)
        {
            return false;
        }
        if (bits[j] == 0)
        {
            return true;
        }
        if (i > j && mask[i] != 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Each fingerprint in every similarity group is run with c true, so History is bypassed and
    /// progress messages from detection are discarded. Edges are added to the EdgeFlags of every
    /// fingerprint in e that selects the row, and entries already present there are kept. Results
    /// come back in the same order as e.
    /// </summary>
    public List<CollisionInfo> FindCollisionGroups(Containers a, List<Fingerprint> e, Action<string> p, int count, uint[] b, int[] c, bool eb, bool eb2)
    {
        var groups = Fingerprint.GroupBySimilarity(e, eb);
        var total = groups.Sum(group => group.Value.Count);
        p(string.Format(StringResolver.GetString(1490418920), total));
        var index = 0;
        foreach (var group in groups)
        {
            foreach (var item in group.Value)
            {
                p(string.Format(StringResolver.GetString(1490383953), total, ++index));
                RunAndExtract(a, item, (stage, message) => { }, count, b, c, true);

                if (!CurrentResult.HasValue || CurrentResult.Value.NeighborIds.Length == 0)
                    continue;

                // start walks the CSR rows and becomes each row's end, so every row spans its
                // neighbours exactly once.
                var start = 0;
                for (int i = 0; i < CurrentResult.Value.RowStarts.Length; i++)
                {
                    var row = i;
                    var end = i < CurrentResult.Value.RowStarts.Length - 1
                        ? CurrentResult.Value.RowStarts[i + 1]
                        : CurrentResult.Value.NeighborIds.Length;

                    for (int m = 0; m < e.Count; m++)
                    {
                        // Only edges of fingerprints with this run's threshold are added, because
                        // one detection run serves every fingerprint in its similarity group.
                        if (row < e[m].Bits.Length && e[m].Bits[row] != 0 && item.Threshold == e[m].Threshold)
                        {
                            for (int k = start; k < end; k++)
                            {
                                var other = CurrentResult.Value.NeighborIds[k];
                                if (IsPairActive(row, other, e[m].Bits, e[m].Mask) && !e[m].EdgeFlags.TryGetValue((row, other), out _))
                                {
                                    e[m].EdgeFlags.Add((row, other), true);
                                }
                            }
                        }
                    }
                    start = end;
                }
            }
        }

        var results = new List<CollisionInfo>();
        foreach (var item in e)
        {
            // Each key becomes two adjacent ints, first then second, in the dictionary's
            // enumeration order.
            var pairs = new int[item.EdgeFlags.Keys.Count * 2];
            var n = 0;
            foreach (var (first, second) in item.EdgeFlags.Keys)
            {
                pairs[n * 2] = first;
                pairs[n * 2 + 1] = second;
                n++;
            }
            var info = new CollisionInfo
            {
                Collisions = pairs,
                TotalCount = pairs.Length / 2
            };
            results.Add(info);
        }
        return results;
    }

    /// <summary>
    /// With a false, in-flight runs are cancelled and the cached Result dropped; otherwise Result
    /// stays. In both cases initialized is cleared, so Initialize must be called again.
    /// </summary>
    public void Reset(bool a)
    {
        if (!a)
        {
            ResetCancellation();
            Result = null;
        }
        CurrentResult = null;
        SortedPairs = null;
        History = null;
        ValidFlags = null;

        if (extraFiles != null)
        {
            // Close returns a path, and only a non-null one is saved to the resource index.
            string path = extraFiles.Close();
            if (path != null)
            {
                ResourceCache.SaveIndex(new List<string> { path });
            }
        }

        extraFiles = null;
        workingDirectory = null;
        initialized = false;
    }

    /// <summary>
    /// Rows are counted only where a is nonzero, and only edges with positive weight that
    /// IsPairActive accepts count. The loop stops at the shorter of the row count and a.Length.
    /// Rows 3 with 2 edges and 7 with 5 give [(7,5),(3,2)]; List.Sort is unstable, so rows with
    /// equal counts may come in any order.
    /// </summary>
    public void BuildSortedPairs(uint[] a, uint[] e)
    {
        if (!CurrentResult.HasValue || CurrentResult.Value.NeighborIds.Length == 0)
        {
            SortedPairs = new List<(int, int)>();
            return;
        }

        var counts = new List<(int, int)>();
        for (int i = 0; i < Math.Min(CurrentResult.Value.RowStarts.Length, a.Length); i++)
        {
            if (a[i] == 0)
            {
                continue;
            }
            var start = CurrentResult.Value.RowStarts[i];
            var end = i < CurrentResult.Value.RowStarts.Length - 1
                ? CurrentResult.Value.RowStarts[i + 1]
                : CurrentResult.Value.NeighborIds.Length;
            if (end - start == 0)
            {
                continue;
            }
            var count = 0;
            for (int k = start; k < end; k++)
            {
                if (IsPairActive(i, CurrentResult.Value.NeighborIds[k], a, e) && CurrentResult.Value.EdgeWeights[k] > 0)
                {
                    count++;
                }
            }
            if (count > 0)
            {
                counts.Add((i, count));
            }
        }
        counts.Sort((x, y) => y.Item2 - x.Item2);
        SortedPairs = counts;
    }

    /// <summary>
    /// Rows are walked from start, and pairs are collected only from rows whose state equals one
    /// fixed value. n counts every visited edge in those rows, skipped ones included, so at most
    /// about count edges are examined.
    /// </summary>
    public CollisionInfo GetCollisionsAt(int start, int count, ref uint[] states)
    {
        int i;
        int j;
        Dictionary<(int, int), bool> hashs;
        int n;

        var result = new CollisionInfo
        {
            Collisions = Array.Empty<int>(),
            TotalCount = 0
        };
        if (CurrentResult == null || CurrentResult.Value.NeighborIds.Length == 0 || start >= CurrentResult.Value.RowStarts.Length || states == null)
        {
            return result;
        }

        n = 0;

        // 添加去重哈希集，成对模型会从不同方向的一级索引中添加，需排除
        hashs = new Dictionary<(int, int), bool>();
        var r = new List<int>();
        var s1 = CurrentResult.Value.RowStarts[start];
        // s1 tracks where row i begins; it is advanced to each row's end even when the row is
        // skipped, so it stays aligned with i.
        for (i = start; i < CurrentResult.Value.RowStarts.Length; i++)
        {
            // 达到期望数量时结束
            if (n >= count) break;

            var end = i < CurrentResult.Value.RowStarts.Length - 1 ? CurrentResult.Value.RowStarts[i + 1] : CurrentResult.Value.NeighborIds.Length;

            if (states[i] == 254133495u)
            {
                for (j = s1; j < end; j++)
                {
                    if (n++ >= count) break;

                    var other = CurrentResult.Value.NeighborIds[j];

                    // Checking both orders stops a pair found again from its other row from being
                    // added twice.
                    if (CurrentResult.Value.EdgeWeights[j] > 0 && !hashs.TryGetValue((i, other), out _)
                        && !hashs.TryGetValue((other, i), out _)
                        )
                    {
                        r.Add(i);
                        r.Add(other);
                        hashs.Add((i, other), true);
                    }
                }
            }

            // 更新边界
            s1 = end;
        }

        result.TotalCount = r.Count / 2;
        result.Collisions = r.ToArray();
        return result;
    }

    /// <summary>
    /// Returns the positive-weight neighbours of the single row start, up to count of them, so
    /// TotalCount is the returned length, not the row's full size.
    /// </summary>
    public CollisionInfo GetCollisionsForRow(int start, int count)
    {
        int i;
        if (CurrentResult == null || CurrentResult.Value.NeighborIds.Length == 0)
        {
            return new CollisionInfo { Collisions = [], TotalCount = 0 };
        }

        var result = new List<int>();

        var parent_v1 = CurrentResult.Value.RowStarts[start];
        int parent_v2;
        if (start < CurrentResult.Value.RowStarts.Length - 1)
        {
            parent_v2 = CurrentResult.Value.RowStarts[start + 1];
        }
        else
        {
            parent_v2 = CurrentResult.Value.NeighborIds.Length;
        }

        for (i = parent_v1; i < parent_v2; i++)
        {
            if (result.Count >= count) break;

            if (CurrentResult.Value.EdgeWeights[i] > 0)
            {
                result.Add(CurrentResult.Value.NeighborIds[i]);
            }
        }

        var info = new CollisionInfo
        {
            TotalCount = result.Count,
            Collisions = result.ToArray()
        };

        return info;
    }

    /// <summary>
    /// Pages through SortedPairs, flattening each entry as row then count; start 2 and count 3 over
    /// 4 entries return entries 2 and 3 as 4 ints, and a start past the end returns none.
    /// </summary>
    public int[] GetSortedIndices(int start, int count)
    {
        if (SortedPairs == null || SortedPairs.Count == 0)
        {
            return [];
        }

        var r = new List<int>();
        int i = start;
        while (i < start + count && i < SortedPairs.Count)
        {
            r.Add(SortedPairs[i].Item1);
            r.Add(SortedPairs[i].Item2);
            i += 1;
        }

        return r.ToArray();
    }

    /// <summary>
    /// Pairs are stored as (min, max), so (7,3) and (3,7) give the same key; a null array gives an
    /// empty lookup.
    /// </summary>
    private Dictionary<(int, int), bool> ToPairSet(int[] a)
    {
        var e = new Dictionary<(int, int), bool>();
        if (a != null)
        {
            for (int p = 0; p < a.Length;)
            {
                var min = Math.Min(a[p], a[p + 1]);
                var max = Math.Max(a[p], a[p + 1]);
                e[(min, max)] = true;
                p += 2;
            }
        }
        return e;
    }

    /// <summary>
    /// An empty array also returns true, so Detect treats it as nothing selected.
    /// </summary>
    private static bool AllZero(uint[] a)  //  Logic: If ALL are 0 then true  ,if any of them is not 0 then false
    {
        for (int i = 0; i < a.Length; i++)
        {
            if (a[i] != 0)
            {
                return false;
            }
        }
        return true;
    }

    private void ComputeValidFlags(string a, AdjacencyGraph e)
    {
        // One flag per row; rows past NodeBoxes.Length / 7 keep the default false.
        ValidFlags = new bool[e.RowStarts.Length];

        string source = Path.Combine(workingDirectory, StringResolver.GetString(1490398278));
        // The manifest target lives in the data directory, named by a token computed from the
        // source path plus a resolved suffix.
        string target = Path.Combine(a, PathHelper.ComputeUrlToken(source)) + StringResolver.GetString(1490416607);
        BoundingBox2 bounds = ResourceCache.ReadManifest(null, source, target);

        // The reference box is axis-aligned and shifted by origin, the same frame as the node
        // boxes.
        RotatedBox reference = new RotatedBox()
        {
            Position = bounds.Center() - origin,
            Size = bounds.GetExtent().ToFloatVector(),
            Angle = 0f
        };
        // NodeBoxes hold 7 floats per node: position x, y, z, size x, y, z, and angle. A node is valid
        // when its box touches or overlaps the manifest bounds, that is, the distance is at most
        // 0.
        for (int i = 0; i < e.NodeBoxes.Length / 7; i++)
        {
            RotatedBox box = new()
            {
                Position = new Vector3((double)e.NodeBoxes[i * 7], (double)e.NodeBoxes[i * 7 + 1], (double)e.NodeBoxes[i * 7 + 2]),
                Size = new Vector34(e.NodeBoxes[i * 7 + 3], e.NodeBoxes[i * 7 + 4], e.NodeBoxes[i * 7 + 5]),
                Angle = e.NodeBoxes[i * 7 + 6]
            };
            ValidFlags[i] = GeometryMath.ComputeDistance(reference, box, 0d) <= 0d;
        }
    }

    /// <summary>
    /// Samples come from the bundle; for the expanded kind each non-null box grows by 2d per axis,
    /// so d = 0.05 adds 0.1 to each size component. Any failure except cancellation becomes a
    /// SolverException, which Detect handles by deleting the provider's files. On success the graph
    /// is merged, saved and indexed, and the provider records the inputs.
    /// </summary>
    private void BuildGraph(NavMapWriter a, BundleResult e, double d, NodeKind kind, uint[] bits, uint[] mask, CancellationToken c, Action<ProgressStage, string> progress)
    {
        c.ThrowIfCancellationRequested();
        bool expanded = kind == NodeKind.Expanded;

        GraphFactory graph;
        string targetDir = a.DataDirectory;
        if (!Directory.Exists(targetDir))
        {
            Directory.CreateDirectory(targetDir);
        }

        List<RotatedBox> boxes = NavMapIO.BuildSamples(e);

        var targetPlane = new RotatedBox
        {
            Position = e.Bounds.Center() - e.Origin,
            Size = e.Bounds.GetExtent().ToFloatVector(),
            Angle = 0f
        };
        try
        {
            // Only the expanded build gets the standard graph's directory as its previous
            // directory.
            string previousDir = expanded && a.FallbackDirectory != null
                ? a.FallbackDirectory
                : string.Empty;

            if (expanded)
            {
                var growth = new Vector34((float)d, (float)d, (float)d) * 2f;
                for (int i = 0; i < boxes.Count; i++)
                {
                    if (boxes[i] == null) continue;
                    boxes[i].Size += growth;
                }
            }

            var builder = new GraphBuilder(
                boxes,
                targetPlane,
                double.MaxValue,
                0.001,
                50000000,
                previousDir,
                expanded ? d : 0d,
                bits,
                mask,
                false,
                new CancellationToken?(c),
                message => progress(expanded ? ProgressStage.BuildingExpandedGraph : ProgressStage.BuildingGraph, message));
            graph = builder.Build();
        }
        catch (OperationCanceledException)
        {
            // Cancellation is rethrown as is, so it is not turned into a SolverException below.
            throw;
        }
        catch (Exception ex)
        {
            // Other failures become an error graph, which is thrown as a SolverException just
            // after.
            graph = new GraphFactory { HasError = true, ErrorMessage = ex.Message };
        }

        if (!graph.HasError)
        {
            a.MergeGraph(graph);
        }
        else
        {
            throw new SolverException(graph.ErrorMessage);
        }

        // This line is reached only without error, because the error path throws above.
        ResourceCache.SaveIndex(a.SaveGraph(targetDir, e.Resolution, boxes.Count, e.Origin, kind, graph.HasError, graph.ErrorMessage));
        a.ExtraSource.Update(bits, mask, expanded, d);
        // The expanded graph's folder becomes PrimaryDirectory and the standard graph's becomes
        // FallbackDirectory.
        if (expanded)
        {
            a.PrimaryDirectory = Path.Combine(targetDir, CsrGraph.DescribeNodeKind(kind));
            return;
        }
        a.FallbackDirectory = Path.Combine(targetDir, CsrGraph.DescribeNodeKind(kind));
    }

    private bool HasCachedFiles(string a, NodeKind e)
    {
        // True only when all three files named after the kind, one for each resolved suffix,
        // exist.
        return File.Exists(Path.Combine(a, CsrGraph.DescribeNodeKind(e) + StringResolver.GetString(1490416607)))
            && File.Exists(Path.Combine(a, CsrGraph.DescribeNodeKind(e) + StringResolver.GetString(1490416547)))
            && File.Exists(Path.Combine(a, CsrGraph.DescribeNodeKind(e) + StringResolver.GetString(1490416564)));
    }

    /// <summary>
    /// For the standard kind, a successful TryUpdate, which may replace a through ref, ends the
    /// call; the expanded kind never returns there. Otherwise the graph is rebuilt when the
    /// provider reports changed inputs, or the existing folder is reused.
    /// </summary>
    private void PrepareGraph(ref NavMapWriter a, Fingerprint e, NodeKind kind, float d, CancellationToken c, Action<ProgressStage, string> p)
    {
        c.ThrowIfCancellationRequested();

        bool expanded = kind == NodeKind.Expanded;
        p(ProgressStage.Preparing, string.Empty);

        if (!ForceRebuild && ResourceCache.TryUpdate(workingDirectory, tiles, ref a) && !expanded)
        {
            return;
        }

        p(ProgressStage.BuildingGraph, string.Empty);

        if (a.ExtraSource.HasChanged(d, expanded, e.Bits, e.Mask))
        {
            var bundle = ResourceCache.PrepareBundle(workingDirectory, a, tiles, origin, (float)(expanded ? d : 0f), c);
            c.ThrowIfCancellationRequested();

            // When the standard graph file is current, it is loaded into the writer first, so
            // BuildGraph's expanded path can start from it.
            if (!ResourceCache.IsStale(Path.Combine(a.DataDirectory, CsrGraph.DescribeNodeKind(NodeKind.Standard) + StringResolver.GetString(1490416607))))
            {
                a.FallbackDirectory = Path.Combine(a.DataDirectory, CsrGraph.DescribeNodeKind(NodeKind.Standard) ?? string.Empty);
                a.GraphData = ResourceCache.BuildResultOrThrow(a, tiles, c);
            }
            BuildGraph(a, bundle, d, kind, e.Bits, e.Mask, c, p);
            return;
        }

        // With unchanged inputs only the directory is pointed at the files already on disk.
        if (expanded)
        {
            a.PrimaryDirectory = Path.Combine(a.DataDirectory, CsrGraph.DescribeNodeKind(kind));
            return;
        }
        a.FallbackDirectory = Path.Combine(a.DataDirectory, CsrGraph.DescribeNodeKind(kind));
    }

    private void DumpResult(AdjacencyGraph a)
    {
        // The mesh is written under a folder named by the context handle, using the handle, a
        // resolved separator and the version hash as its name.
        if (Settings.Instance.WriteClashResultToFile && Settings.Instance.OutClashResultFolder != string.Empty)
        {
            ModelDumpWriter.WriteMeshFile(a,
                Path.Combine(Settings.Instance.OutClashResultFolder, Settings.Context.Handle),
                Settings.Context.Handle + StringResolver.GetString(1490417376) + Settings.Context.VersionHash.ToString());
        }
    }
}
