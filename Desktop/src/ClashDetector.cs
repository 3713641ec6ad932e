/*
 * Finds which pairs of graph nodes clash or come within a clearance of each other, using Direct3D
 * 11 compute shaders. RunPrepass uploads an adjacency graph, runs a box-setting kernel and a
 * meshlet box intersection prepass, and returns a ContactMap. RunDetection walks the bundle's
 * pairs in adaptively sized chunks: per pass it runs a box intersection, reads per-pair triangle
 * counts, splits each pair into triangle tiles by size (SplitIntoTiles), and tests them in three
 * stages (MergeMaxResults twice, then ExpandPendingPairs), all funnelled through
 * DispatchCandidatePairs. Results are kept as a per-pair maximum, where any value above zero
 * counts as a hit. GPU memory in use is reported through ProgressTracker, whose notifier adjusts
 * MipChainCache.ReservedBytes, and every path resets the tracker to 0 when it ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.DXGI;
using Vortice.Mathematics;
using WinDX.DXUtils;

internal sealed partial class ClashDetector
{
    /// <summary>
    /// Compute shader library built once in the constructor; kernels are fetched from it by
    /// ShaderKind just before each dispatch.
    /// </summary>
    public ShaderLibrary<EmptyEnum, EmptyEnum, ShaderKind> Kernels;

    /// <summary>
    /// Size 0x40 pins the struct at 64 bytes (a 16-byte Vector4 plus twelve 4-byte fields).
    /// Marshal.SizeOf returns that size when the constant buffer is created, and it is a multiple
    /// of 16, as D3D11 constant buffers require.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 16, Size = 0x40)]
    public struct ShaderParams
    {
        /// <summary>
        /// Set to transformMatrix minus the graph's xqf, with w fixed at 1.
        /// </summary>
        public Vector4 Transform;

        /// <summary>
        /// First group index of the current dispatch batch; the host rewrites it before every
        /// batched Dispatch because one dispatch cannot cover all items.
        /// </summary>
        public int Offset;

        /// <summary>
        /// Set from preset.GetItemCount() in both RunPrepass and RunDetection.
        /// </summary>
        public int PairStride;

        /// <summary>
        /// The box intersection step gets the signed clearance, while the triangle stages of
        /// RunDetection get its absolute value.
        /// </summary>
        public float Tolerance;

        /// <summary>
        /// In RunDetection this is meshletBuffers.PairCount; in RunPrepass it is the current pair
        /// capacity of the extra buffer.
        /// </summary>
        public int TotalPairs;

        /// <summary>
        /// PairFirst and PairEnd bound the current pass as offsets into the two-entries-per-pair
        /// sequence, i.e. PairBase and num5.
        /// </summary>
        public int PairFirst;

        public int PairEnd;

        /// <summary>
        /// PairBase / 2, the index of the first pair in the pass, matching the PairIndex - offset /
        /// 2 mapping used on the host.
        /// </summary>
        public int HalfBase;

        /// <summary>
        /// Number of NeighborIds entries the box setter kernel processes.
        /// </summary>
        public int Count;

        /// <summary>
        /// 0 or 1, written by DispatchState.UploadToggle before each round so the shader uses the
        /// same buffer side that UploadPairs filled.
        /// </summary>
        public int Flag;

        public int VertexCount;

        /// <summary>
        /// Mode and Enabled are set to 0 and 1 in RunDetection; RunPrepass sets Enabled to 0.
        /// </summary>
        public int Mode;

        public int Enabled;
    }

    /// <summary>
    /// Values are passed to Kernels.GetComputeShaderByKind to select the compute shader bound
    /// before a dispatch.
    /// </summary>
    public enum ShaderKind : int
    {
        CSDefaultBoxSetter = 0,
        CSMeshletOBBIntersectionPrepass = 1,
        CSMeshletOBBIntersection = 2,
        CSTriangleTriangleClashDetectionLow = 3,
        CSTriangleTriangleClashDetectionHigh = 4,
        CSTriangleTriangleClearanceDetectionLow = 5,
        CSTriangleTriangleClearanceDetectionHigh = 6,
        CSTriangleOBBUnitTests = 7,
        CSLineOBBUnitTests = 8,
        CSClearanceUnitTests = 9,
        CSClashUnitTests = 10,
    }

    /// <summary>
    /// Budget in milliseconds for one DispatchCandidatePairs round; a round above it halves the
    /// next batch, otherwise the batch doubles.
    /// </summary>
    public readonly int BatchTimeLimitMs = 100;

    /// <summary>
    /// 65535 matches the D3D11 limit on thread groups per dispatch dimension. It also sizes the
    /// pair upload buffers (three ints per slot) and caps the DispatchCandidatePairs batch.
    /// </summary>
    public readonly int MaxDispatchGroups = 0xFFFF;

    /// <summary>
    /// Holds the GPU memory currently reported, in megabytes. The methods pass Update a function
    /// whose result becomes the new total, and every exit path sets it back to 0.
    /// </summary>
    public SyncBox<int> ProgressTracker = new SyncBox<int>(0);

    /// <summary>
    /// Tile edge, in triangles, for pairs whose triangle product is at most _allocSizeBig; each 8×8
    /// tile becomes one Node.
    /// </summary>
    private int _allocElementSize = 8;

    /// <summary>
    /// Tile edge for larger pairs, in SplitIntoTiles and in ExpandPendingPairs.
    /// </summary>
    private int _allocSizeSmall = 32;

    /// <summary>
    /// Triangle-count product up to which a pair is cut into 8×8 tiles for the low-detail kernel.
    /// </summary>
    private int _allocSizeBig = 128;

    /// <summary>
    /// Product above which a pair is "giant": only its first 10×10 tiles are queued up front, and
    /// the rest are expanded later from a head node.
    /// </summary>
    private int _allocSizeGiant = 0x10000;

    public ClashDetector()
    {
        Kernels = CreateKernels();
        // The notifier turns a change in the tracked total into an adjustment of
        // MipChainCache.ReservedBytes: a rise from 0 to 12 adds (0 - 12) * 1024 = -12288, and the
        // later reset to 0 adds the same amount back. Interlocked is used because the counter is
        // shared static state.
        ProgressTracker.Notifier += delegate (int prev, int now)
        {
            int num = prev - now;
            Interlocked.Add(ref MipChainCache.ReservedBytes, num * 1024);
        };
    }

    /// <summary>
    /// Builds the shader library on the shared D3D11 device from three resolved resource strings
    /// and the default and tra macros; it creates a new library on every call.
    /// </summary>
    public static ShaderLibrary<EmptyEnum, EmptyEnum, ShaderKind> CreateKernels()
    {
        return new ShaderLibrary<EmptyEnum, EmptyEnum, ShaderKind>(GraphicsDevice.Device11, StringResolver.GetString(1490419602), StringResolver.GetString(1490419549), StringResolver.GetString(1490419578), default(string), new ShaderMacro2[] { CommonShaderMacros.Default, CommonShaderMacros.tra });
    }

    /// <summary>
    /// Tests candidate tiles on the GPU in rounds until none remain and returns, per pair of the
    /// workspace, the largest value any round produced. Each round samples a batch, uploads it to
    /// one side of the double buffer, dispatches, merges that side's results, and keeps only
    /// unsampled tiles whose pair is still at exactly 0. A pair that scores above zero therefore
    /// stops being tested at once. The shader in use is whatever the caller bound before the call,
    /// and offset is the pass's PairBase. An empty input skips the loop but still reads both sides.
    /// </summary>
    public int[] DispatchCandidatePairs(List<Node> _indices, ClashWorkspace buff, int offset, Action<bool> callback)
    {
        bool empty = _indices.Count == 0;
        bool flag = false;
        // Starting batch size. Because the timings begin at 0, the first round already doubles it
        // to 8192.
        int num = 4096;
        Dictionary<int, int> dictionary = new Dictionary<int, int>();
        double num2 = 0.0;
        double num3 = 0.0;
        double num4 = 0.0;
        // Results are keyed by local pair index (PairIndex minus offset / 2). MergeMaxInto keeps
        // the maximum, so a hit from either buffer side is never lost.
        while (!empty)
        {
            // Lets the caller write which buffer side (flag) the shader should use, before the
            // upload and dispatch.
            callback(flag);
            // The compared figure is the time since the dispatch minus the readback-and-merge time
            // and the filtering time. A slow round halves the batch (never below 1); otherwise it
            // doubles, capped at 65535, so 32768 goes to 65535, not 65536.
            if (num2 - num3 - num4 > (double)BatchTimeLimitMs)
            {
                num = Math.Max(1, num / 2);
            }
            else
            {
                num = Math.Min(MaxDispatchGroups, num * 2);
            }
            // SampleItems fills indicesRemoved for the nodes it picks, so the filter below can
            // leave those nodes out of the next round.
            bool[] indicesRemoved = new bool[_indices.Count];
            Node[] array = CsrGraph.SampleItems(Math.Min(num, _indices.Count), _indices, ref indicesRemoved);
            // Always a full MaxDispatchGroups * 3 ints, so it fills the whole pair buffer
            // description that UploadPairs creates its temporary buffer with. Slots past the batch
            // stay 0.
            int[] array2 = new int[MaxDispatchGroups * 3];
            for (int i = 0; i < array.Length; i++)
            {
                Node node = array[i];
                // Stores PairIndex + 1, so with non-negative indices a used slot is never 0,
                // unlike the zero-filled tail.
                array2[i * 3] = node.PairIndex + 1;
                array2[i * 3 + 1] = node.FirstTriangleA;
                array2[i * 3 + 2] = node.FirstTriangleB;
            }
            // Nothing is uploaded or dispatched when sampling returned no nodes, but results are
            // still read and merged below.
            if (array.Length != 0)
            {
                buff.UploadPairs(flag, array2);
                GraphicsDevice.Context11.Dispatch(num, 1, 1);
            }
            // now and now2 both mark the start of the readback; now3 closes the readback-and-merge
            // interval, and now4 to now5 spans the filtering.
            DateTime now = DateTime.Now;
            DateTime now2 = DateTime.Now;
            MergeMaxInto(buff.ReadResults(flag), dictionary);
            DateTime now3 = DateTime.Now;
            DateTime now4 = DateTime.Now;
            List<Node> list = new List<Node>();
            // A node survives only if it was not sampled this round, its pair key is present in
            // the results, and the merged value is exactly 0. With offset 200 and PairIndex 105,
            // the key is 105 - 100 = 5.
            for (int j = 0; j < _indices.Count; j++)
            {
                int _k = _indices[j].PairIndex;
                if (!indicesRemoved[j] && dictionary.TryGetValue(_k - offset / 2, out var value) && value == 0)
                {
                    list.Add(_indices[j]);
                }
            }
            _indices = list;
            DateTime now5 = DateTime.Now;
            if (_indices.Count == 0)
            {
                empty = true;
            }
            // num2 covers everything since the dispatch, filtering included, and feeds the batch
            // sizing at the top of the next round.
            TimeSpan timeSpan = DateTime.Now - now;
            num2 = timeSpan.TotalMilliseconds;
            timeSpan = now3 - now2;
            num3 = timeSpan.TotalMilliseconds;
            timeSpan = now5 - now4;
            num4 = timeSpan.TotalMilliseconds;
            // Alternates the buffer side each round, so the next upload goes to the other pair
            // buffer.
            flag = !flag;
        }
        // The final reads fold in both sides again, because the loop may end right after a flip.
        MergeMaxInto(buff.ReadResults(flag), dictionary);
        MergeMaxInto(buff.ReadResults(!flag), dictionary);
        // Pairs with no entry in the dictionary stay 0, meaning no hit.
        int[] array3 = new int[buff.ActiveCount];
        for (int k = 0; k < buff.ActiveCount; k++)
        {
            if (dictionary.TryGetValue(k, out var value2))
            {
                array3[k] = value2;
            }
        }
        return array3;
    }

    /// <summary>
    /// Runs each tile list through runOnBuffer and folds its per-pair results into indicesResults
    /// with an element-wise maximum over the first size entries. Results therefore only ever grow.
    /// Cancellation is checked after each list, so a cancelled run ends before its partial results
    /// are merged.
    /// </summary>
    public void MergeMaxResults(List<List<Node>> indices, int size, Func<List<Node>, int[]> runOnBuffer, CancellationToken token, ref int[] indicesResults)
    {
        for (int i = 0; i < indices.Count; i++)
        {
            int[] array = runOnBuffer(indices[i]);
            token.ThrowIfCancellationRequested();
            for (int j = 0; j < size; j++)
            {
                indicesResults[j] = Math.Max(indicesResults[j], array[j]);
            }
        }
    }

    /// <summary>
    /// Handles giant pairs one head at a time. Heads whose pair already has a hit are skipped. For
    /// the others, the full triangle ranges are cut into 32×32 tiles from the head's start, and
    /// batches run whenever the list passes limitedNumberOfTrisToRun. The pair stops at its first
    /// hit. Example: counts 1000 and 700 give 32 × 22 = 704 tiles, below 500000, so they run once
    /// after the loops. callback gets the running number of heads actually processed.
    /// </summary>
    public void ExpandPendingPairs(List<Node> _indices, int _levelArraySize, int limitedNumberOfTrisToRun, int[] indicesCount, CancellationToken token, Func<List<Node>, int[]> runOnBuffer, ref int[] indicesResults, Action<int> callback)
    {
        int num = 0;
        for (int i = 0; i < _indices.Count; i++)
        {
            token.ThrowIfCancellationRequested();
            // Converts the head's global pair index to the pass-local index, the same way
            // DispatchCandidatePairs keys its results.
            int num2 = _indices[i].PairIndex - _levelArraySize / 2;
            // Already positive from the earlier stages, so the costly full expansion is not
            // needed.
            bool flag = indicesResults[num2] > 0;
            if (flag)
            {
                continue;
            }
            // Triangle counts for the two sides of the pair, two entries per local pair, as read
            // by ReadTriangleCounts.
            long num3 = indicesCount[num2 * 2];
            long num4 = indicesCount[num2 * 2 + 1];
            int num5 = _indices[i].FirstTriangleA;
            int num6 = _indices[i].FirstTriangleB;
            List<Node> list = new List<Node>();
            // The outer check on flag lets a hit found in the inner loop also end the outer loop.
            for (int j = num5; (long)j < num3; j += _allocSizeSmall)
            {
                if (flag)
                {
                    break;
                }
                for (int k = num6; (long)k < num4; k += _allocSizeSmall)
                {
                    list.Add(new Node
                    {
                        PairIndex = _indices[i].PairIndex,
                        FirstTriangleA = j,
                        FirstTriangleB = k
                    });
                    // Batches build up until they pass the limit, so each GPU round gets a large
                    // list.
                    if (list.Count <= limitedNumberOfTrisToRun)
                    {
                        continue;
                    }
                    // array is indexed by local pair, so only this pair's entry is folded in.
                    int[] array = runOnBuffer(list);
                    indicesResults[num2] = Math.Max(indicesResults[num2], array[num2]);
                    flag = indicesResults[num2] > 0;
                    if (flag)
                    {
                        break;
                    }
                    list.Clear();
                }
            }
            // Any nodes still in the list after the loops are dispatched here so no tile is left
            // untested.
            if (list.Count != 0)
            {
                int[] array2 = runOnBuffer(list);
                indicesResults[num2] = Math.Max(indicesResults[num2], array2[num2]);
            }
            // Runs only for heads that were not skipped, so the reported count leaves out pairs
            // already hit.
            callback(++num);
        }
    }

    /// <summary>
    /// Turns each pair in [start/2, end/2) into tile Nodes according to the product of its two
    /// triangle counts, read from counts at pass-local positions. Zero products are dropped.
    /// Products up to 128 become 8×8 tiles in indexBuffs. Products up to 65536 become 32×32 tiles
    /// in containers. Larger products get their first 10×10 tiles of 32 in containers plus a head
    /// for ExpandPendingPairs. Every list is closed and a new one appended once it reaches
    /// indicesCountOnLevel, so the last list can be empty.
    /// </summary>
    public void SplitIntoTiles(int start, int end, int indicesCountOnLevel, int[] counts, out List<List<Node>> indexBuffs, out List<List<Node>> containers, out List<Node> heads)
    {
        long num = 0L;
        indexBuffs = new List<List<Node>> { new List<Node>() };
        containers = new List<List<Node>> { new List<Node>() };
        heads = new List<Node>();
        int num2 = 0;
        int num3 = 0;
        // start and end count two entries per pair, so halving them gives the global pair index
        // range of this pass.
        for (int i = start / 2; i < end / 2; i++)
        {
            // Subtracting start makes the index pass-local: with start 200 and i 100, the pair's
            // counts are at 0 and 1.
            long num4 = counts[i * 2 - start];
            long num5 = counts[i * 2 + 1 - start];
            // The product is computed with overflow checking; an overflow becomes long.MaxValue
            // and lands in the giant class.
            try
            {
                num = checked(num4 * num5);
            }
            catch
            {
                num = long.MaxValue;
            }
            // Pairs with no triangles on either side get no tiles, so their result stays 0 and
            // they count as non-clashing.
            if (num == 0L)
            {
                continue;
            }
            // Example: 1000 × 1000 = 1,000,000 is above 65536, so A and B each step 0, 32, …, 288
            // (ten values). That gives 100 container nodes plus one head.
            if (num > _allocSizeGiant)
            {
                // Limits the up-front tiles to 10 × 32 = 320 triangles per side; Math.Min also
                // stops at the real count when it is smaller.
                int num7 = 10;
                for (int j = 0; j < Math.Min(num7 * _allocSizeSmall, num4); j += _allocSizeSmall)
                {
                    for (int k = 0; k < Math.Min(num7 * _allocSizeSmall, num5); k += _allocSizeSmall)
                    {
                        containers[num3].Add(new Node
                        {
                            PairIndex = i,
                            FirstTriangleA = j,
                            FirstTriangleB = k
                        });
                        if (containers[num3].Count >= indicesCountOnLevel)
                        {
                            containers.Add(new List<Node>());
                            num3++;
                        }
                    }
                }
                // The head starts at triangle (0,0), so ExpandPendingPairs goes over the whole
                // pair, including the tiles queued above.
                heads.Add(new Node
                {
                    PairIndex = i,
                    FirstTriangleA = 0,
                    FirstTriangleB = 0
                });
            }
            else if (num > _allocSizeBig)
            {
                // Example: 100 × 50 = 5000 gives A at 0, 32, 64, 96 and B at 0, 32, so 8 nodes for
                // the high-detail kernel.
                for (int l = 0; l < num4; l += _allocSizeSmall)
                {
                    for (int m = 0; m < num5; m += _allocSizeSmall)
                    {
                        containers[num3].Add(new Node
                        {
                            PairIndex = i,
                            FirstTriangleA = l,
                            FirstTriangleB = m
                        });
                        if (containers[num3].Count >= indicesCountOnLevel)
                        {
                            containers.Add(new List<Node>());
                            num3++;
                        }
                    }
                }
            }
            else
            {
                // Example: 10 × 12 = 120 gives A at 0, 8 and B at 0, 8, so 4 nodes for the
                // low-detail kernel.
                for (int n = 0; n < num4; n += _allocElementSize)
                {
                    for (int num8 = 0; num8 < num5; num8 += _allocElementSize)
                    {
                        indexBuffs[num2].Add(new Node
                        {
                            PairIndex = i,
                            FirstTriangleA = n,
                            FirstTriangleB = num8
                        });
                        // Closing the list at the threshold caps the number of nodes any one
                        // DispatchCandidatePairs call receives.
                        if (indexBuffs[num2].Count >= indicesCountOnLevel)
                        {
                            indexBuffs.Add(new List<Node>());
                            num2++;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Groups the pairs of IntIndices, read as count pairs, into chunks whose total stays within
    /// chunkSize. Each chunk holds running sums local to that chunk, two per pair: the end of the A
    /// range, then the end of the B range. Example with chunkSize 100 and [30,20, 40,5, 10,10]: the
    /// first chunk is [30,50,90,95], and 95 + 20 would exceed 100, so [10,20] starts a second
    /// chunk. A pair larger than chunkSize always ends up alone in its chunk. Pairs are read two
    /// entries at a time, so the array is expected to have even length.
    /// </summary>
    private List<int[]> GetChunkedOffsets(ArrayBundle inputData, int chunkSize)
    {
        int num = 0;
        List<int> list = new List<int>();
        List<int[]> list2 = new List<int[]>();
        for (int i = 0; i < inputData.IntIndices.Length; i += 2)
        {
            int num2 = inputData.IntIndices[i] + inputData.IntIndices[i + 1];
            // A chunk is closed only if it already holds something, so an oversized first pair is
            // still accepted.
            if (num + num2 > chunkSize && list.Count != 0)
            {
                list2.Add(list.ToArray());
                list = new List<int>
                {
                    inputData.IntIndices[i],
                    inputData.IntIndices[i] + inputData.IntIndices[i + 1]
                };
                num = num2;
            }
            else
            {
                // Only the very first pair meets an empty list; later chunks are started with
                // their first pair already in them.
                list.Add(inputData.IntIndices[i] + ((i == 0) ? 0 : list.Last()));
                list.Add(inputData.IntIndices[i + 1] + list.Last());
                num = list.Last();
            }
        }
        if (list.Count != 0)
        {
            list2.Add(list.ToArray());
        }
        return list2;
    }

    /// <summary>
    /// Joins chunks [chunkIndex, chunkIndex + chunksCount), clamped to chunksTotalCount, into one
    /// offset array. Each chunk is shifted by the sum of the previous chunks' last entries.
    /// startOffsetOnP ends as the triangle total of the range. Example with [[30,50,90,95],[10,20]]
    /// from index 0 with count 2: the result is [30,50,90,95,105,115] and startOffsetOnP is 115.
    /// </summary>
    public int[] SliceRange(int chunkIndex, int chunksCount, int chunksTotalCount, List<int[]> chunkedOffsets, out int startOffsetOnP)
    {
        int num = 0;
        for (int i = chunkIndex; i < Math.Min(chunkIndex + chunksCount, chunksTotalCount); i++)
        {
            num += chunkedOffsets[i].Length;
        }
        int num2 = 0;
        int[] array = new int[num];
        startOffsetOnP = 0;
        for (int j = chunkIndex; j < Math.Min(chunkIndex + chunksCount, chunksTotalCount); j++)
        {
            for (int _k = 0; _k < chunkedOffsets[j].Length; _k++)
            {
                array[_k + num2] = chunkedOffsets[j][_k] + startOffsetOnP;
            }
            num2 += chunkedOffsets[j].Length;
            // A chunk's last entry is its total, since its sums restart at zero.
            startOffsetOnP += chunkedOffsets[j].Last();
        }
        return array;
    }

    /// <summary>
    /// Adds each array position to dict as a key, keeping the larger of the new and stored values,
    /// so repeated readbacks can only raise a pair's result.
    /// </summary>
    public void MergeMaxInto(int[] indices, Dictionary<int, int> dict)
    {
        for (int i = 0; i < indices.Length; i++)
        {
            int num = indices[i];
            if (dict.TryGetValue(i, out var value))
            {
                dict[i] = Math.Max(num, value);
            }
            else
            {
                dict[i] = num;
            }
        }
    }

    /// <summary>
    /// Runs full triangle-level detection for every pair in bundle and returns a CSR graph of the
    /// pairs that hit, weighted by partIndex or the pair's ShortValues entry. clearanceLines
    /// receives the non-hitting pairs. Pairs are processed in passes of whole chunks, each pass
    /// with its own ClashWorkspace. diffOut counts hits and, when highLimitTris is positive and
    /// exceeded, ends the run with an exception. With limited set, intermediate data is written
    /// under directory.
    /// </summary>
    public AdjacencyGraph RunDetection(Containers preset, AdjacencyGraph meshListIndices, ArrayBundle bundle, Vector3 transformMatrix, double clearance, short partIndex, out int diffOut, out AdjacencyGraph clearanceLines, Action<int> incrementCallback, CancellationToken token, int trisPerBlock, bool mass, bool limited, string directory, int highLimitTris)
    {
        // Shared state for every pass: the constant buffer, its CPU copy, and the progress
        // callback reached through PassContext.
        DispatchState dispatchState = new DispatchState();
        dispatchState.Owner = this;
        dispatchState.OnCountChanged = incrementCallback;
        dispatchState.OnCountChanged(0);
        diffOut = 0;
        // With no neighbours there is nothing to test. The input graph is returned as
        // clearanceLines, and an empty clash graph with the same row count is the result.
        if (meshListIndices.NeighborIds.Length == 0)
        {
            clearanceLines = meshListIndices;
            return new AdjacencyGraph
            {
                RowStarts = new int[meshListIndices.RowStarts.Length],
                NeighborIds = new int[0],
                EdgeWeights = new short[0]
            };
        }
        // An empty bundle gives two empty graphs with matching row counts. It also keeps
        // MeshletBuffers from reading IntIndices[0] on an empty array.
        if (bundle.IntIndices.Length == 0)
        {
            clearanceLines = new AdjacencyGraph
            {
                RowStarts = new int[meshListIndices.RowStarts.Length],
                NeighborIds = new int[0],
                EdgeWeights = new short[0]
            };
            return new AdjacencyGraph
            {
                RowStarts = new int[meshListIndices.RowStarts.Length],
                NeighborIds = new int[0],
                EdgeWeights = new short[0]
            };
        }
        // Dump files are written only in limited mode, so the directory is created just then.
        if (limited)
        {
            Directory.CreateDirectory(directory);
        }
        // Appends an end sentinel equal to NeighborIds.Length, so the GPU copy of RowStarts also
        // bounds the last row. Example: [0,3,5] with 8 neighbours becomes [0,3,5,8]. The sentinel
        // is removed again after the pass loop.
        Array.Resize(ref meshListIndices.RowStarts, meshListIndices.RowStarts.Length + 1);
        meshListIndices.RowStarts[meshListIndices.RowStarts.Length - 1] = meshListIndices.NeighborIds.Length;
        // Chunks are sized by trisPerBlock triangles; the loop below combines a variable number of
        // them into each pass.
        List<int[]> chunkedOffsets = GetChunkedOffsets(bundle, trisPerBlock);
        int chunksTotalCount = chunkedOffsets.Count;
        try
        {
            // Only VertexCount is set here; the other fields are filled in per pass before each
            // upload.
            dispatchState.Params = new ShaderParams { VertexCount = preset.GetVertexCount() };
            dispatchState.ParamsBuffer = GraphicsDevice.Device11.CreateBuffer(Marshal.SizeOf(dispatchState.Params), BindFlags.ConstantBuffer);
            try
            {
                GeometryBuffers geometryBuffers = new GeometryBuffers(meshListIndices);
                try
                {
                    MeshletBuffers meshletBuffers = new MeshletBuffers(bundle);
                    try
                    {
                        PassState passState = new PassState();
                        passState.Frame = dispatchState;
                        // Slot layout shared with RunPrepass: 0–3 preset views, 5–7 graph buffers,
                        // then 8–11 bundle buffers. Note that InputViewC, the prefix sums, goes to
                        // slot 9 and InputViewB, the floats, to slot 10.
                        GraphicsDevice.Context11.CSSetShaderResource(0, preset.GetBoundsView());
                        GraphicsDevice.Context11.CSSetShaderResource(1, preset.GetIdView());
                        GraphicsDevice.Context11.CSSetShaderResource(2, preset.GetSlotView());
                        GraphicsDevice.Context11.CSSetShaderResource(3, preset.GetPlacementView());
                        GraphicsDevice.Context11.CSSetShaderResource(5, geometryBuffers.IndexView);
                        GraphicsDevice.Context11.CSSetShaderResource(6, geometryBuffers.PairView);
                        GraphicsDevice.Context11.CSSetShaderResource(7, geometryBuffers.FloatView);
                        GraphicsDevice.Context11.CSSetShaderResource(8, meshletBuffers.InputViewA);
                        GraphicsDevice.Context11.CSSetShaderResource(9, meshletBuffers.InputViewC);
                        GraphicsDevice.Context11.CSSetShaderResource(10, meshletBuffers.InputViewB);
                        GraphicsDevice.Context11.CSSetShaderResource(11, meshletBuffers.InputViewD);
                        GraphicsDevice.Context11.CSSetConstantBuffer(0, passState.Frame.ParamsBuffer);
                        // Reporting the static buffer memory lets the tracker notifier take it out
                        // of MipChainCache.ReservedBytes.
                        passState.BaseOffset = geometryBuffers.MemoryMb + meshletBuffers.MemoryMb;
                        ProgressTracker.Update(passState.GetBaseOffset);
                        // Per row, dictionary collects non-hitting neighbours in a set, so
                        // duplicates collapse. dictionary2 and dictionary3 collect hitting
                        // neighbours and their weights in matching order. Rows cover the sentinel
                        // too, since RowStarts was lengthened above.
                        Dictionary<int, HashSet<int>> dictionary = new Dictionary<int, HashSet<int>>();
                        Dictionary<int, List<int>> dictionary2 = new Dictionary<int, List<int>>();
                        Dictionary<int, List<short>> dictionary3 = new Dictionary<int, List<short>>();
                        for (int num2 = 0; num2 < meshListIndices.RowStarts.Length; num2++)
                        {
                            dictionary.Add(num2, new HashSet<int>());
                            dictionary2.Add(num2, new List<int>());
                            dictionary3.Add(num2, new List<short>());
                        }
                        // num3 counts non-hitting pairs and num4 is the cursor into
                        // bundle.IntValues (two node ids per pair). num5 counts offset entries
                        // consumed so far; PairBase and HitBase mark where the current pass
                        // starts, in entries and in pairs.
                        int num3 = 0;
                        int num4 = 0;
                        passState.HitBase = 0;
                        passState.PairBase = 0;
                        int num5 = 0;
                        try
                        {
                            // num6 is how many chunks the next pass tries; num7 is how far the
                            // loop advances. num7 is set inside the body so it still matches a
                            // halved num6.
                            int num6 = 1;
                            int num7 = 1;
                            for (int i = 0; i < chunksTotalCount; i += num7)
                            {
                                // Each pass starts from the chunk count chosen by the timing rule
                                // at the end of the previous pass.
                                num7 = num6;
                                DateTime dateTime = DateTime.Now;
                                int[] subArrayFromChunks = SliceRange(i, num6, chunksTotalCount, chunkedOffsets, out var startOffsetOnP);
                                // While the range's triangle total is above this fixed limit, the
                                // chunk count is halved. A single chunk that is still too large
                                // ends the run with an exception.
                                int num8 = 59652323;
                                while (startOffsetOnP > num8)
                                {
                                    if (num6 <= 1)
                                    {
                                        throw new Exception(string.Format(StringResolver.GetString(1490419568), num8, startOffsetOnP));
                                    }
                                    num6 /= 2;
                                    num7 = num6;
                                    subArrayFromChunks = SliceRange(i, num6, chunksTotalCount, chunkedOffsets, out startOffsetOnP);
                                }
                                // SliceRange gives two entries per pair, so num9 is the number of
                                // pairs in this pass. Example: PairBase 40 and num5 46 give 3
                                // pairs.
                                num5 += subArrayFromChunks.Length;
                                int num9 = (num5 - passState.PairBase) / 2;
                                // A skipped slice still counts in num5 while PairBase and num4
                                // stay put, so its entries fold into the next pass's range.
                                if (startOffsetOnP == 0 || num9 == 0)
                                {
                                    continue;
                                }
                                PassContext passContext = new PassContext();
                                passContext.State = passState;
                                // Sized for this pass: one offset per slice entry,
                                // MaxDispatchGroups pair slots per side, startOffsetOnP triangles
                                // of 9 floats, and num9 results per side.
                                passContext.Workspace = new ClashWorkspace(subArrayFromChunks.Length, MaxDispatchGroups, startOffsetOnP, num9, false);
                                try
                                {
                                    passContext.Base = passContext.Workspace.MemoryMb;
                                    // The reported total becomes the workspace plus the static
                                    // buffers, and the notifier adjusts the reservation by the
                                    // difference.
                                    ProgressTracker.Update(passContext.ComputeBase);
                                    GraphicsDevice.Context11.CSSetUnorderedAccessView(0, passContext.Workspace.OutputViewA, -1);
                                    GraphicsDevice.Context11.CSSetUnorderedAccessView(1, passContext.Workspace.OutputViewB, -1);
                                    GraphicsDevice.Context11.CSSetUnorderedAccessView(2, passContext.Workspace.OutputViewC, -1);
                                    GraphicsDevice.Context11.CSSetUnorderedAccessView(3, passContext.Workspace.OutputViewD, -1);
                                    GraphicsDevice.Context11.CSSetUnorderedAccessView(4, passContext.Workspace.OutputViewE, -1);
                                    GraphicsDevice.Context11.CSSetUnorderedAccessView(5, passContext.Workspace.OutputViewF, -1);
                                    GraphicsDevice.Context11.CSSetUnorderedAccessView(7, passContext.Workspace.DebugView, -1);
                                    // Converted from the double vector to floats for the constant
                                    // buffer.
                                    Vector3 offsetVector = transformMatrix - meshListIndices.xqf;
                                    passContext.State.Frame.Params.Transform = new Vector4((float)offsetVector.X, (float)offsetVector.Y, (float)offsetVector.Z, 1f);
                                    passContext.State.Frame.Params.Tolerance = (float)clearance;
                                    passContext.State.Frame.Params.PairFirst = passContext.State.PairBase;
                                    passContext.State.Frame.Params.PairEnd = num5;
                                    passContext.State.Frame.Params.Mode = 0;
                                    passContext.State.Frame.Params.PairStride = preset.GetItemCount();
                                    passContext.State.Frame.Params.Enabled = 1;
                                    passContext.State.Frame.Params.TotalPairs = meshletBuffers.PairCount;
                                    // 65535 / 32 = 2047 groups per batch. With PairCount 5000
                                    // there are 3 batches of 2047, 2047 and 906 groups, with
                                    // Offset 0, 2047 and 4094.
                                    int num10 = MaxDispatchGroups / 32;
                                    int num11 = (meshletBuffers.PairCount + num10 - 1) / num10;
                                    // Waits for earlier GPU work before the box intersection
                                    // kernel is bound.
                                    GraphicsDevice.WaitForGpuIdle();
                                    GraphicsDevice.Context11.CSSetShader(Kernels.GetComputeShaderByKind(ShaderKind.CSMeshletOBBIntersection));
                                    for (int j = 0; j < num11; j++)
                                    {
                                        passContext.State.Frame.Params.Offset = j * num10;
                                        int num12 = Math.Min(meshletBuffers.PairCount, num10 * (j + 1)) - num10 * j;
                                        GraphicsDevice.Context11.UpdateSubresource(ref passContext.State.Frame.Params, passContext.State.Frame.ParamsBuffer);
                                        GraphicsDevice.Context11.Dispatch(num12, 1, 1);
                                        GraphicsDevice.Context11.Flush();
                                    }
                                    // Two counts per pair of this pass; SplitIntoTiles and
                                    // ExpandPendingPairs both index them as local pair * 2.
                                    int[] array = passContext.Workspace.ReadTriangleCounts();
                                    if (limited)
                                    {
                                        ModelDumpWriter.WriteModelDump(directory, bundle);
                                        ModelDumpWriter.WriteIndexList(directory, i, array);
                                        ModelDumpWriter.WriteChunkBoxes(directory, i, startOffsetOnP, passContext.Workspace.GetScratchBuffer(), array, subArrayFromChunks, num4, bundle);
                                    }
                                    int num13 = 500000;
                                    // 500000 caps each tile list here and sets the batch threshold
                                    // in ExpandPendingPairs.
                                    SplitIntoTiles(passContext.State.PairBase, num5, num13, array, out var indexBuffs, out var containers, out var heads);
                                    int[] indicesResults = new int[num9];
                                    // The triangle stages get the pass's first pair index and the
                                    // absolute clearance, uploaded once before the first
                                    // DispatchCandidatePairs round.
                                    passContext.State.Frame.Params.HalfBase = passContext.State.PairBase / 2;
                                    passContext.State.Frame.Params.Tolerance = (float)Math.Abs(clearance);
                                    GraphicsDevice.Context11.UpdateSubresource(ref passContext.State.Frame.Params, passContext.State.Frame.ParamsBuffer);
                                    // The toggle delegate is made once and cached on the
                                    // DispatchState, so later passes reuse it.
                                    Action<bool> obj = passContext.State.Frame.OnToggle;
                                    if (obj == null)
                                    {
                                        obj = (passContext.State.Frame.OnToggle = passContext.State.Frame.UploadToggle);
                                    }
                                    passContext.OnProgress = obj;
                                    passContext.HitCount = 0;
                                    // mass picks the clearance kernels; otherwise the clash
                                    // kernels run. The low variant tests the 8×8 tiles.
                                    GraphicsDevice.Context11.CSSetShader(Kernels.GetComputeShaderByKind(mass ? ShaderKind.CSTriangleTriangleClearanceDetectionLow : ShaderKind.CSTriangleTriangleClashDetectionLow));
                                    // Only pairs with values above zero count as hits, and the
                                    // count reported is the running total over all passes.
                                    MergeMaxResults(indexBuffs, num9, passContext.DetectFirstPass, token, ref indicesResults);
                                    token.ThrowIfCancellationRequested();
                                    if (limited)
                                    {
                                        ModelDumpWriter.WriteVertexUsage(directory, StringResolver.GetString(1490419428), i, indexBuffs, num4, bundle, indicesResults);
                                    }
                                    passContext.HitCount = indicesResults.Where((int _k) => _k > 0).Count();
                                    passContext.State.Frame.OnCountChanged(passContext.State.HitBase + passContext.HitCount);
                                    GraphicsDevice.Context11.CSSetShader(Kernels.GetComputeShaderByKind(mass ? ShaderKind.CSTriangleTriangleClearanceDetectionHigh : ShaderKind.CSTriangleTriangleClashDetectionHigh));
                                    // The high variant tests the 32×32 tiles and stays bound for
                                    // ExpandPendingPairs.
                                    MergeMaxResults(containers, num9, passContext.DetectSecondPass, token, ref indicesResults);
                                    token.ThrowIfCancellationRequested();
                                    if (limited)
                                    {
                                        ModelDumpWriter.WriteVertexUsage(directory, StringResolver.GetString(1490419450), i, containers, num4, bundle, indicesResults);
                                    }
                                    passContext.HitCount = indicesResults.Where((int id) => id > 0).Count();
                                    passContext.State.Frame.OnCountChanged(passContext.State.HitBase + passContext.HitCount);
                                    // Giant pairs are expanded last, so any hit from the earlier
                                    // stages lets ExpandPendingPairs skip them.
                                    ExpandPendingPairs(heads, passContext.State.PairBase, num13, array, token, passContext.DetectThirdPass, ref indicesResults, passContext.ReportProgress);
                                    token.ThrowIfCancellationRequested();
                                    if (limited)
                                    {
                                        ModelDumpWriter.WriteVertexUsage(directory, StringResolver.GetString(1490419343), i, new List<List<Node>> { heads }, num4, bundle, indicesResults);
                                    }
                                    // After the pass, progress advances by every pair of the pass,
                                    // hit or not.
                                    passContext.State.HitBase += num9;
                                    passContext.State.Frame.OnCountChanged(passContext.State.HitBase);
                                    // Walks the pass's pairs in the same order as their ids in
                                    // IntValues, moving num4 two entries per pair.
                                    for (int k = 0; k < indicesResults.Length; k++)
                                    {
                                        int num14 = bundle.IntValues[num4];
                                        int num15 = bundle.IntValues[num4 + 1];
                                        if (indicesResults[k] > 0)
                                        {
                                            // In mass mode every hit carries partIndex; otherwise
                                            // it takes the pair's own ShortValues entry, one per
                                            // pair.
                                            short value = partIndex;
                                            if (!mass)
                                            {
                                                value = bundle.ShortValues[num4 / 2];
                                            }
                                            // Hits are stored in both rows, so each adds two
                                            // entries to the output, which is why its arrays are
                                            // diffOut * 2 long.
                                            dictionary2[num14].Add(num15);
                                            dictionary2[num15].Add(num14);
                                            dictionary3[num14].Add(value);
                                            dictionary3[num15].Add(value);
                                            diffOut++;
                                        }
                                        else
                                        {
                                            // A non-hitting pair goes into both rows' sets and
                                            // counts once in num3.
                                            dictionary[num14].Add(num15);
                                            dictionary[num15].Add(num14);
                                            num3++;
                                        }
                                        num4 += 2;
                                    }
                                    // The next pass starts after this pass's entries.
                                    passContext.State.PairBase = num5;
                                    token.ThrowIfCancellationRequested();
                                    DateTime now3 = DateTime.Now;
                                    // A pass under 1.5 s doubles the chunks for the next one, and
                                    // a slower pass halves them, never below one.
                                    if ((now3 - dateTime).TotalMilliseconds < 1500.0)
                                    {
                                        num6 *= 2;
                                    }
                                    else
                                    {
                                        num6 /= 2;
                                    }
                                    num6 = Math.Max(num6, 1);
                                    // The message reports half the NeighborIds length.
                                    if (highLimitTris > 0 && diffOut > highLimitTris)
                                    {
                                        throw new BuildException(string.Format(StringResolver.GetString(1490419357), meshListIndices.NeighborIds.Length / 2));
                                    }
                                }
                                finally
                                {
                                    // The workspace is released after every pass, also on
                                    // cancellation or errors.
                                    if (passContext.Workspace != null)
                                    {
                                        passContext.Workspace.Dispose();
                                    }
                                }
                                GraphicsDevice.Context11.CSUnsetUnorderedAccessViews(0, 6, -1);
                                GraphicsDevice.Context11.CSUnsetUnorderedAccessView(7, -1);
                            }
                        }
                        finally
                        {
                            // Runs on every exit of the pass loop: unbinds the views, clears SRV
                            // slots 0–11 and resets the tracker.
                            GraphicsDevice.Context11.CSUnsetUnorderedAccessViews(0, 6, -1);
                            GraphicsDevice.Context11.CSUnsetUnorderedAccessView(7, -1);
                            GraphicsDevice.Context11.CSUnsetShaderResources(0, 12);
                            ProgressTracker.Update((int _k) => 0);
                        }
                        // Removes the sentinel added before the passes, so num16 is the caller's
                        // row count again.
                        Array.Resize(ref meshListIndices.RowStarts, meshListIndices.RowStarts.Length - 1);
                        int num16 = meshListIndices.RowStarts.Length;
                        int[] array2 = new int[num16];
                        // Builds the output CSR. Example with rows 0, 1, 2 and one hit between 0
                        // and 2: RowStarts [0,1,1], NeighborIds [2,0], and weights in the same
                        // order.
                        int[] array3 = new int[diffOut * 2];
                        short[] array4 = new short[diffOut * 2];
                        int num17 = 0;
                        for (int l = 0; l < num16; l++)
                        {
                            for (int m = 0; m < dictionary2[l].Count; m++)
                            {
                                int num18 = dictionary2[l][m];
                                short num19 = dictionary3[l][m];
                                array3[num17] = num18;
                                array4[num17] = num19;
                                num17++;
                            }
                            // Entry 0 stays 0, and the total after the last row is not stored, so
                            // the row-start array keeps the input's length.
                            if (l < num16 - 1)
                            {
                                array2[l + 1] = num17;
                            }
                        }
                        // Built from the non-hitting sets, with partIndex, the row count and num3
                        // * 2, two entries per non-hitting pair.
                        clearanceLines = CsrGraph.FromAdjacency(dictionary, partIndex, num16, num3 * 2);
                        return new AdjacencyGraph
                        {
                            RowStarts = array2,
                            NeighborIds = array3,
                            EdgeWeights = array4
                        };
                    }
                    finally
                    {
                        meshletBuffers.Dispose();
                    }
                }
                finally
                {
                    geometryBuffers.Dispose();
                }
            }
            finally
            {
                dispatchState.ParamsBuffer?.Dispose();
            }
        }
        catch
        {
            ProgressTracker.Update((int _k) => 0);
            throw;
        }
    }

    /// <summary>
    /// Runs the prepass over the whole graph and returns the ContactMap read back from the GPU. An
    /// empty graph returns default(ContactMap). It sets a box per NeighborIds entry, collects
    /// candidate pairs into an extra buffer (capacity 500000 at first), and reruns the collection
    /// with a larger buffer if more pairs were found. Then it runs the box intersection kernel over
    /// the pairs. A contact count of -1 in the result raises a BuildException.
    /// </summary>
    public ContactMap RunPrepass(Containers preset, AdjacencyGraph meshListIndices, Vector3 transformMatrix, double clearance)
    {
        // The three holders are passed by ref to BoxDispatcher.DispatchBoxes, so the Offset it
        // writes lands in the same Params copy this method uploads.
        DetectorHandle detectorHandle = default(DetectorHandle);
        detectorHandle.Detector = this;
        ParamsHolder paramsHolder = default(ParamsHolder);
        BufferHolder bufferHolder = default(BufferHolder);
        ContactMap result;
        // An empty graph skips all GPU work; result stays default.
        if (meshListIndices.NeighborIds.Length == 0)
        {
            result = default(ContactMap);
        }
        else
        {
            // Adds the same end sentinel as RunDetection; it is removed after the readback.
            Array.Resize(ref meshListIndices.RowStarts, meshListIndices.RowStarts.Length + 1);
            meshListIndices.RowStarts[meshListIndices.RowStarts.Length - 1] = meshListIndices.NeighborIds.Length;
            // Starting pair capacity of the extra buffer; it grows only when the prepass reports
            // more pairs than this.
            int num = 500000;
            try
            {
                ShaderParams shaderParams = default(ShaderParams);
                shaderParams.VertexCount = preset.GetVertexCount();
                paramsHolder.Params = shaderParams;
                bufferHolder.Buffer = GraphicsDevice.Device11.CreateBuffer(Marshal.SizeOf(paramsHolder.Params), BindFlags.ConstantBuffer);
                try
                {
                    GeometryBuffers geometryBuffers = new GeometryBuffers(meshListIndices);
                    try
                    {
                        // Creates one count and six box ints per NeighborIds entry, plus the pair
                        // buffer for num pairs.
                        MeshletBuffers meshletBuffers = new MeshletBuffers(meshListIndices.NeighborIds.Length, num);
                        try
                        {
                            BoxDispatcher boxDispatcher = new BoxDispatcher();
                            boxDispatcher.Offset = geometryBuffers.MemoryMb + meshletBuffers.MemoryMb;
                            // The tracker now holds the graph and prepass buffer memory.
                            ProgressTracker.Update(boxDispatcher.GetOffset);
                            // The count and box buffers are zeroed before any kernel writes to
                            // them.
                            GraphicsDevice.Context11.ClearUnorderedAccessView(meshletBuffers.OutputViewA, new Int4(0, 0, 0, 0));
                            GraphicsDevice.Context11.ClearUnorderedAccessView(meshletBuffers.OutputViewB, new Int4(0, 0, 0, 0));
                            GraphicsDevice.Context11.CSSetShaderResource(0, preset.GetBoundsView());
                            GraphicsDevice.Context11.CSSetShaderResource(1, preset.GetIdView());
                            GraphicsDevice.Context11.CSSetShaderResource(2, preset.GetSlotView());
                            GraphicsDevice.Context11.CSSetShaderResource(3, preset.GetPlacementView());
                            GraphicsDevice.Context11.CSSetShaderResource(5, geometryBuffers.IndexView);
                            GraphicsDevice.Context11.CSSetShaderResource(6, geometryBuffers.PairView);
                            GraphicsDevice.Context11.CSSetShaderResource(7, geometryBuffers.FloatView);
                            GraphicsDevice.Context11.CSSetUnorderedAccessView(4, meshletBuffers.OutputViewA, -1);
                            GraphicsDevice.Context11.CSSetUnorderedAccessView(5, meshletBuffers.OutputViewB, -1);
                            GraphicsDevice.Context11.CSSetConstantBuffer(0, bufferHolder.Buffer);
                            Vector3 offsetVector = transformMatrix - meshListIndices.xqf;
                            paramsHolder.Params.Transform = new Vector4((float)offsetVector.X, (float)offsetVector.Y, (float)offsetVector.Z, 1f);
                            paramsHolder.Params.Tolerance = (float)clearance;
                            paramsHolder.Params.PairStride = preset.GetItemCount();
                            // RunDetection sets this to 1.
                            paramsHolder.Params.Enabled = 0;
                            GraphicsDevice.Context11.CSSetShader(Kernels.GetComputeShaderByKind(ShaderKind.CSDefaultBoxSetter));
                            int num3 = meshListIndices.NeighborIds.Length;
                            paramsHolder.Params.Count = num3;
                            // 512 groups per dispatch. With 200000 entries, (200000 + 127) / 128 =
                            // 1563 and (1563 + 511) / 512 = 4 dispatches, with Offset 0, 65535,
                            // 131070 and 196605.
                            int num4 = (MaxDispatchGroups + 127) / 128;
                            for (int i = 0; i < ((num3 + 127) / 128 + num4 - 1) / num4; i++)
                            {
                                paramsHolder.Params.Offset = MaxDispatchGroups * i;
                                GraphicsDevice.Context11.UpdateSubresource(ref paramsHolder.Params, bufferHolder.Buffer);
                                GraphicsDevice.Context11.Dispatch(num4, 1, 1);
                            }
                            // The boxes must be complete before the prepass reads them.
                            GraphicsDevice.WaitForGpuIdle();
                            // One group per 64 items, rounded up: 1000 items give 16 groups.
                            boxDispatcher.GroupCount = (preset.GetItemCount() + 63) / 64;
                            int pairCapacity = num;
                            paramsHolder.Params.TotalPairs = pairCapacity;
                            GraphicsDevice.Context11.CSSetUnorderedAccessView(6, meshletBuffers.ExtraView, -1);
                            GraphicsDevice.Context11.CSSetShader(Kernels.GetComputeShaderByKind(ShaderKind.CSMeshletOBBIntersectionPrepass));
                            // Dispatches in full blocks of MaxDispatchGroups groups until
                            // GroupCount is covered.
                            boxDispatcher.DispatchBoxes(ref detectorHandle, ref paramsHolder, ref bufferHolder);
                            // Number of pairs the prepass found, which may exceed the buffer
                            // capacity.
                            int num5 = (int)meshletBuffers.ReadPairCount();
                            // On overflow a larger zeroed buffer is made for exactly the reported
                            // count and rebound at slot 6. The tracker is updated and the prepass
                            // runs again, so the pair list is complete this time.
                            if (num5 > pairCapacity)
                            {
                                ChunkOffset chunkOffset = new ChunkOffset();
                                Console.WriteLine(string.Format(StringResolver.GetString(1490419287), num, num5));
                                meshletBuffers.AllocateExtra(num5);
                                GraphicsDevice.Context11.CSUnsetUnorderedAccessView(6, -1);
                                GraphicsDevice.Context11.CSSetUnorderedAccessView(6, meshletBuffers.ExtraView, -1);
                                pairCapacity = num5;
                                paramsHolder.Params.TotalPairs = pairCapacity;
                                chunkOffset.BaseOffset = geometryBuffers.MemoryMb + meshletBuffers.MemoryMb;
                                ProgressTracker.Update(chunkOffset.GetBaseOffset);
                                boxDispatcher.DispatchBoxes(ref detectorHandle, ref paramsHolder, ref bufferHolder);
                            }
                            // From here on the real pair count sets how many pairs are intersected
                            // and read back.
                            pairCapacity = num5;
                            int num6 = MaxDispatchGroups / 32;
                            // Same 2047-group batching as in RunDetection: 5000 pairs need 3
                            // dispatches.
                            int num7 = (pairCapacity + num6 - 1) / num6;
                            GraphicsDevice.Context11.CSSetShader(Kernels.GetComputeShaderByKind(ShaderKind.CSMeshletOBBIntersection));
                            for (int j = 0; j < num7; j++)
                            {
                                paramsHolder.Params.Offset = j * num6;
                                int num8 = Math.Min(pairCapacity, num6 * (j + 1)) - num6 * j;
                                GraphicsDevice.Context11.UpdateSubresource(ref paramsHolder.Params, bufferHolder.Buffer);
                                GraphicsDevice.Context11.Dispatch(num8, 1, 1);
                                GraphicsDevice.Context11.Flush();
                            }
                            ContactMap contactMap = meshletBuffers.ReadContactMap(pairCapacity);
                            // A -1 count raises a BuildException instead of returning the map.
                            if (contactMap.ContactCounts.Any((int _k) => _k == -1))
                            {
                                throw new BuildException(StringResolver.GetString(1490419242));
                            }
                            // Restores RowStarts and unbinds SRV slots 0–3 and 5–7 and UAV slots
                            // 4–6 on the success path.
                            Array.Resize(ref meshListIndices.RowStarts, meshListIndices.RowStarts.Length - 1);
                            GraphicsDevice.Context11.CSUnsetShaderResources(0, 4);
                            GraphicsDevice.Context11.CSUnsetShaderResources(5, 3);
                            GraphicsDevice.Context11.CSUnsetUnorderedAccessViews(4, 3, -1);
                            result = contactMap;
                        }
                        finally
                        {
                            meshletBuffers.Dispose();
                        }
                    }
                    finally
                    {
                        geometryBuffers.Dispose();
                    }
                }
                finally
                {
                    bufferHolder.Buffer?.Dispose();
                }
            }
            finally
            {
                // Resets the tracker on every path out of the GPU section, errors included.
                ProgressTracker.Update((int _k) => 0);
            }
        }
        return result;
    }

    /// <summary>
    /// Per-pass bundle of the workspace, its memory size, the buffer-side toggle and the hit count.
    /// It supplies the callbacks RunDetection hands to MergeMaxResults, ExpandPendingPairs and the
    /// progress tracker.
    /// </summary>
    private sealed class PassContext
    {
        public ClashWorkspace Workspace;

        public int Base;

        public Action<bool> OnProgress;

        public int HitCount;

        public PassState State;

        /// <summary>
        /// Ignores the current tracker value and returns workspace memory plus static buffer
        /// memory.
        /// </summary>
        internal int ComputeBase(int current)
        {
            return Base + State.BaseOffset;
        }

        /// <summary>
        /// All three stage callbacks make the same call; which kernel runs depends on the shader
        /// bound before the stage. PairBase turns global pair indices into workspace-local ones.
        /// </summary>
        internal int[] DetectFirstPass(List<Node> pairs)
        {
            return State.Frame.Owner.DispatchCandidatePairs(pairs, Workspace, State.PairBase, OnProgress);
        }

        internal int[] DetectSecondPass(List<Node> pairs)
        {
            return State.Frame.Owner.DispatchCandidatePairs(pairs, Workspace, State.PairBase, OnProgress);
        }

        internal int[] DetectThirdPass(List<Node> pairs)
        {
            return State.Frame.Owner.DispatchCandidatePairs(pairs, Workspace, State.PairBase, OnProgress);
        }

        /// <summary>
        /// Progress during ExpandPendingPairs: pairs done in earlier passes, hits so far in this
        /// pass, and heads processed.
        /// </summary>
        internal void ReportProgress(int processed)
        {
            State.Frame.OnCountChanged(State.HitBase + HitCount + processed);
        }
    }

    /// <summary>
    /// Immutable GPU copies of the graph's RowStarts, NeighborIds and NodeBoxes, with views bound
    /// to compute slots 5–7.
    /// </summary>
    private sealed class GeometryBuffers : IDisposable
    {
        private ID3D11Buffer _offsetsBuffer;

        private ID3D11Buffer _indicesBuffer;

        private ID3D11Buffer _valuesBuffer;

        public ID3D11ShaderResourceView IndexView;

        public ID3D11ShaderResourceView PairView;

        public ID3D11ShaderResourceView FloatView;

        public int MemoryMb;

        public GeometryBuffers(AdjacencyGraph graph)
        {
            // Immutable buffers must get their data at creation, so each size comes straight from
            // its array: 4 bytes per int or float.
            BufferDescription offsetsDescription = new BufferDescription(graph.RowStarts.Length * 4, BindFlags.VertexBuffer | BindFlags.ShaderResource, ResourceUsage.Immutable);
            BufferDescription indicesDescription = new BufferDescription(graph.NeighborIds.Length * 4, BindFlags.VertexBuffer | BindFlags.ShaderResource, ResourceUsage.Immutable);
            BufferDescription valuesDescription = new BufferDescription(graph.NodeBoxes.Length * 4, BindFlags.VertexBuffer | BindFlags.ShaderResource, ResourceUsage.Immutable);
            ShaderResourceViewDescription offsetsView = new ShaderResourceViewDescription
            {
                ViewDimension = ShaderResourceViewDimension.Buffer,
                Format = Format.R32_SInt,
                Buffer = new BufferShaderResourceView
                {
                    NumElements = graph.RowStarts.Length,
                    FirstElement = 0
                }
            };
            ShaderResourceViewDescription indicesView = new ShaderResourceViewDescription
            {
                ViewDimension = ShaderResourceViewDimension.Buffer,
                Format = Format.R32_SInt,
                Buffer = new BufferShaderResourceView
                {
                    NumElements = graph.NeighborIds.Length,
                    FirstElement = 0
                }
            };
            ShaderResourceViewDescription valuesView = new ShaderResourceViewDescription
            {
                ViewDimension = ShaderResourceViewDimension.Buffer,
                Format = Format.R32_Float,
                Buffer = new BufferShaderResourceView
                {
                    NumElements = graph.NodeBoxes.Length,
                    FirstElement = 0
                }
            };
            _offsetsBuffer = D3D11BufferExtensions.CreateBuffer(GraphicsDevice.Device11, graph.RowStarts, offsetsDescription);
            _indicesBuffer = D3D11BufferExtensions.CreateBuffer(GraphicsDevice.Device11, graph.NeighborIds, indicesDescription);
            _valuesBuffer = D3D11BufferExtensions.CreateBuffer(GraphicsDevice.Device11, graph.NodeBoxes, valuesDescription);
            IndexView = GraphicsDevice.Device11.CreateShaderResourceView(_offsetsBuffer, offsetsView);
            PairView = GraphicsDevice.Device11.CreateShaderResourceView(_indicesBuffer, indicesView);
            FloatView = GraphicsDevice.Device11.CreateShaderResourceView(_valuesBuffer, valuesView);
            // Integer division drops partial megabytes, so 2.5 MiB of buffers is reported as 2.
            MemoryMb = (offsetsDescription.ByteWidth + indicesDescription.ByteWidth + valuesDescription.ByteWidth) / 1024 / 1024;
        }

        public void Dispose()
        {
            _offsetsBuffer?.Dispose();
            _indicesBuffer?.Dispose();
            _valuesBuffer?.Dispose();
            // The views are disposed without null checks, so they are assumed to exist once the
            // constructor has finished.
            IndexView.Dispose();
            PairView.Dispose();
            FloatView.Dispose();
        }
    }

    /// <summary>
    /// Pass-wide state of RunDetection: the owning detector, the progress callback, the CPU copy of
    /// the constant buffer and its GPU buffer.
    /// </summary>
    private sealed class DispatchState
    {
        public ClashDetector Owner;

        public Action<int> OnCountChanged;

        public ShaderParams Params;

        public ID3D11Buffer ParamsBuffer;

        /// <summary>
        /// Cached UploadToggle delegate, created on first use by RunDetection.
        /// </summary>
        public Action<bool> OnToggle;

        /// <summary>
        /// Writes the buffer-side flag into Params and uploads the whole struct, so any fields
        /// changed earlier also reach the GPU.
        /// </summary>
        internal void UploadToggle(bool flag)
        {
            Params.Flag = flag ? 1 : 0;
            GraphicsDevice.Context11.UpdateSubresource(ref Params, ParamsBuffer);
        }
    }

    /// <summary>
    /// A zeroed unsigned-int UAV buffer holding 2 + capacity * 2 entries, with its size in
    /// megabytes.
    /// </summary>
    private sealed class ResultBuffer : IDisposable
    {
        private ID3D11Buffer _buffer;

        public ID3D11UnorderedAccessView dataView;

        public int MemoryMb;

        public ResultBuffer(int capacity)
        {
            Allocate(capacity);
        }

        /// <summary>
        /// Disposes any earlier buffer and view first, so Allocate can be called again to resize.
        /// </summary>
        public void Allocate(int capacity)
        {
            _buffer?.Dispose();
            dataView?.Dispose();
            // Example: capacity 500000 gives 4 * 1000002 = 4000008 bytes, reported as 3 MB.
            BufferDescription description = new BufferDescription(4 * (2 + capacity * 2), BindFlags.UnorderedAccess | BindFlags.ShaderResource);
            UnorderedAccessViewDescription viewDescription = new UnorderedAccessViewDescription
            {
                Format = Format.R32_UInt,
                ViewDimension = UnorderedAccessViewDimension.Buffer,
                Buffer = new BufferUnorderedAccessView
                {
                    NumElements = 2 + capacity * 2,
                    FirstElement = 0
                }
            };
            _buffer = GraphicsDevice.Device11.CreateBuffer(description);
            dataView = GraphicsDevice.Device11.CreateUnorderedAccessView(_buffer, viewDescription);
            GraphicsDevice.Context11.ClearUnorderedAccessView(dataView, new Int4(0, 0, 0, 0));
            MemoryMb = description.ByteWidth / 1024 / 1024;
        }

        public void Dispose()
        {
            _buffer?.Dispose();
            dataView?.Dispose();
        }
    }

    public sealed partial class ClashWorkspace : IDisposable
    {
        /// <summary>
        /// Number of entries in the offsets buffer, from the slice length passed by RunDetection.
        /// </summary>
        private int _offsetCount;

        /// <summary>
        /// Result length returned by DispatchCandidatePairs: the number of pairs in the pass.
        /// </summary>
        public int ActiveCount;

        /// <summary>
        /// Kept so UploadPairs can create temporary buffers with the same size as the pair buffers.
        /// </summary>
        private BufferDescription _pairsDescription;

        private ID3D11Buffer _offsetsBuffer;

        private ID3D11Buffer _pairsBufferA;

        private ID3D11Buffer _pairsBufferB;

        private ID3D11Buffer _boxesBuffer;

        private ID3D11Buffer _resultsBufferA;

        private ID3D11Buffer _resultsBufferB;

        private ID3D11Buffer _debugBuffer;

        /// <summary>
        /// A is offsets, B and C are the two pair sides, D is boxes, and E and F are the two result
        /// sides. RunDetection binds them to UAV slots 0–5.
        /// </summary>
        public ID3D11UnorderedAccessView OutputViewA;

        public ID3D11UnorderedAccessView OutputViewB;

        public ID3D11UnorderedAccessView OutputViewC;

        public ID3D11UnorderedAccessView OutputViewD;

        public ID3D11UnorderedAccessView OutputViewE;

        public ID3D11UnorderedAccessView OutputViewF;

        public ID3D11UnorderedAccessView DebugView;

        public int MemoryMb;

        /// <summary>
        /// Creates all per-pass buffers. Offsets and both result sides start zeroed, the pair and
        /// box buffers are not cleared, and the debug buffer exists only when debug is true.
        /// DebugView stays null otherwise, and RunDetection binds it to slot 7 anyway.
        /// </summary>
        public ClashWorkspace(int offsetCount, int maxGroups, int boxCount, int pairCount, bool debug = false)
        {
            _offsetCount = offsetCount;
            ActiveCount = pairCount;
            // Three ints per pair slot, matching the triple layout DispatchCandidatePairs packs.
            // With 65535 slots that is 786420 bytes per side.
            _pairsDescription = new BufferDescription(maxGroups * 3 * 4, BindFlags.UnorderedAccess | BindFlags.ShaderResource);
            BufferDescription offsetsDescription = new BufferDescription(offsetCount * 4, BindFlags.UnorderedAccess);
            // Nine floats per triangle, for boxCount triangles.
            BufferDescription boxesDescription = new BufferDescription(boxCount * 9 * 4, BindFlags.UnorderedAccess);
            BufferDescription resultsDescription = new BufferDescription(pairCount * 4, BindFlags.UnorderedAccess | BindFlags.ShaderResource);
            BufferDescription debugDescription = new BufferDescription(72, BindFlags.UnorderedAccess | BindFlags.ShaderResource);
            UnorderedAccessViewDescription pairsView = new UnorderedAccessViewDescription
            {
                Format = Format.R32_SInt,
                ViewDimension = UnorderedAccessViewDimension.Buffer,
                Buffer = new BufferUnorderedAccessView
                {
                    Flags = BufferUnorderedAccessViewFlags.None,
                    NumElements = maxGroups * 3,
                    FirstElement = 0
                }
            };
            UnorderedAccessViewDescription offsetsView = new UnorderedAccessViewDescription
            {
                Format = Format.R32_SInt,
                ViewDimension = UnorderedAccessViewDimension.Buffer,
                Buffer = new BufferUnorderedAccessView
                {
                    Flags = BufferUnorderedAccessViewFlags.None,
                    NumElements = offsetCount,
                    FirstElement = 0
                }
            };
            UnorderedAccessViewDescription boxesView = new UnorderedAccessViewDescription
            {
                Format = Format.R32_Float,
                ViewDimension = UnorderedAccessViewDimension.Buffer,
                Buffer = new BufferUnorderedAccessView
                {
                    Flags = BufferUnorderedAccessViewFlags.None,
                    NumElements = boxCount * 9,
                    FirstElement = 0
                }
            };
            UnorderedAccessViewDescription resultsView = new UnorderedAccessViewDescription
            {
                Format = Format.R32_SInt,
                ViewDimension = UnorderedAccessViewDimension.Buffer,
                Buffer = new BufferUnorderedAccessView
                {
                    Flags = BufferUnorderedAccessViewFlags.None,
                    NumElements = pairCount,
                    FirstElement = 0
                }
            };
            UnorderedAccessViewDescription debugView = new UnorderedAccessViewDescription
            {
                Format = Format.R32_Float,
                ViewDimension = UnorderedAccessViewDimension.Buffer,
                Buffer = new BufferUnorderedAccessView
                {
                    Flags = BufferUnorderedAccessViewFlags.None,
                    NumElements = 18,
                    FirstElement = 0
                }
            };
            _offsetsBuffer = GraphicsDevice.Device11.CreateBuffer(offsetsDescription);
            _pairsBufferA = GraphicsDevice.Device11.CreateBuffer(_pairsDescription);
            _pairsBufferB = GraphicsDevice.Device11.CreateBuffer(_pairsDescription);
            _boxesBuffer = GraphicsDevice.Device11.CreateBuffer(boxesDescription);
            _resultsBufferA = GraphicsDevice.Device11.CreateBuffer(resultsDescription);
            _resultsBufferB = GraphicsDevice.Device11.CreateBuffer(resultsDescription);
            OutputViewA = GraphicsDevice.Device11.CreateUnorderedAccessView(_offsetsBuffer, offsetsView);
            OutputViewB = GraphicsDevice.Device11.CreateUnorderedAccessView(_pairsBufferA, pairsView);
            OutputViewC = GraphicsDevice.Device11.CreateUnorderedAccessView(_pairsBufferB, pairsView);
            OutputViewD = GraphicsDevice.Device11.CreateUnorderedAccessView(_boxesBuffer, boxesView);
            OutputViewE = GraphicsDevice.Device11.CreateUnorderedAccessView(_resultsBufferA, resultsView);
            OutputViewF = GraphicsDevice.Device11.CreateUnorderedAccessView(_resultsBufferB, resultsView);
            GraphicsDevice.Context11.ClearUnorderedAccessView(OutputViewA, new Int4(0, 0, 0, 0));
            GraphicsDevice.Context11.ClearUnorderedAccessView(OutputViewE, new Int4(0, 0, 0, 0));
            GraphicsDevice.Context11.ClearUnorderedAccessView(OutputViewF, new Int4(0, 0, 0, 0));
            if (debug)
            {
                _debugBuffer = GraphicsDevice.Device11.CreateBuffer(debugDescription);
                DebugView = GraphicsDevice.Device11.CreateUnorderedAccessView(_debugBuffer, debugView);
                GraphicsDevice.Context11.ClearUnorderedAccessView(DebugView, new Int4(0, 0, 0, 0));
            }
            // The 72-byte debug buffer is left out of the reported memory.
            MemoryMb = (offsetsDescription.ByteWidth + 2 * _pairsDescription.ByteWidth + boxesDescription.ByteWidth + 2 * resultsDescription.ByteWidth) / 1024 / 1024;
        }

        /// <summary>
        /// Reads 18 floats as two triangles of three vertices and prints each vertex's X, Y2 and Z.
        /// </summary>
        public void RunSelfTest()
        {
            float[] values = ReadSelfTestTriangles();
            Vector34 firstA = new Vector34(values[0], values[1], values[2]);
            Vector34 firstB = new Vector34(values[3], values[4], values[5]);
            Vector34 firstC = new Vector34(values[6], values[7], values[8]);
            Vector34 secondA = new Vector34(values[9], values[10], values[11]);
            Vector34 secondB = new Vector34(values[12], values[13], values[14]);
            Vector34 secondC = new Vector34(values[15], values[16], values[17]);
            foreach (Vector34 vertex in new Vector34[] { firstA, firstB, firstC, secondA, secondB, secondC })
            {
                Console.WriteLine(string.Format(StringResolver.GetString(1490419593), vertex.X, vertex.Y2, vertex.Z));
            }
        }

        /// <summary>
        /// Fills one side of the double buffer by creating a temporary buffer from pairs and
        /// copying it across. pairs must cover the full description size; DispatchCandidatePairs
        /// passes exactly MaxDispatchGroups * 3 entries. The temporary buffer is disposed when the
        /// using block ends.
        /// </summary>
        public void UploadPairs(bool second, int[] pairs)
        {
            using (ID3D11Buffer staging = D3D11BufferExtensions.CreateBuffer(GraphicsDevice.Device11, pairs, _pairsDescription))
            {
                if (second)
                {
                    DeviceContextExtensions.CopyResourceFrom(GraphicsDevice.Context11, staging, _pairsBufferB);
                }
                else
                {
                    DeviceContextExtensions.CopyResourceFrom(GraphicsDevice.Context11, staging, _pairsBufferA);
                }
            }
        }

        /// <summary>
        /// Returns the box buffer for the limited-mode dump writer.
        /// </summary>
        public ID3D11Buffer GetScratchBuffer()
        {
            return _boxesBuffer;
        }

        public void Dispose()
        {
            _offsetsBuffer?.Dispose();
            _pairsBufferA?.Dispose();
            _pairsBufferB?.Dispose();
            _boxesBuffer?.Dispose();
            _resultsBufferA?.Dispose();
            _resultsBufferB?.Dispose();
            _debugBuffer?.Dispose();
            OutputViewA?.Dispose();
            OutputViewB?.Dispose();
            OutputViewC?.Dispose();
            OutputViewD?.Dispose();
            OutputViewE?.Dispose();
            OutputViewF?.Dispose();
            DebugView?.Dispose();
        }
    }

    private sealed partial class MeshletBuffers : IDisposable
    {
        /// <summary>
        /// In the bundle constructor this comes from UintValues[0]; it sets how many pairs the box
        /// intersection kernel processes.
        /// </summary>
        public int PairCount;

        private ID3D11Buffer _primaryBuffer;

        private ID3D11Buffer _secondaryBuffer;

        private ID3D11Buffer _offsetsBuffer;

        private ID3D11Buffer _extraBuffer;

        public ID3D11UnorderedAccessView OutputViewA;

        public ID3D11UnorderedAccessView OutputViewB;

        public ID3D11UnorderedAccessView ExtraView;

        public ID3D11ShaderResourceView InputViewA;

        public ID3D11ShaderResourceView InputViewB;

        public ID3D11ShaderResourceView InputViewC;

        public ID3D11ShaderResourceView InputViewD;

        /// <summary>
        /// MemoryMb includes ExtraMemoryMb, so AllocateExtra can swap the old extra size for the
        /// new one in the total.
        /// </summary>
        public int MemoryMb;

        public int ExtraMemoryMb;

        /// <summary>
        /// Prepass layout: per neighbour entry one count int and six box ints, then a pair buffer
        /// for capacity pairs.
        /// </summary>
        public MeshletBuffers(int count, int capacity)
        {
            BufferDescription countsDescription = new BufferDescription(count * 4, BindFlags.UnorderedAccess);
            BufferDescription boxesDescription = new BufferDescription(count * 6 * 4, BindFlags.UnorderedAccess);
            UnorderedAccessViewDescription countsView = new UnorderedAccessViewDescription
            {
                Format = Format.R32_SInt,
                ViewDimension = UnorderedAccessViewDimension.Buffer,
                Buffer = new BufferUnorderedAccessView
                {
                    Flags = BufferUnorderedAccessViewFlags.None,
                    NumElements = count,
                    FirstElement = 0
                }
            };
            UnorderedAccessViewDescription boxesView = new UnorderedAccessViewDescription
            {
                Format = Format.R32_SInt,
                ViewDimension = UnorderedAccessViewDimension.Buffer,
                Buffer = new BufferUnorderedAccessView
                {
                    Flags = BufferUnorderedAccessViewFlags.None,
                    NumElements = count * 6,
                    FirstElement = 0
                }
            };
            _primaryBuffer = GraphicsDevice.Device11.CreateBuffer(countsDescription);
            _secondaryBuffer = GraphicsDevice.Device11.CreateBuffer(boxesDescription);
            OutputViewA = GraphicsDevice.Device11.CreateUnorderedAccessView(_primaryBuffer, countsView);
            OutputViewB = GraphicsDevice.Device11.CreateUnorderedAccessView(_secondaryBuffer, boxesView);
            MemoryMb = (countsDescription.ByteWidth + boxesDescription.ByteWidth) / 1024 / 1024;
            AllocateExtra(capacity);
        }

        /// <summary>
        /// Detection layout: immutable copies of the bundle arrays plus running sums of IntIndices.
        /// The same private fields hold different data than in the prepass layout.
        /// </summary>
        public MeshletBuffers(ArrayBundle bundle)
        {
            // Inclusive running sum: [30,20,40] becomes [30,50,90]. IntIndices must be non-empty,
            // which RunDetection checks before constructing this.
            int[] prefixSums = new int[bundle.IntIndices.Length];
            prefixSums[0] = bundle.IntIndices[0];
            for (int i = 1; i < bundle.IntIndices.Length; i++)
            {
                prefixSums[i] = bundle.IntIndices[i] + prefixSums[i - 1];
            }
            BufferDescription prefixDescription = new BufferDescription(bundle.IntIndices.Length * 4, BindFlags.VertexBuffer | BindFlags.ShaderResource, ResourceUsage.Immutable);
            BufferDescription offsetsDescription = new BufferDescription(bundle.IntOffsets.Length * 4, BindFlags.VertexBuffer | BindFlags.ShaderResource, ResourceUsage.Immutable);
            BufferDescription floatsDescription = new BufferDescription(bundle.FloatValues.Length * 4, BindFlags.VertexBuffer | BindFlags.ShaderResource, ResourceUsage.Immutable);
            BufferDescription uintsDescription = new BufferDescription(bundle.UintValues.Length * 4, BindFlags.VertexBuffer | BindFlags.ShaderResource, ResourceUsage.Immutable);
            ShaderResourceViewDescription prefixView = new ShaderResourceViewDescription
            {
                ViewDimension = ShaderResourceViewDimension.Buffer,
                Format = Format.R32_SInt,
                Buffer = new BufferShaderResourceView
                {
                    NumElements = bundle.IntIndices.Length,
                    FirstElement = 0
                }
            };
            ShaderResourceViewDescription offsetsView = new ShaderResourceViewDescription
            {
                ViewDimension = ShaderResourceViewDimension.Buffer,
                Format = Format.R32_SInt,
                Buffer = new BufferShaderResourceView
                {
                    NumElements = bundle.IntOffsets.Length,
                    FirstElement = 0
                }
            };
            ShaderResourceViewDescription floatsView = new ShaderResourceViewDescription
            {
                ViewDimension = ShaderResourceViewDimension.Buffer,
                Format = Format.R32_Float,
                Buffer = new BufferShaderResourceView
                {
                    NumElements = bundle.FloatValues.Length,
                    FirstElement = 0
                }
            };
            ShaderResourceViewDescription uintsView = new ShaderResourceViewDescription
            {
                ViewDimension = ShaderResourceViewDimension.Buffer,
                Format = Format.R32_UInt,
                Buffer = new BufferShaderResourceView
                {
                    NumElements = bundle.UintValues.Length,
                    FirstElement = 0
                }
            };
            _primaryBuffer = D3D11BufferExtensions.CreateBuffer(GraphicsDevice.Device11, bundle.IntOffsets, offsetsDescription);
            _offsetsBuffer = D3D11BufferExtensions.CreateBuffer(GraphicsDevice.Device11, prefixSums, prefixDescription);
            _secondaryBuffer = D3D11BufferExtensions.CreateBuffer(GraphicsDevice.Device11, bundle.FloatValues, floatsDescription);
            _extraBuffer = D3D11BufferExtensions.CreateBuffer(GraphicsDevice.Device11, bundle.UintValues, uintsDescription);
            InputViewA = GraphicsDevice.Device11.CreateShaderResourceView(_primaryBuffer, offsetsView);
            InputViewC = GraphicsDevice.Device11.CreateShaderResourceView(_offsetsBuffer, prefixView);
            InputViewB = GraphicsDevice.Device11.CreateShaderResourceView(_secondaryBuffer, floatsView);
            InputViewD = GraphicsDevice.Device11.CreateShaderResourceView(_extraBuffer, uintsView);
            // The first UintValues entry is read as the pair count.
            PairCount = (int)bundle.UintValues[0];
            MemoryMb = (prefixDescription.ByteWidth + offsetsDescription.ByteWidth + floatsDescription.ByteWidth + uintsDescription.ByteWidth) / 1024 / 1024;
        }

        /// <summary>
        /// Replaces the extra pair buffer with a zeroed one of 2 + capacity * 2 unsigned ints and
        /// disposes the old buffer and view. The caller must rebind ExtraView, as RunPrepass does
        /// at slot 6.
        /// </summary>
        public void AllocateExtra(int capacity)
        {
            _extraBuffer?.Dispose();
            ExtraView?.Dispose();
            BufferDescription description = new BufferDescription(4 * (2 + capacity * 2), BindFlags.UnorderedAccess | BindFlags.ShaderResource);
            UnorderedAccessViewDescription viewDescription = new UnorderedAccessViewDescription
            {
                Format = Format.R32_UInt,
                ViewDimension = UnorderedAccessViewDimension.Buffer,
                Buffer = new BufferUnorderedAccessView
                {
                    NumElements = 2 + capacity * 2,
                    FirstElement = 0
                }
            };
            _extraBuffer = GraphicsDevice.Device11.CreateBuffer(description);
            ExtraView = GraphicsDevice.Device11.CreateUnorderedAccessView(_extraBuffer, viewDescription);
            GraphicsDevice.Context11.ClearUnorderedAccessView(ExtraView, new Int4(0, 0, 0, 0));
            // Removes the old extra size from the total before adding the new one, so the total
            // never counts both. The first call subtracts 0.
            MemoryMb -= ExtraMemoryMb;
            ExtraMemoryMb = description.ByteWidth / 1024 / 1024;
            MemoryMb += ExtraMemoryMb;
        }

        public void Dispose()
        {
            _primaryBuffer?.Dispose();
            _offsetsBuffer?.Dispose();
            _secondaryBuffer?.Dispose();
            _extraBuffer?.Dispose();
            OutputViewA?.Dispose();
            InputViewA?.Dispose();
            InputViewC?.Dispose();
            OutputViewB?.Dispose();
            InputViewB?.Dispose();
            ExtraView?.Dispose();
            InputViewD?.Dispose();
        }
    }

    /// <summary>
    /// Holds a fixed megabyte total for ProgressTracker after the prepass buffer grows;
    /// GetBaseOffset ignores the current value.
    /// </summary>
    private sealed class ChunkOffset
    {
        public int BaseOffset;

        internal int GetBaseOffset(int current)
        {
            return BaseOffset;
        }
    }

    /// <summary>
    /// Holds the prepass memory total for the tracker and the number of groups the prepass needs.
    /// </summary>
    private sealed class BoxDispatcher
    {
        public int Offset;

        public int GroupCount;

        internal int GetOffset(int current)
        {
            return Offset;
        }

        /// <summary>
        /// Issues ceil(GroupCount / 65535) dispatches, each with the full MaxDispatchGroups groups
        /// and Offset advanced by that amount. 1563 groups give one dispatch at Offset 0. Flushing
        /// after each keeps the batches submitted in order.
        /// </summary>
        internal void DispatchBoxes(ref DetectorHandle handle, ref ParamsHolder holder, ref BufferHolder buffer)
        {
            for (int i = 0; i < (GroupCount + handle.Detector.MaxDispatchGroups - 1) / handle.Detector.MaxDispatchGroups; i++)
            {
                holder.Params.Offset = handle.Detector.MaxDispatchGroups * i;
                GraphicsDevice.Context11.UpdateSubresource(ref holder.Params, buffer.Buffer);
                GraphicsDevice.Context11.Dispatch(handle.Detector.MaxDispatchGroups, 1, 1);
                GraphicsDevice.Context11.Flush();
            }
        }
    }

    /// <summary>
    /// Shared by all passes of one RunDetection call: static buffer memory, the entry offset where
    /// the current pass starts, and the count of pairs done before it.
    /// </summary>
    private sealed class PassState
    {
        public int BaseOffset;

        /// <summary>
        /// Counted in offset entries, two per pair; halved wherever a pair index is needed.
        /// </summary>
        public int PairBase;

        /// <summary>
        /// Pairs finished in earlier passes, added to the hit counts of the current pass for
        /// progress.
        /// </summary>
        public int HitBase;

        public DispatchState Frame;

        internal int GetBaseOffset(int current)
        {
            return BaseOffset;
        }
    }

    /// <summary>
    /// These three structs are passed by ref into DispatchBoxes so it can use the detector's limit
    /// and change the caller's Params and buffer without copies.
    /// </summary>
    private struct DetectorHandle
    {
        public ClashDetector Detector;
    }

    private struct ParamsHolder
    {
        public ShaderParams Params;
    }

    private struct BufferHolder
    {
        public ID3D11Buffer Buffer;
    }
}
