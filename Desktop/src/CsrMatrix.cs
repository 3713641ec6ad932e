using System.Collections.Generic;

/// <summary>
/// Pairs settled by earlier clash runs: a positive weight for a pair found clashing, a negative one
/// for a pair found apart, kept per mode (clash or clearance) and stored under (lower id, higher id).
/// </summary>
public sealed class CsrMatrix
{
    private readonly Dictionary<(bool, int, int), short> settled = new Dictionary<(bool, int, int), short>();

    public void MergeWeights(AdjacencyGraph graph, short weight, bool marked)
    {
        ForEachEdge(graph, (row, column, k) => settled[(marked, System.Math.Min(row, column), System.Math.Max(row, column))] = weight);
    }

    /// <summary>
    /// Takes the edges settled at this weight out of graph; those found clashing come back as a
    /// graph of their own (with the settled weight), those found apart are dropped.
    /// </summary>
    public AdjacencyGraph Prune(ref AdjacencyGraph graph, short weight, bool marked)
    {
        var known = new Dictionary<int, List<(int, short)>>();
        var open = new Dictionary<int, List<(int, short)>>();
        var source = graph;
        ForEachEdge(source, (row, column, k) =>
        {
            var target = open;
            if (settled.TryGetValue((marked, System.Math.Min(row, column), System.Math.Max(row, column)), out var value) && System.Math.Abs(value) == weight)
            {
                if (value < 0)
                    return;
                target = known;
            }
            if (!target.TryGetValue(row, out var list))
                target[row] = list = new List<(int, short)>();
            list.Add((column, target == known ? value : source.EdgeWeights[k]));
        });
        graph = ToGraph(open, graph);
        return ToGraph(known, graph);
    }

    private static AdjacencyGraph ToGraph(Dictionary<int, List<(int, short)>> rows, AdjacencyGraph shape)
    {
        var result = new AdjacencyGraph { RowStarts = new int[shape.RowStarts.Length], NodeBoxes = shape.NodeBoxes, xqf = shape.xqf, xqg = shape.xqg };
        var columns = new List<int>();
        var weights = new List<short>();
        for (int i = 0; i < result.RowStarts.Length; i++)
        {
            result.RowStarts[i] = columns.Count;
            if (rows.TryGetValue(i, out var list))
            {
                foreach (var (column, value) in list)
                {
                    columns.Add(column);
                    weights.Add(value);
                }
            }
        }
        result.NeighborIds = columns.ToArray();
        result.EdgeWeights = weights.ToArray();
        return result;
    }

    private static void ForEachEdge(AdjacencyGraph graph, System.Action<int, int, int> visit)
    {
        for (int i = 0; i < graph.RowStarts.Length; i++)
        {
            int end = i < graph.RowStarts.Length - 1 ? graph.RowStarts[i + 1] : graph.NeighborIds.Length;
            for (int k = graph.RowStarts[i]; k < end; k++)
                visit(i, graph.NeighborIds[k], k);
        }
    }
}
