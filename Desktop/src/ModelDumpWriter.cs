/*
 * Writes debug text dumps of mesh data into a caller-given folder: an ArrayBundle's tables, index
 * pairs, the pair ranges that node lists refer to, per-chunk boxes read back from a GPU buffer,
 * and an adjacency graph's rows. File names and line layouts come from StringResolver ids, with
 * numbers filled in by string.Format. Every writer opens its file fresh, so an existing file of
 * the same name is replaced. CompareMeshes walks two adjacency graphs side by side with the same
 * indices. BuildOutputPath derives a path from a Fingerprint's fields.
 */
using System;
using Serilog;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Newtonsoft.Json;
using Vortice.Direct3D11;
using Vortice.DXGI;
using Vortice.Mathematics;
using Vortice.Direct3D;

using System.Runtime.CompilerServices;
using System.Text;

static class ModelDumpWriter
{
    public static bool DebugEnabled;
    public static float DefaultScale;

    /// <summary>
    /// After a header line holding d.SumOfValues(), writes four sections. IntIndices and IntOffsets
    /// get one indexed line per element, IntValues is written as pairs, and FloatValues as rows of
    /// six.
    /// </summary>
    public static void WriteModelDump(string b, ArrayBundle d)
    {
        using (var b64 = new FileStream(Path.Combine(b, StringResolver.GetString(1490417086)), FileMode.Create, FileAccess.Write))
        {
            using (var buffers = new StreamWriter(b64))
            {
                buffers.WriteLine(string.Format(StringResolver.GetString(1490416960), d.SumOfValues()));

                buffers.WriteLine(StringResolver.GetString(1490416999));
                for (var i = 0; i < d.IntIndices.Length; i++)
                {
                    buffers.WriteLine(string.Format(StringResolver.GetString(1490416905), i, d.IntIndices[i]));
                }

                buffers.WriteLine(StringResolver.GetString(1490416935));
                for (var i = 0; i < d.IntOffsets.Length; i++)
                {
                    buffers.WriteLine(string.Format(StringResolver.GetString(1490416833), i, d.IntOffsets[i]));
                }

                buffers.WriteLine(StringResolver.GetString(1490416874));
                // Line k holds elements 2k and 2k + 1. IntValues must have an even length, or the
                // last i + 1 indexes past the end and throws.
                for (var i = 0; i < d.IntValues.Length; i += 2)
                {
                    buffers.WriteLine(string.Format(StringResolver.GetString(1490416885), i / 2, d.IntValues[i], d.IntValues[i + 1]));
                }

                buffers.WriteLine(StringResolver.GetString(1490416815));
                // Row k starts at element 6k; for example, i = 12 writes row 2. The length must be
                // a multiple of six for the last row to be complete.
                for (var i = 0; i < d.FloatValues.Length; i += 6)
                {
                    buffers.WriteLine(string.Format(StringResolver.GetString(1490416824), i / 6,
                        d.FloatValues[i], d.FloatValues[i + 1], d.FloatValues[i + 2], d.FloatValues[i + 3], d.FloatValues[i + 4], d.FloatValues[i + 5]));
                }
            }
        }
    }

    /// <summary>
    /// The file name includes d, and e is written as pairs. e needs an even length for the same
    /// reason as IntValues above.
    /// </summary>
    public static void WriteIndexList(string b, int d, int[] e)
    {
        using (var b64 = new FileStream(Path.Combine(b, string.Format(StringResolver.GetString(1490417639), d)), FileMode.Create, FileAccess.Write))
        {
            using (var b2 = new StreamWriter(b64))
            {
                b2.WriteLine(StringResolver.GetString(1490417540));
                for (int i = 0; i < e.Length; i += 2)
                {
                    b2.WriteLine(string.Format(StringResolver.GetString(1490417622), e[i], e[i + 1]));
                }
            }
        }
    }

    public static void WriteVertexUsage(string b, string d, int n, List<List<Node>> r, int h, ArrayBundle bd, int[] bo)
    {
        using (var b64 = new FileStream(Path.Combine(b, string.Format(StringResolver.GetString(1490417569), d, n)), FileMode.Create, FileAccess.Write))
        {
            using (var walkList = new StreamWriter(b64))
            {
                // Gathers the distinct PairIndex values over all node lists. Indices at or above
                // bo.Length are dropped so that bo[bb] below stays in range.
                var bbs = new HashSet<int>();
                foreach (var obb in r)
                {
                    foreach (var bb in obb)
                    {
                        if (bb.PairIndex < bo.Length)
                            bbs.Add(bb.PairIndex);
                    }
                }
                var bbsL = bbs.ToList();
                // Sorting makes each pair appear once, in ascending order, regardless of how the
                // node lists are ordered.
                bbsL.Sort();
                walkList.WriteLine(StringResolver.GetString(1490417503));
                foreach (var bb in bbsL)
                {
                    // Pair bb's start and count sit at h + 2·bb and h + 2·bb + 1 in IntValues.
                    // With h = 10 and bb = 3 they are elements 16 and 17.
                    int start = bd.IntValues[h + bb * 2];
                    int count = bd.IntValues[h + bb * 2 + 1];
                    walkList.WriteLine(string.Format(StringResolver.GetString(1490417506), start, count, bo[bb] > 0));
                }
            }
        }
    }

    /// <summary>
    /// Writes chunk n's boxes as the box pass left them in the scratch buffer (nine floats a row,
    /// boxCount rows), each row followed by the triangle counts of its pair (counts, two a pair).
    /// </summary>
    public static void WriteChunkBoxes(string b, int n, int boxCount, ID3D11Buffer boxes, int[] counts, int[] offsets, int h, ArrayBundle bd)
    {
        // Reads the whole buffer back through the shared GraphicsDevice.Context11 as ByteWidth / 4
        // floats. The row limit below is min(boxCount, values.Length / 9), so a partial trailing
        // row is never read.
        var values = GraphicsDevice.Context11.ReadBuffer<float>(boxes, boxes.Description.ByteWidth / 4);
        // nameof(boxes) puts the literal text "boxes" into the same name format that
        // WriteVertexUsage fills with its d.
        using (var writer = new StreamWriter(Path.Combine(b, string.Format(StringResolver.GetString(1490417569), nameof(boxes), n))))
        {
            for (var i = 0; i < Math.Min(boxCount, values.Length / 9); i++)
            {
                // Invariant culture keeps a period as the decimal separator whatever the machine's
                // locale. Skip and Take rescan the array from the start for each row.
                var row = values.Skip(i * 9).Take(9).Select(v => v.ToString(System.Globalization.CultureInfo.InvariantCulture));
                // The pair of counts is appended only while row i has a pair in counts, which
                // holds counts.Length / 2 pairs.
                writer.WriteLine(string.Join(" ", row) + (i < counts.Length / 2 ? " " + counts[i * 2] + " " + counts[i * 2 + 1] : string.Empty));
            }
        }
    }

    /// <summary>
    /// RowStarts holds the start of each row in NeighborIds and EdgeWeights, which are read in parallel. The last row
    /// runs to the end of NeighborIds.
    /// </summary>
    public static void WriteMeshFile(AdjacencyGraph s, string a, string e)
    {
        // When no name is given, it is built from the first four bytes of the MD5 hash of the
        // decimal row count, read as an int. Any two graphs with the same number of rows therefore
        // get the same file name.
        e = e ?? BitConverter.ToInt32(System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(s.RowStarts.Length.ToString())), 0).ToString();
        if (!Directory.Exists(a)) Directory.CreateDirectory(a);


        using (var fs = new FileStream(Path.Combine(a, string.Format(StringResolver.GetString(1490417520), e)), FileMode.Create, FileAccess.Write))
        {
            using (var sw = new StreamWriter(fs))
            {
                sw.WriteLine(StringResolver.GetString(1490417410));
                int start = 0;
                int end = 0;
                int i = 0;
                // start carries over from the previous row's end. A row whose start equals its end
                // has no entries and writes nothing.
                for (i = 0; i < s.RowStarts.Length; i++)
                {
                    // Row i ends where row i + 1 starts, and the last row ends at NeighborIds.Length.
                    if (i < s.RowStarts.Length - 1)
                        end = s.RowStarts[i + 1];
                    else
                    {
                        end = s.NeighborIds.Length;
                    }
                    if (start != end)
                    {
                        var corners = new List<int>();
                        var values = new List<short>();
                        for (var j = start; j < end; j++)
                        {
                            corners.Add(s.NeighborIds[j]);
                            values.Add(s.EdgeWeights[j]);
                        }
                        start = end;
                        // Sorts the row by neighbour id while keeping each weight with its id:
                        // every id is paired with its position, then the weights are reordered by
                        // the saved positions. For example, ids [5, 2, 9] with weights [a, b, c]
                        // become [2, 5, 9] and [b, a, c]. OrderBy is stable, so equal ids keep
                        // their original order.
                        var t = corners.Select((corner, index) => (corner, index)).OrderBy(pair => pair.corner).ToList();
                        corners = t.Select(pair => pair.corner).ToList();
                        values = t.Select(pair => values[pair.index]).ToList();
                        for (var j = 0; j < corners.Count; j++)
                        {
                            // Each line holds the row number, the neighbour id and the weight,
                            // joined by the same resolved separator.
                            sw.WriteLine(i.ToString() + StringResolver.GetString(1490417470) + corners[j] + StringResolver.GetString(1490417470) + values[j]);
                        }
                    }


                }
            }
        }
    }

    public static bool CompareMeshes(AdjacencyGraph sb, AdjacencyGraph d)
    {
        _ = sb.RowStarts.Length != 0;
        _ = d.RowStarts.Length != 0;
        _ = sb.NeighborIds.Length != 0;
        _ = d.NeighborIds.Length != 0;
        _ = sb.EdgeWeights.Length != 0;
        _ = d.EdgeWeights.Length != 0;
        _ = sb.NodeBoxes.Length != 0;
        _ = d.NodeBoxes.Length != 0;
        // Both graphs are indexed with sb's lengths throughout this method. Each of d's arrays
        // must be at least as long as sb's or the walk throws; once it completes, the result is
        // true.
        for (int i = 0; i < sb.NodeBoxes.Length; i++)
        {
            if (sb.NodeBoxes[i] != d.NodeBoxes[i])
            {
                // NodeBoxes is read as records of seven values. s rounds i down to the start of its
                // record, so i = 16 gives s = 14.
                var s = i / 7 * 7;
                _ = string.Format(StringResolver.GetString(1490417461), sb.NodeBoxes[s], sb.NodeBoxes[s + 1],
                    sb.NodeBoxes[s + 2], sb.NodeBoxes[s + 3], sb.NodeBoxes[s + 4], sb.NodeBoxes[s + 5], sb.NodeBoxes[s + 6]);
                _ = string.Format(StringResolver.GetString(1490417461), d.NodeBoxes[s], d.NodeBoxes[s + 1],
                    d.NodeBoxes[s + 2], d.NodeBoxes[s + 3], d.NodeBoxes[s + 4], d.NodeBoxes[s + 5], d.NodeBoxes[s + 6]);
                // Moves i to the last element of the record, so the loop's i++ lands on the next
                // record and each differing record is handled once.
                i = s + 6;
            }
        }
        for (int i = 0; i < sb.RowStarts.Length; i++)
        {
            int s = sb.RowStarts[i];
            var j = d.RowStarts[i];
        }
        int start = 0;
        int end = 0;
        // Rows and their ranges come only from sb; d's NeighborIds and EdgeWeights are read over
        // those same ranges.
        for (int i = 0; i < sb.RowStarts.Length; i++)
        {
            if (i < sb.RowStarts.Length - 1)
                end = sb.RowStarts[i + 1];
            else
            {
                end = sb.NeighborIds.Length;
            }
            if (start != end)
            {
                var corners0 = new List<int>();
                var corners1 = new List<int>();
                var values = new List<short>();
                var ds = new List<short>();
                for (var j = start; j < end; j++)
                {
                    corners0.Add(sb.NeighborIds[j]);
                    corners1.Add(d.NeighborIds[j]);
                    values.Add(sb.EdgeWeights[j]);
                    ds.Add(d.EdgeWeights[j]);
                }
                start = end;
                var t = corners0.Select((box, index) => (box, index)).OrderBy(pair => pair.box).ToList();
                corners0 = t.Select(pair => pair.box).ToList();
                values = t.Select(pair => values[pair.index]).ToList();
                var z = corners1.Select((box, dir) => (box, dir)).OrderBy(pair => pair.box).ToList();
                corners1 = z.Select(pair => pair.box).ToList();
                ds = z.Select(pair => values[pair.dir]).ToList();
                for (var j = 0; j < t.Count; j++)
                {
                    int a = corners0[j];
                    _ = corners1[j];
                    short c = values[j];
                    _ = ds[j];
                }
            }
        }
        return true;
    }
    public static string BuildOutputPath(string a, string e, int p, Fingerprint ed)
    {
        // Joins BitsKey, MaskKey, Threshold and one of two marker strings, chosen by IsMarked,
        // with a resolved separator.
        var bbp1 = ed.BitsKey + StringResolver.GetString(1490417376) + ed.MaskKey + StringResolver.GetString(1490417376) + ed.Threshold.ToString() + StringResolver.GetString(1490417376) + (ed.IsMarked ? StringResolver.GetString(1490417292) : StringResolver.GetString(1490417400));
        // Puts e and p ahead of the fingerprint part. Slashes and backslashes in that part become
        // '+', so it stays a single file name directly under a, while e is left as given.
        var bbp0 = System.IO.Path.Combine(a, e + StringResolver.GetString(1490417376) + p.ToString() + StringResolver.GetString(1490417376) + bbp1.Replace('\\', '+').Replace('/', '+'));
        return bbp0;
    }
}
